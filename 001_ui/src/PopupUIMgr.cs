/*
 * Queues popup GameObjects per KIND and shows at most one per kind at a time. add appends to that
 * kind's queue, and update, run each frame, retires the shown popup once its object is destroyed
 * or inactive, then opens the head of the queue. clear and deleteUI drop queued entries,
 * destroying objects only where is_autodelete or is_destroy asks. Other calls do nothing, and
 * isCreatedPopup returns false, until initialize has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUIMgr : TSingleton<PopupUIMgr>
{
  public PopupUIMgr()
  {}
  
  public enum KIND
  {
    NORMAL,
    ERROR,
    
    /// <summary>
    /// Count of kinds, used to size the per-kind arrays, so any new kind must go above it.
    /// </summary>
    sizeof_KIND,
  }

  private class PopupUI
  {
    public GameObject   obj = null;
    public bool         is_autodelete = false;
  }

  private bool                      m_initialized = false;
  /// <summary>
  /// One FIFO queue per kind, while m_popupuis[i] holds that kind's shown popup, or null when none
  /// is shown.
  /// </summary>
  private List<PopupUI>[]           m_popupui_lists = new List<PopupUI>[(int)KIND.sizeof_KIND];
  private PopupUI[]                 m_popupuis = new PopupUI[(int)KIND.sizeof_KIND];

  public bool initialize()
  {
    for(int i = 0;i < (int)KIND.sizeof_KIND;i++){
      // On a first call clear returns at once because m_initialized is still false; a repeat call
      // disposes the old queues before they are replaced.
      clear((KIND)i);

      m_popupui_lists[i] = new List<PopupUI>();
    }

    m_initialized = true;

    return true;
  }

  public void update()
  {
    if(!m_initialized)    return;

    for(int i = 0;i < (int)KIND.sizeof_KIND;i++){
      PopupUI popup = m_popupuis[i];
      if(popup != null){
        // A shown popup is retired when its object reads as null (destroyed) or is inactive; while
        // it stays active it blocks its queue.
        bool is_due = false;
        if(popup.obj == null)   is_due = true;
        else if(!popup.obj.activeSelf)  is_due = true;
        if(!is_due)   continue;

        if(popup.is_autodelete)   GameObject.Destroy(popup.obj);
        m_popupuis[i] = null;
      }

      List<PopupUI> list = m_popupui_lists[i];
      // Example: NORMAL shows A with queue [B]. Once A goes inactive, one update destroys A if it
      // is auto-delete and opens B.
      if(list.Count > 0){
        m_popupuis[i] = list[0];
        list.RemoveAt(0);

        _open(m_popupuis[i].obj);
      }
    }
  }

  //! 全種類のポップアップを即座に消す.
  public void clear()
  {
    for(int i = 0;i < (int)KIND.sizeof_KIND;i++){
      clear((KIND)i);
    }
  }

  public void clear(KIND kind)
  {
    if(!m_initialized)    return;

    int ikind = (int)kind;

    List<PopupUI> list = m_popupui_lists[ikind];
    for(int i = 0;i < list.Count;i++){
      PopupUI popup = list[i];
      if(popup.is_autodelete)   GameObject.Destroy(popup.obj);
    }
    list.Clear();

    PopupUI cur = m_popupuis[ikind];
    if(cur != null){
      if(cur.is_autodelete)   GameObject.Destroy(cur.obj);
    }
    m_popupuis[ikind] = null;
  }

  public void deleteUI(GameObject obj, bool is_destroy = true)
  {
    if(!m_initialized)    return;

    PopupUI popup = null;
    foreach(List<PopupUI> list in m_popupui_lists){
      // Only queued entries are removed, the first match per kind, and a popup already moved to
      // its slot stays.
      popup = list.Find((PopupUI p)=>{ return (p.obj == obj); });
      if(popup == null)   continue;

      list.Remove(popup);

      if(popup.obj != null && is_destroy)   GameObject.Destroy(popup.obj);
      popup = null;
    }
  }

  public void add(GameObject obj, KIND kind = KIND.NORMAL, bool is_autodelete = false)
  {
    if(!m_initialized)  return;

    List<PopupUI> list = m_popupui_lists[(int)kind];

    PopupUI popup = new PopupUI();
    popup.obj = obj;
    popup.is_autodelete = is_autodelete;
    list.Add(popup);
  }

  public bool isCreatedPopup()
  {
    if(!m_initialized)  return false;

    foreach(var pair in m_popupui_lists){
      // Only queued entries count, so a kind whose popup is shown but whose queue is empty reports
      // nothing.
      if(pair.Count != 0)   return true;
    }

    return false;
  }

  private void _open(GameObject popup)
  {
    if(popup == null)  return;

    var cmn   = popup.GetComponent<ui.cmn.CmnWindowBase>();
    if(cmn != null){
      // ダイアログ
      if(cmn.isOpened)  return;

      cmn.Open();
      return;
    }

    if(popup.activeSelf)  return;

    popup.SetActive(true);
  }
}

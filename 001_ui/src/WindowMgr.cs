/*
 * Creates dialog prefabs one at a time and then shows them through per-kind queues. addOpenRequest
 * appends a CreateData to m_create_list, and update starts create2DAsync for the head of that list
 * only while no creation is pending. onCreateDialog hands the object to createCb and registers it
 * with add under its kind with auto-delete on. updatepopup then shows at most one registered
 * object per kind, opening the next queued one once the current one is destroyed or inactive. A
 * ScreenEffectMgr wall stays up from the start of each creation until its callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowMgr : TSingleton<WindowMgr>
{
  public enum KIND
  {
    // 通常はここに
    NORMAL,
    // finishCallBackが必ずくるダイアログ
    ERROR,
    // ポップアップで出現しそれと階層和可能な新規ダイアログ（バーコード読み込み、外部リンク禁止）は下層の最後に配置
    POPUP,

    /// <summary>
    /// Sizes the per-kind arrays, so kinds must stay above it.
    /// </summary>
    sizeof_KIND,
  }

  private class PopupUI
  {
    public GameObject obj         = null;
    public int        priority    = 0;
    public bool       is_autodelete = false;
  }

	public bool initialize()
	{
    for(int i = 0;i < (int)KIND.sizeof_KIND;i++){
      // On a first call clear returns at once because m_initialized is still false; a repeat call
      // disposes the old queues first.
      clear((KIND)i);

      m_popupui_lists[i] = new List<PopupUI>();
    }

    m_initialized = true;
    return true;
	}

  // 生成条件式
  public class CreateData{
    public string                 uiPrefabName  = "Empty";
    public System.Action<GameObject>      createCb;
    public Global.LAYER           layer         = Global.LAYER.N;
    public Global.ANCHOR          anchor        = Global.ANCHOR.C;
    public KIND                   kind;
    public string                 errMsg        = string.Empty;
    public ui.common.EventCallBack.callback   errCb;
  }

  // リク生成条件代入メソッド 
  public void addOpenRequest(CreateData data)
  {
    createRequestDialog(data);
  }

  public void addOpenRequest(string uiPrefabName, System.Action<GameObject> createCb, KIND kind = KIND.NORMAL, Global.LAYER layer = Global.LAYER.N, Global.ANCHOR anchor = Global.ANCHOR.C, string errMsg = "", ui.common.EventCallBack.callback errCb = null)
  {
    CreateData data   = new CreateData();
    data.uiPrefabName = uiPrefabName;
    data.createCb     = createCb;
    data.kind         = kind;
    data.layer        = layer;
    data.anchor       = anchor;
    data.errMsg       = errMsg;
    data.errCb        = errCb;
    
    createRequestDialog(data);
  }

  public void update()
  {
    // A new creation starts only when none is pending, so requests are served strictly in the
    // order they were added.
    if(!m_create && 0 < m_create_list.Count)  createDialog();

    updatepopup();
  }

  public void release()
  {
    TSingleton<WindowMgr>.delete();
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

  public void deleteUI(GameObject goj, bool is_destroy = true)
  {
    if(!m_initialized)    return;

    PopupUI popup = null;
    foreach(List<PopupUI> list in m_popupui_lists){
      // Queued entries are removed, the first match per kind.
      popup = list.Find((PopupUI p)=>{ return (p.obj == goj); });
      if(popup == null)   continue;

      list.Remove(popup);

      if(popup.obj != null && is_destroy)   GameObject.Destroy(popup.obj);
      popup = null;
    }

    foreach(PopupUI cur in m_popupuis){
      // For a popup already in its slot, the object is destroyed if asked and is_autodelete is
      // cleared so updatepopup will not destroy it again. The slot itself is emptied by
      // updatepopup once the object reads as null.
      if(cur == null || cur.obj != goj)  continue;
      if(cur.obj != null && is_destroy)   GameObject.Destroy(cur.obj);
      cur.is_autodelete = false;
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

  // ダイアログ生成準備開始
  private void createRequestDialog(CreateData data)
  {
    m_create_list.Add(data);
  }

  // ダイアログ生成開始
  private void createDialog(CreateData data, System.Action<GameObject> callback)
  {
    Dbg.Log(string.Format("window mgr create window {0}", data.uiPrefabName));

    UIMgr.create2DAsync(data.uiPrefabName, data.anchor, data.layer, callback, null);
  }

  // ダイアログ生成
  private void createDialog()
  {
    // 他のダイアログが生成中だったらはじく
    if(m_create)  return;

    if(m_create_list.Count <= 0) return;

    // 生成ラッパー作る
    ScreenEffectMgr.I.createWall();

    // m_create blocks further creations until onCreateDialog clears it. The head entry stays in
    // m_create_list meanwhile so the callback can read it.
    m_create = true;
    createDialog(m_create_list[0], onCreateDialog);
  }

  // ダイアログ生成完了処理
  private void onCreateDialog(GameObject obj)
  {
    ScreenEffectMgr.I.clearCreateWall();

    m_create = false;

    // The head entry is read for createCb and kind and is removed only afterwards, so requests
    // appended in the meantime keep their order behind it.
    m_create_list[0].createCb(obj);

    // ウィンドウマネージャ登録
    WindowMgr.I.add(obj, m_create_list[0].kind, true);

    m_create_list.RemoveAt(0);
  }

  private void _open(GameObject popup)
  {
    if(popup == null)  return;

    var cmn   = popup.GetComponent<ui.cmn.CmnWindowBase>();
    var base_ = popup.GetComponent<ui.WindowBase>();
    var pop   = popup.GetComponent<ui.PopupWindowBase>();
    // Components are tried in the order CmnWindowBase, WindowBase, PopupWindowBase, and the first
    // one found decides. Only an object with none of them is activated directly.
    if(cmn != null){
      // ダイアログ, 立ち絵
      if(cmn.isOpened)  return;

      cmn.Open();
      return;
    }
    if(base_ != null){
      // モーダルウィンドウ
      if(base_.isOpened)    return;

      base_.Open();
      return;
    }
    if(pop){
      if(pop.isOpened)  return;

      pop.Open();
      return;
    }

    if(popup.activeSelf)  return;

    popup.SetActive(true);
  }

  private void updatepopup()
  {
    if(!m_initialized)    return;

    for(int i = 0;i < (int)KIND.sizeof_KIND;i++){
      PopupUI popup = m_popupuis[i];
      if(popup != null){
        // Example: ERROR shows dialog D with queue [E]. When D becomes inactive, D is destroyed
        // (auto-delete set in onCreateDialog) and E is opened in the same call.
        bool is_due = false;
        if(popup.obj == null)   is_due = true;
        else if(!popup.obj.gameObject.activeSelf)  is_due = true;
        if(!is_due)   continue;

        if(popup.is_autodelete)   GameObject.Destroy(popup.obj);
        m_popupuis[i] = null;
      }

      List<PopupUI> list = m_popupui_lists[i];
      if(list.Count > 0){
        m_popupuis[i] = list[0];
        list.RemoveAt(0);

        _open(m_popupuis[i].obj.gameObject);
      }
    }
  }

  // メンバーリスト
  bool m_create = false;
  bool m_initialized = false;

  private List<CreateData>      m_create_list = new List<CreateData>();

  private List<PopupUI>[]       m_popupui_lists = new List<PopupUI>[(int)KIND.sizeof_KIND];
  private PopupUI[]             m_popupuis = new PopupUI[(int)KIND.sizeof_KIND];
}

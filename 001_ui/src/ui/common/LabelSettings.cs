/*
 * Loads up to four bitmap fonts from a fixed folder, assigns each to the labels listed for it,
 * then runs queued completion callbacks. _set builds a bitmask with one bit per non-empty list and
 * starts one load per set bit. Each load callback adds its bit to a shared mask, and completion
 * runs when the two masks match. Awake starts this automatically. setLabel adds a callback and
 * calls _set again: after completion the callback is invoked at once, and during loading it waits
 * for the pending loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
  /// <summary>
  /// LabelFonts設定
  /// ※オブジェクトにアタッチして使用
  /// </summary>
  public class LabelSettings : INSMonoBehaviour
  {
    private static readonly string FONT_DIRECTORY_PATH = "03_UI_Assets/Font/";
    private const string FONT01_28_NAME = "Font01_28";
    private const string FONT02_32_NAME = "Font02_32";
    private const string FONT03_40_NAME = "Font03_40";
    private const string FONT04_64_NAME = "Font04_64";

    [SerializeField]
    protected List<UILabel> m_Font01_28_list = new List<UILabel>();
    [SerializeField]
    protected List<UILabel> m_Font02_32_list = new List<UILabel>();
    [SerializeField]
    protected List<UILabel> m_Font03_40_list = new List<UILabel>();
    [SerializeField]
    protected List<UILabel> m_Font04_64_list = new List<UILabel>();
    [SerializeField]
    protected List<UILabel> m_Font_dbg_list = new List<UILabel>();

    /// <summary>
    /// True once every font has been handled; later _set calls only flush waiting callbacks.
    /// </summary>
    private bool m_is_setdata;
	/// <summary>
	/// Blocks a second round of loads while the first is still running.
	/// </summary>
	private bool m_is_busy;
    private onComplete m_target;
    //初期化関数
    private void Awake()
    {
      _set();
    }
	public delegate void onComplete();
	public void setLabel(onComplete onCompleteFunc)
    {
      addCallback(onCompleteFunc);
      _set();
    }
    public void _set()
    {
      if (m_is_setdata)
      {
        if (m_target != null)
        {
          m_target();
          m_target = null;
        }

        return;
      }

      if (this.m_is_busy)
      {
        return;
      }

      this.m_is_busy = true;

      FileLoader load = ServiceLocator<FileLoader>.instance;
      // Bits 1, 2, 4 and 8 stand for the four font lists in order. If only the 28 and 64 lists
      // have labels, font_state is 9, and complete() runs once both callbacks have raised
      // complete_state to 9.
      int font_state = 0;
      // Shared by all four lambdas, which each add their own bit.
      int complete_state = 0;
      font_state |= this.m_Font01_28_list.Count > 0 ? 1 : 0;
      font_state |= this.m_Font02_32_list.Count > 0 ? 2 : 0;
      font_state |= this.m_Font03_40_list.Count > 0 ? 4 : 0;
      font_state |= this.m_Font04_64_list.Count > 0 ? 8 : 0;
      // With every list empty, nothing is loaded and completion happens at once.
      if (font_state == 0)
      {
        this.complete();
        return;
      }
      if (this.m_Font01_28_list.Count > 0)
      {
        load.load(FONT_DIRECTORY_PATH + FONT01_28_NAME, (path, obj) =>
        {
          var go = obj as GameObject;
          var font = go != null ? go.GetComponent<UIFont>() : null;

          if (font != null)
          {
            for (int j = 0; j < this.m_Font01_28_list.Count; j++)
            {
              if (this.m_Font01_28_list[j] == null)
              {
                continue;
              }
              var label = this.m_Font01_28_list[j];
              // The label is disabled while its font is swapped and then put back to its earlier
              // enabled state, so a hidden label stays hidden.
              bool isActive = label.enabled;
              label.enabled = false;
              label.bitmapFont = font;
              label.enabled = isActive;
            }
          }
          // The bit is set even when the font failed to load, so a missing font does not hold back
          // completion.
          complete_state |= 1;
          if (complete_state == font_state)
          {
            this.complete();
          }
        }, false);
      }
      if (this.m_Font02_32_list.Count > 0)
      {
        load.load(FONT_DIRECTORY_PATH + FONT02_32_NAME, (path, obj) =>
        {
          var go = obj as GameObject;
          var font = go != null ? go.GetComponent<UIFont>() : null;

          if (font != null)
          {
            for (int j = 0; j < this.m_Font02_32_list.Count; j++)
            {
              // Only this list wraps each label in a try block; an error is logged with the path
              // and the loop moves on.
              try
              {
                if (this.m_Font02_32_list[j] == null)
                {
                  continue;
                }
                var label = this.m_Font02_32_list[j];
                bool isActive = label.enabled;
                label.enabled = false;
                label.bitmapFont = font;
                label.enabled = isActive;
              }
              catch (System.Exception e)
              {
                Debug.LogError("label_sttetting_exceptin: "+e+" --- "+path);
              }
            }
          }
          complete_state |= 2;
          if (complete_state == font_state)
          {
            this.complete();
          }
        }, false);
      }
        
      if (this.m_Font03_40_list.Count > 0)
      {
        load.load(FONT_DIRECTORY_PATH + FONT03_40_NAME, (path, obj) =>
        {
          var go = obj as GameObject;
          var font = go != null ? go.GetComponent<UIFont>() : null;

          if (font != null)
          {
            for (int j = 0; j < this.m_Font03_40_list.Count; j++)
            {
              if (this.m_Font03_40_list[j] == null)
              {
                continue;
              }
              var label = this.m_Font03_40_list[j];
              bool isActive = label.enabled;
              label.enabled = false;
              label.bitmapFont = font;
              label.enabled = isActive;
            }
          }
          complete_state |= 4;
          if (complete_state == font_state)
          {
            this.complete();
          }
        }, false);
      }
        
      if (this.m_Font04_64_list.Count > 0)
      {
        load.load(FONT_DIRECTORY_PATH + FONT04_64_NAME, (path, obj) =>
        {
          var go = obj as GameObject;
          var font = go != null ? go.GetComponent<UIFont>() : null;

          if (font != null)
          {
            for (int j = 0; j < this.m_Font04_64_list.Count; j++)
            {
              if (this.m_Font04_64_list[j] == null)
              {
                continue;
              }
              var label = this.m_Font04_64_list[j];
              bool isActive = label.enabled;
              label.enabled = false;
              label.bitmapFont = font;
              label.enabled = isActive;
            }
          }
          complete_state |= 8;
          if (complete_state == font_state)
          {
            this.complete();
          }
        }, false);
      }
    }
    /// <summary>
    /// Null callbacks are ignored; others are chained onto the waiting delegate.
    /// </summary>
    private void addCallback(onComplete p_onCompFunc)
    {
      if (p_onCompFunc != null)
      {
        if (this.m_target == null)
        {
          this.m_target = p_onCompFunc;
        }
        else
        {
          this.m_target += p_onCompFunc;
        }
      }
    }
    /// <summary>
    /// Marks the fonts as set and clears the busy flag, then invokes and clears the callbacks, so
    /// each callback runs only once.
    /// </summary>
    private void complete()
    {
      this.m_is_setdata = true;
      this.m_is_busy = false;
      if (this.m_target != null)
      {
        this.m_target();
        this.m_target = null;
      }
    }
  }
}

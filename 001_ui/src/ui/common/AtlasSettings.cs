/*
 * Loads each configured atlas, async or sync per entry, and assigns it to that entry's sprites.
 * Queued completion callbacks fire once the last load reports back. setAtlas queues a callback and
 * starts _set; a call made while loading only queues, and a call after completion invokes at once.
 * Start runs the same loading when m_is_run_start_time is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
  public class AtlasSettings : INSMonoBehaviour
  {
    [SerializeField]
    protected bool m_is_run_start_time;

    [System.Serializable]
    public class Settings
    {
      public string path;
      public bool is_async;
      public List<UISprite> sprite_list = new List<UISprite>();
    }

    [SerializeField]
    protected List<Settings> m_settings_list = new List<Settings>();

    private bool m_is_set;
    private bool m_is_busy;
    /// <summary>
    /// Combined delegate of every waiting caller; it is invoked once and cleared when loading
    /// finishes.
    /// </summary>
    private onComplete m_target;
    private int m_loading_count = 0;
    //初期化関数
    private void Start()
    {
      if (m_is_run_start_time)
      {
        _set();
      }
    }

    public delegate void onComplete();
    public void setAtlas(onComplete onCompleteFunc)
    {
		addCallback(onCompleteFunc);
      _set();
    }

    private void cbLoadAtlas(string path, Object obj, Settings set_data)
    {
      // The loaded object may be the atlas itself or a GameObject that carries one; anything else
      // leaves atlas null, so no sprite is changed.
      var atlas = obj as UIAtlas;
      if (atlas == null)
      {
        var go = obj as GameObject;
        atlas = go != null ? go.GetComponent<UIAtlas>() : null;
        Dbg.LogWarning(string.Format("AtlasSettings_Load : {0} / Async:{1} / Object:{2} / GameObject:{3} / atlas:{4}",path , set_data.is_async,(obj!=null?"OK":"NULL"),(go!=null?"OK":"NULL"),(atlas!=null?"OK":"NULL")));
      }
      else
      {
        Dbg.Log(string.Format("AtlasSettings_Load : {0} / Async:{1} / atlas:OK", path, set_data.is_async));
      }
      if (atlas != null)
      {
        for (int j = 0; j < set_data.sprite_list.Count; j++)
        {
          // Catching per sprite keeps one failing assignment from stopping the rest of the list.
          try
          {
            if (set_data.sprite_list[j] == null)
            {
              continue;
            }
            set_data.sprite_list[j].atlas = atlas;
          }
          catch (System.Exception e)
          {
            Dbg.LogError("atlas_setting_exception: "+e+" --- "+path);
          }
        }
	  }
      // Decremented even when no atlas was found, so completion still fires after a failed load.
      m_loading_count--;
      if (m_loading_count <= 0)
      {
        m_is_set = true;
        m_is_busy = false;

        if (m_target != null)
        {
          m_target();
          m_target = null;
        }
      }
    }

    void _set()
    {
      Dbg.Log("AtlasSettings_Set: set="+m_is_set);
      if (m_is_set)
      {
        if (m_target != null)
        {
          m_target();
          m_target = null;
        }

        return;
      }

      if (m_is_busy)
      {
        return;
      }

      m_is_busy = true;

      FileLoader load = ServiceLocator<FileLoader>.instance;
      m_loading_count = 0;
      // All non-null entries are counted before any load starts, so the counter cannot reach zero
      // early even if a callback runs during the loop.
      for (int i = 0; i < m_settings_list.Count; ++i)
      {
        Settings setting = m_settings_list[i];

        if (setting == null)
        {
          continue;
        }
        m_loading_count++;
      }
      // With no usable entries, completion and the callbacks happen immediately.
      if (m_loading_count <= 0)
      {
        m_is_set = true;
        m_is_busy = false;

        if (m_target != null)
        {
          m_target();
          m_target = null;
        }

        return;
      }
      for (int i = 0; i < m_settings_list.Count; ++i)
      {
        Settings setting = m_settings_list[i];

        if (setting == null)
        {
          continue;
        }

        // 取得処理登録.
        if (setting.is_async == true)
        {

          // setting is declared inside the loop, so each lambda keeps its own entry.
          load.loadAsync(setting.path, (path, prefab) => { cbLoadAtlas(path, prefab, setting); }, this, 0, false);
        }
        else
        {
          load.load(setting.path, (path, prefab) => { cbLoadAtlas(path, prefab, setting); }, false);
        }

      }
    }
    private void addCallback(onComplete p_onCompFunc)
    {
      if (p_onCompFunc != null)
      {
        if (m_target == null)
        {
          m_target = p_onCompFunc;
        }
        else
        {
          m_target += p_onCompFunc;
        }
      }
    }
  }
}

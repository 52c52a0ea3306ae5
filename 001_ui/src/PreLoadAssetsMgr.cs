/*
 * Loads one CSV table per scene ID, each listing asset paths, and then preloads a scene's assets
 * through FileLoader when preloadSceneAssets is called with that scene. m_load_cnt tracks the
 * table loads: -1 means not loaded, and a positive value means tables are still pending.
 * Separately, request() gathers single-asset loads that preload() hands to FileLoader in order
 * once the tables have started loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// シーンで使用するアセット情報
/// </summary>
public class PreloadAssetsMgr : TSingleton<PreloadAssetsMgr> 
{
    /// <summary>
    /// Each table's resource path is this prefix plus a SCENE_ID enum name.
    /// </summary>
    static readonly string SCENEPRELOADASSETS_FILE_HEAD_PATH = "scene_asset_table/";
    
    public class PreLoadData
    {
        public string path = string.Empty;
        public AssetBundleDef.RESOURCE_TYPE res_type;
        /// <summary>
        /// Passed straight to FileLoader.loadAsync, which calls it with the loaded path and object.
        /// </summary>
        public Action<string, UnityEngine.Object> comp_func = null;
    }

    class PreLoadAssetsData
    {
        /// <summary>
        /// Stays SCENE_NULL when the table has no Scene row, and preloadSceneAssets never matches
        /// such an entry.
        /// </summary>
        public scene.SCENE_ID scene_id = scene.SCENE_ID.SCENE_NULL;
        public List<string> path_list = new List<string>();
    }

    private List<PreLoadAssetsData> m_data_list = new List<PreLoadAssetsData>();
    
    private List<PreLoadData> m_preload_list = new List<PreLoadData>();

    /// <summary>
    /// Set by loadData to the number of scene IDs and decremented per skipped table or finished
    /// load. For example, 10 IDs with 3 missing tables leaves 7 pending loads.
    /// </summary>
    private int m_load_cnt = -1;

    public event Action<scene.SCENE_ID> notify_preload;

    public bool isLoaded
    {
        // True as soon as loadData has run, even while tables are still pending.
        get { return m_load_cnt != -1; }
    }

    public bool isLoading
    {
        get { return m_load_cnt > 0; }
    }

    // The preload tables are loaded and idle, so scene assets can be cached now.
    public bool isSceneAssetsCache
    {
        get { return isLoaded && !isLoading; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public bool initialize()
    {
        // A load already in progress is left alone instead of being restarted.
        if (isLoading)
        {
            return true;
        }

        loadData();

        return true;
    }

    public void release()
    {
        clear();
        // Besides clearing, this removes the singleton instance.
        TSingleton<PreloadAssetsMgr>.delete();
    }

    public void clear()
    {
        m_data_list.Clear();
        m_preload_list.Clear();
        m_load_cnt = -1;
    }

    public void request(AssetBundleDef.RESOURCE_TYPE type, string path,Action<string, UnityEngine.Object> load_func)
    {
        // Requests are keyed by exact path. A repeat request replaces the earlier one, so it moves
        // to the end with the new type and callback.
        PreLoadData data = m_preload_list.FirstOrDefault(d => d.path.CompareTo(path) == 0);

        if (data != null )
        {
            m_preload_list.Remove(data);
        }
        
        m_preload_list.Add(new PreLoadData { res_type = type, path = path, comp_func = load_func });
    }

    /// <summary>
    /// シーンで使用するアセットのプリロード
    /// </summary>
    public bool preloadSceneAssets(scene.SCENE_ID scene_id)
    {
        // Subscribers are notified before any check, even for SCENE_NULL or while the tables are
        // still loading.
        if (notify_preload != null)
            notify_preload(scene_id);

        if (scene_id == scene.SCENE_ID.SCENE_NULL)
        {
            return false;
        }

        if (!isLoaded || isLoading )
        {
            return false;
        }

        // If several tables name the same scene, the first one added wins.
        var data = m_data_list.FirstOrDefault(a => a.scene_id == scene_id);

        if (data == null)
        {
            return false;
        }

        FileLoader fl = ServiceLocator<FileLoader>.I;

        if (fl != null &&  data.path_list.Count >0 )
        {
            // All of the scene's paths go to FileLoader in one asynchronous call.
            fl.loadAsync(data.path_list.ToArray(), null, null, 0, true);
        }

        return true;

    }

    public bool preload()
    {
        // Only requires loadData to have started, not that every table has finished.
        if ( !isLoaded )
        {
            return false;
        }

        FileLoader fl = ServiceLocator<FileLoader>.I;

        if (fl != null)
        {
            // The requests are handed over first-in first-out and the list ends empty. If no
            // FileLoader is available, they stay queued and true is still returned.
            while (m_preload_list.Count >0)
            {
                var data = m_preload_list[0];
                fl.loadAsync(data.path, data.comp_func);
                m_preload_list.RemoveAt(0);
            }
        }

        return true;
    }

    private void loadData()
    {
        // Clears earlier tables and pending requests before reloading.
        clear();

        string[] scene_ids = System.Enum.GetNames(typeof(scene.SCENE_ID));

        var fl = ServiceLocator<FileLoader>.I;

        // The count is set before any load starts, so isLoading is already true while the loop
        // issues requests.
        m_load_cnt = scene_ids.Length;

        for (int i = 0; i < scene_ids.Length; ++i)
        {
            string resource_file_path = SCENEPRELOADASSETS_FILE_HEAD_PATH + scene_ids[i];
            string data_file_editor_path = "Assets/Resources/" + resource_file_path + ".txt";
            // A table is loaded when either the catalog knows it or the editor text file exists.
            // Otherwise it is counted off at once.
            if (fl.catalog.GetAssetInfo(resource_file_path) == null )
            {
                if (!File.Exists(data_file_editor_path))
                {
                    m_load_cnt--;
                    continue;
                }
            }

            ServiceLocator<FileLoader>.I.loadAsync(resource_file_path, (path, o) =>
            {
                TextAsset textasset = o as TextAsset;

                // Counted down before the null check, so a failed load still lets loading finish.
                m_load_cnt--;

                if (textasset == null)
                {
                    return;
                }

                Dbg.Log("found ScenePreLoadAssets data!! file_name=" + resource_file_path);

                PreLoadAssetsData new_data = new PreLoadAssetsData();
                CSV csv = new CSV();
                csv.setData(textasset.text, ',');

                // Rows whose first cell is empty or starts with '#' are skipped. A Scene row sets
                // the scene, and each LoadInfo row adds the path in its next cell.
                while (!csv.isLineEnd())
                {
                    string name_row = csv.popString();
                    if (name_row.CompareTo(string.Empty) != 0 && name_row[0] != '#')
                    {
                        switch (name_row)
                        {
                            case "Scene":
                                new_data.scene_id = csv.popEnum<scene.SCENE_ID>(scene.SCENE_ID.SCENE_NULL);
                                break;

                            case "LoadInfo":
                                new_data.path_list.Add(csv.popString());
                                break;
                        }
                    }
                    csv.nextLine();
                }

                // Added even when no Scene row was found.
                m_data_list.Add(new_data);
            });
        }
    }
}

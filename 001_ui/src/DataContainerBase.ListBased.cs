/*
 * Generic base for singleton data tables held as a list. initialize calls back at once when data
 * is loaded; otherwise it queues the callback and starts prevLoadCsvData, unless a load is already
 * in progress. The path overload loads asynchronously through Loader, parses with loadCsvData,
 * marks the table initialized, hooks OnSceneChange once, and fires all queued callbacks through
 * OnInitialize. release clears the data, unhooks the scene event and deletes the singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データコンテナを作成する際の基底クラス.
/// ゲーム起動時に一度だけ初期化を行い、プログラムから
/// 自由に参照できるようにしたい場合はこちらのクラスを継承してください.
/// TSingleton&lt;hoge&gt;.Instance.method() で関数を呼び出すことができます.
/// </summary>
/// <typeparam name="TClass">クラスの型.</typeparam>
public class DataContainerBase<TClass, TData> : TSingleton<TClass> where TClass : class, new()
{
    protected bool m_initialized = false;
	protected bool m_loading = false;

    protected List<TData> m_datacontainer = new List<TData>();
	protected bool m_add_scene_event = false;

    #region initialize
	bool m_robotest = false;
    protected event System.Action<bool> m_initialize_end_call;
    public virtual bool initialize(Action<bool> call_end = null)
    {	
		// When already loaded, the callback runs synchronously with true and no load starts.
		if (m_initialized) {
			// すでに初期化済み
			if (call_end != null) {
				call_end(true);
			}
			return true;
		}

		if (call_end != null) {
			// 読み込み終了後に呼んでくれるので、すぐに呼ばない
			m_initialize_end_call += call_end;
		}

		// A second call during a load only queues its callback. All queued callbacks then fire
		// together when the load ends.
		if (m_loading) {
			// 読み込み中
			return true;
		}

		prevLoadCsvData();

        return true;
    }
    #endregion
	

	
	#region getter
	public List<TData> datalist{
        get { return m_datacontainer; }
    }
    public bool IsInitialized
    {
        get { return m_initialized; }
    }
    public bool robotest
    {
        get { return m_robotest; }
        set { m_robotest = value; }
    }
    #endregion
    
    #region release
    /// <summary>
    ///フィールドの初期化を行います.
    /// </summary>
    public virtual void release()
    {
        clear();
		if( m_add_scene_event ){
			scene.SimpleSceneMgr mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
			mgr.rendition_end_callback -= OnSceneChange;
			m_add_scene_event = false;
		}

		// Deleted only after the data is cleared and the event is unhooked.
		TSingleton<TClass>.delete();
    }
	
	public virtual void clear()
	{
		m_initialized = false;
        m_datacontainer.Clear();
	}
	#endregion


	#region load_csv
	protected virtual void prevLoadCsvData()
	{
	}
	
	/// <summary>
	/// When end_cb is given, success calls only end_cb: m_initialized stays false, the scene hook
	/// is not added, and queued callbacks do not fire.
	/// </summary>
	protected void prevLoadCsvData(string csv_file_path, System.Action end_cb=null)
	{
        m_loading = true;

		ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, csv_file_path, csv_file_path, (UnityEngine.Object obj, string resource_name) => {
			
			// Reset before the checks, so after a failure a later initialize call starts a fresh
			// load.
			m_loading = false;
			// A missing asset or a parse failure reports false and leaves m_initialized false.
			if(obj == null){
				OnInitialize(false);
				return;
            }

            if (!loadCsvData(obj as TextAsset, csv_file_path))
            {
				OnInitialize(false);
				return;
			}
			
			if (end_cb == null) {
				m_initialized = true;
				// The guard keeps OnSceneChange from being added twice across reloads.
				if (!m_add_scene_event) {
					TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback += OnSceneChange;
					m_add_scene_event = true;
				}
				OnInitialize(true);
			} else {
				end_cb();
			}
			
		}, null, false);
	}
	
    /// <summary>
    /// CSVデータを読み込む処理を行うサブクラスでオーバーライドする関数です.
    /// </summary>
    /// <param name="csv_obj">TextAssetオブジェクト.</param>
    /// <returns>読み込み成功か否か.</returns>
    protected virtual bool loadCsvData(UnityEngine.TextAsset csv_obj, string resource_name)
    {
        // The default does no parsing and reports success.
        return true;
    }
	#endregion
	
	protected void OnInitialize(bool success)
	{
        if(m_initialize_end_call != null)
        {
			// The callbacks are copied and the field is nulled before they run. A callback that
			// calls initialize again therefore queues into a fresh list, and each callback runs
			// once.
			System.Action<bool> calls = m_initialize_end_call;
			m_initialize_end_call = null;
			calls(success);
		}
	}
	
	protected virtual void OnSceneChange()
	{
	}
}

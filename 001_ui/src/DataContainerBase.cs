/**
* @brief すべてのデータコンテナの基礎となる.
*/

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class DataContainerBase<TClass, TKey, TData> : DataContainerBase<TClass> where TClass : class, new()
{

	//==============================================
	//パブリックメンバ.
	//==============================================


	protected DataContainerBase() {}

	/// <summary>
	/// Table for containers with one key per row. SortedList keeps the keys ordered, and Add throws
	/// on a repeated key.
	/// </summary>
	public System.Collections.Generic.SortedList< TKey , TData> datacontainer {
		get{ return m_datacontainer; }
	}

	/**
		* @brief 破棄.
		**/
	public override void clear()
	{
		// Empties the table, then the base resets the initialized flag so that initialize will
		// load again.
		m_datacontainer.Clear();

		base.clear();
	}


	//==============================================
	//プライベートメンバ.
	//==============================================
	protected SortedList< TKey , TData> m_datacontainer = new SortedList< TKey , TData >();
}

/**
* @brief すべてのデータコンテナの基礎となる.
*/
public abstract class DataContainerBase<TClass> : TSingleton<TClass> , IDataContainerBase where TClass : class, new()
{
	//==============================================
	//プロテクトメンバ.
	//==============================================
	protected bool m_initialized = false;			//!< 初期化完了フラグ.
	protected bool m_loading = false;			//!< ロード中フラグ.
	public bool initialized{
		get{ return m_initialized; }
	}

	/// <summary>
	/// Keeps OnSceneChange attached to the scene manager at most once, and lets release detach it.
	/// </summary>
	protected bool m_add_scene_event = false;	//!< シーン内でクリアさせるか？

	/// <summary>
	/// Set by containers whose table comes from the download (patch) area rather than the install.
	/// </summary>
	protected bool m_need_download = false;

	//!< 初期化終了コールバック.
	protected event Action<bool> m_initialize_end_call;



	//==============================================
	//パブリックメンバ.
	//==============================================

	private bool m_flag = false;

	public bool flag {
		get{ return m_flag; }
		set { m_flag = value; }
	}


	/**
		* @brief コンストラクタ.
		**/
	public DataContainerBase() {
		// 管理クラスに追加.
		System.Type type = this.GetType();
		// Registers this instance under its runtime type. A second instance of the same type is
		// not registered and has its finalizer suppressed, because the finalizer removes the entry
		// by type and would otherwise remove the first instance's registration.
		if ( !DataContainer.container_list.ContainsKey( type ) ){
			DataContainer.container_list[ type ] = (IDataContainerBase)this;
		} else {
			GC.SuppressFinalize( this );
		}
	}

	/**
		* @brief デストラクタ.
		**/
	~DataContainerBase(){
		// 管理クラスから削除.
		DataContainer.container_list.Remove( this.GetType() );
	}

	/**
		* @brief 初期化要求時の処理.
		**/
	public virtual bool initialize( Action<bool> p_func = null ) {
		// すでに初期化済み.
		if ( m_initialized ) {
			// When already loaded, the callback runs synchronously with true.
			if ( p_func != null ) {
				p_func(true);
			}
			return true;
		}

		// ロード終了通知イベントを追加.
		if ( p_func != null ) {
			// Callbacks are queued before the loading check, so a caller who arrives mid-load gets
			// the result of the load already running.
			m_initialize_end_call += p_func;
		}

		// 読込中.
		if ( m_loading ) {
			return true;
		}

		// 直前処理.
		prevLoadCsvData();

		// This method returns true on every path; success or failure reaches the caller only
		// through the callback.
		return true;
	}

	/**
		* @brief 解放要求時の処理.
		**/
	public virtual void release() {
		clear();
		// シーン解放イベント削除.
		if ( m_add_scene_event ) {
			TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback -= OnSceneChange;
			m_add_scene_event = false;
		}
		// 管理クラスから削除.
		System.Type type = this.GetType();
		// Removes the registry entry only if it points at this instance, so releasing a duplicate
		// leaves the registered one in place.
		if ( DataContainer.container_list.ContainsKey( type ) && object.ReferenceEquals( DataContainer.container_list[ type ], this ) ) {
			DataContainer.container_list.Remove( type );
		}
		GC.SuppressFinalize( this );
		// 自身のインスタンスを削除.
		TSingleton<TClass>.delete();
	}

	/**
		* @brief データ解放.
		**/
	public virtual void clear() {
		m_initialized = false;
	}



	//==============================================
	//プロテクトメンバ.
	//==============================================

	/**
		* @brief 読込直前で呼ばれる関数.
		**/
	virtual protected void prevLoadCsvData() { }

	/**
		* @brief CSVデータの読込を開始.
		**/
	protected void prevLoadCsvData(string p_csv_file_path, System.Action p_end_cb = null) {
		// m_loading makes later initialize calls wait on this load instead of starting another. It
		// is cleared when the asset callback runs.
		m_loading = true;
		ServiceLocator<FileLoader>.instance.loadAsync(p_csv_file_path, ( string n , UnityEngine.Object o ) => {
			m_loading = false;
			// CSVファイルロード失敗.
			if ( o == null ) {
				// A missing asset reports failure to every queued callback and leaves the
				// container uninitialized.
				OnInitialize( false );
				return;
			} else {
				load( ( o as TextAsset ).text , p_csv_file_path , p_end_cb );
			}
		} );
	}

	/**
		* @brief CSVデータ読込.
		**/
	protected void load( string p_text , string p_file_path , System.Action p_load_end ) {
		// CSV解析.
		if ( !loadCsvData( p_text , p_file_path ) ) {
			OnInitialize( false );
			return;
		}

		// 読込終了で復帰.
		if ( p_load_end == null ) {
			// Only the last load in a chain, the one with no end callback, marks the container
			// initialized and answers the queued callbacks. Earlier loads hand over to p_load_end,
			// which starts the next file.
			m_initialized = true;
			// シーン解放イベント追加.
			if ( !m_add_scene_event ) {
				TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback += OnSceneChange;
				m_add_scene_event = true;
			}
			OnInitialize( true );
		}
		// 読込終了後の処理があり.
		else {
			p_load_end( );
		}
	}

	/**
		* @brief CSVロード処理を実行する.
		**/
	virtual protected bool loadCsvData(string p_text, string p_file_path){
		// The default accepts any text; derived containers override it to parse their rows.
		return true;
	}


	/**
		* @brief 初期化.
		**/
	protected void OnInitialize( bool p_is_ok ) {
		if ( m_initialize_end_call != null ) {
			// The queued callbacks are cleared before they fire, so each request gets exactly one
			// answer.
			Action<bool> call = m_initialize_end_call;
			m_initialize_end_call = null;
			// Every queued callback receives the same result.
			call( p_is_ok );
		}
	}


	/**
		* @brief シーン移行時にコンテナ情報を削除.
		**/
	virtual protected void OnSceneChange() { }
}

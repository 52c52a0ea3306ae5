/*
 * Manages CRI CPK archive files on disk and their binding for loading at runtime. A CSV catalog
 * lists each CPK's name, type, id, size and download type, and a patch text holds "name,version"
 * lines. initialize() reads both from the install directory, downloadCsv() and downloadPatchText()
 * refresh them, and downloadCpkFile(s) fetch archives and copy the new version into the local
 * list. isExistUpdateFile() compares the local and new versions to decide what to fetch. Binding
 * is queued per named binder set by bindCpk(s) and only advances when update() is called each
 * frame, one CriFsBindRequest at a time per set.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using CPKAssetbundle;

public class CPKMgr
	: TSingleton<CPKMgr>
{

	// cpk
	public readonly static string	CPK_FILE_CSV_NAME 	= "cpk_file.csv";	// cpkのcsvファイル名

	/// <summary>
	/// Version list file: one "name,version" line per CPK, read by createVersionInfoList and
	/// written by createVersionInfoString.
	/// </summary>
	public readonly static string	CPK_PATCH_TEXT_NAME 	= "cpk_patch.txt";	// cpkのパッチテキストファイル名

	/// <summary>
	/// Backing field for is_initialized; set only by initialize() and cleared by release().
	/// </summary>
	private bool	hpa;

	/// <summary>
	/// Catalog rows parsed from the CSV, in file order; every getCsvData/getCsvDataList lookup
	/// scans this list.
	/// </summary>
	private List<CpkFileCsvData>		m_csvdata_list			= new List<CpkFileCsvData>();

	/// <summary>
	/// Versions of the CPKs as recorded on this device. It is persisted to the patch text file
	/// after each change.
	/// </summary>
	private List<CpkVersionInfo>		m_local_version_info_list	= new List<CpkVersionInfo>();

	/// <summary>
	/// Versions from the most recently downloaded patch text. It is empty until downloadPatchText
	/// completes, so until then isExistUpdateFile returns false for every name.
	/// </summary>
	private List<CpkVersionInfo>		m_new_version_info_list		= new List<CpkVersionInfo>();

	/// <summary>
	/// One entry per registered binder name, created by registBinder and driven by update().
	/// </summary>
	private List<CpkBinderSet> 			m_binder_set_list		= new List<CpkBinderSet>();


	#region 公開プロパティ･フィールド
	public bool is_initialized {
		get {
			return hpa;
		}
		private set {
			hpa = value;
		}
	}

	public List<CpkFileCsvData> csvdata_list {
		get { return m_csvdata_list; }
	}

	/// <summary>
	/// CPKリスト(csv)をダウンロードして読み込み済みか
	/// </summary>
	public bool isDownloaded {
		// True once at least one row has been parsed, whether from the installed CSV file or from
		// a download.
		get { return m_csvdata_list.Count > 0; }
	}

	#endregion


	#region システム
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns>成功ならtrue</returns>
	public bool initialize()
	{
		// 解放する
		release();

		// CSV
		loadCsv();

		// バージョン情報リスト
		loadLocalVersionInfoList();

		// Set even when loading failed, because loadCsv and loadLocalVersionInfoList log their
		// exceptions instead of throwing.
		is_initialized = true;
		// 成功
		return true;
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public void release()
	{
		is_initialized = false;

		// 各リストをクリアする
		m_csvdata_list.Clear();

		// The local version list is cleared here and reloaded from disk by initialize().
		m_local_version_info_list.Clear();

		// The new version list is not reloaded by initialize(); it stays empty until the patch
		// text is downloaded again.
		m_new_version_info_list.Clear();

		// CPKを全て解除する
		unbindCpkAll();

		// バインダーを解除する
		for( int i = 0; i < m_binder_set_list.Count; i++ )
		{
			// unbindCpkAll above must run first, since it reads the bind ids of each set before
			// the binders are disposed here.
			m_binder_set_list[i].Dispose();
		}

		m_binder_set_list.Clear();
	}

	// 初期化に際してアセットバンドルのタイミングチェック
	// cpkを削除する前に アセットを解除しときます
	public void initCpkResources()
	{
		// The sound manager is shut down before the install directory is deleted and restarted
		// afterwards, so that no sound assets are held while their CPK files are removed.
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.instance;

		if (sound_mgr != null)
		{
			sound_mgr.finalize();
		}

		// 解放する
		deleteAllCpkFile();

		if (sound_mgr != null)
		{
			sound_mgr.initialize();
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void update()
	{
		// No binder set is registered, so there is nothing to advance.
		if( m_binder_set_list.Count <= 0 )
		{
			return;
		}

		for( int i = 0; i < m_binder_set_list.Count; i++ )
		{
			CpkBinderSet binder_set = m_binder_set_list[i];

			// バインドリクエストの処理
			if( binder_set.bind_request != null && binder_set.bind_request.isDone )
			{
				if( binder_set.bind_request.error == null )
				{
					// Only a successful bind is recorded. Its bindId is what unbindCpk later
					// passes to CriFsBinder.Unbind.
					binder_set.bind_info_list.Add( new CpkBindInfo(){ name = binder_set.bind_request_info_now.name, id = binder_set.bind_request.bindId } );
				}
				binder_set.bind_request.Dispose();
				binder_set.bind_request 	 = null;
				binder_set.bind_request_info_now = null;

				// Completion is reported only when nothing is left queued. Callbacks that several
				// bindCpk calls added to one set therefore all fire together when the set goes
				// idle.
				if( binder_set.bind_request_info_que.Count <= 0 )
				{
					binder_set.execCompleteCB();
				}
			}

			// 次のバインドリクエストを開始
			if( binder_set.bind_request == null && binder_set.bind_request_info_que.Count > 0 )
			{
				// キューから１つ取り出す
				binder_set.bind_request_info_now = binder_set.bind_request_info_que.Dequeue();

				// The stored name is relative. The switch below prefixes the storage root, e.g.
				// "a.cpk" with INSTALL becomes the install directory combined with "a.cpk".
				string name = binder_set.bind_request_info_now.name;

				// パスを作成
				switch( binder_set.bind_request_info_now.storage_type )
				{
				case STORAGE_TYPE.STREAMING_ASSETS:
					name = Path.Combine( CriWare.streamingAssetsPath, name );
					break;
				case STORAGE_TYPE.INSTALL:
					name = Path.Combine( CPKAssetbundleConst.cpk_install_directory, name );
					break;
				}

				// リクエストを開始
				binder_set.bind_request = CriFsUtility.BindCpk( binder_set.binder, name );
			}
		}
	}
	#endregion


	#region 公開関数
	/// <summary>
	/// CSVの読み込み
	/// </summary>
	public void loadCsv()
	{
		// Cleared first, so a missing or unreadable file leaves the catalog empty rather than
		// stale.
		m_csvdata_list.Clear();

		try
		{
			// ディレクトリ作成
			if( !Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
			{
				// The directory is created even when no CSV exists yet, so later writes into it
				// succeed.
				Directory.CreateDirectory( CPKAssetbundleConst.cpk_install_directory );
			}

			// ファイルが存在しなければ終了
			string read_csv_path = getInstallCpkPath( CPK_FILE_CSV_NAME );
			if( File.Exists( read_csv_path ) )
			{
				StreamReader reader = new StreamReader( read_csv_path, Encoding.GetEncoding( "utf-8" ) );
				string csv_string = reader.ReadToEnd();
				reader.Close();

				// onCsvParser is called once per CSV row and appends to m_csvdata_list.
				CSV.parserFast( csv_string, onCsvParser, ',' );
			}
		}
		catch( Exception e )
		{
			// Errors are only logged, so the catalog may hold only the rows parsed before the
			// failure.
			Dbg.LogError( e );
		}
	}

	/// <summary>
	/// ローカルのバージョン情報リストの読み込み
	/// </summary>
	public void loadLocalVersionInfoList()
	{
		// リストを初期化
		m_local_version_info_list.Clear();

		try
		{
			// ディレクトリ作成
			if( !Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
			{
				Directory.CreateDirectory( CPKAssetbundleConst.cpk_install_directory );
			}

			// ファイルが存在しなければ終了
			string patch_text_path = getInstallCpkPath( CPK_PATCH_TEXT_NAME );
			if( File.Exists( patch_text_path ) )
			{
				StreamReader reader = new StreamReader( patch_text_path, Encoding.GetEncoding( "utf-8" ) );
				string patch_text_string = reader.ReadToEnd();
				reader.Close();

				// If the text has a malformed line, createVersionInfoList throws before this
				// assignment. The catch below then leaves the list as cleared above.
				m_local_version_info_list = createVersionInfoList( patch_text_string );
			}
		}
		catch( Exception e )
		{
			Dbg.LogError( e );
		}
	}

	/// <summary>
	/// バインダーを登録
	/// </summary>
	/// <param name="binder_name">登録名</param>
	/// <returns>成功なら true</returns>
	public bool registBinder( string binder_name )
	{
		// 初期化されていない場合は処理を行わない
		if( !CriWareInitializer.IsInitialized() )
		{
			// Binders are only created after the CRI runtime has been initialized.
			return false;
		}

		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set != null )
		{
			// Registering an existing name is not an error; the existing set is kept with its
			// binds and queue.
			return true;
		}

		// 追加
		binder_set = new CpkBinderSet( binder_name );
		m_binder_set_list.Add( binder_set );

		// 成功
		return true;
	}

	/// <summary>
	/// バインダーを解除
	/// </summary>
	/// <param name="binder_name">解除名</param>
	public void unregistBinder( string binder_name )
	{
		// Unknown names are ignored.
		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set == null )
		{
			return;
		}

		// Dispose clears pending callbacks and the queue without invoking them. It does not call
		// Unbind on the recorded bind ids.
		binder_set.Dispose();

		// The set is removed after disposal, so later bindCpk calls with this name fail until it
		// is registered again.
		m_binder_set_list.Remove( binder_set );
	}

	/// <summary>
	/// CSVデータ取得
	/// </summary>
	/// <param name="cpk_name">CPKファイル名</param>
	/// <returns>CSVデータ</returns>
	public CpkFileCsvData getCsvData( string cpk_name )
	{
		// Linear scan; if several rows share a name, the first in CSV order wins.
		for( int i = 0; i < m_csvdata_list.Count; i++ )
		{
			if( m_csvdata_list[i].cpk_name == cpk_name )
			{
				return m_csvdata_list[i];
			}
		}

		return null;
	}

	/// <summary>
	/// CSVデータ取得
	/// </summary>
	/// <param name="type">CPKファイルの種類</param>
	/// <param name="id">CPKファイルのID</param>
	/// <returns>CSVデータ</returns>
	public CpkFileCsvData getCsvData( CPK_FILE_TYPE type, int id )
	{
		// The id is matched only within rows of the given type, so ids may repeat across types.
		List<CpkFileCsvData> csv_data_list = getCsvDataList( type );

		foreach( CpkFileCsvData csv in csv_data_list )
		{
			if( csv.id == id )
			{
				return csv;
			}
		}
		// No row of this type has the id.
		return null;
	}

	/// <summary>
	/// CSVデータリスト取得
	/// </summary>
	/// <param name="type">CPKファイルの種類</param>
	/// <returns>CSVデータリスト</returns>
	public List<CpkFileCsvData> getCsvDataList( CPK_FILE_TYPE type )
	{
		// Always returns a new list, empty when nothing matches, so callers may modify it.
		List<CpkFileCsvData> csv_list = new List<CpkFileCsvData>();
		for( int i = 0; i < m_csvdata_list.Count; i++ )
		{
			if( m_csvdata_list[i].type == type )
			{
				csv_list.Add( m_csvdata_list[i] );
			}
		}

		return csv_list;
	}

	/// <summary>
	/// CSVデータリスト取得
	/// </summary>
	/// <param name="type">CPKファイルの種類</param>
	/// <param name="download_type">ダウンロードの種類</param>
	/// <returns>CSVデータリスト</returns>
	public List<CpkFileCsvData> getCsvDataList( CPK_FILE_TYPE type, DOWNLOAD_TYPE download_type )
	{
		List<CpkFileCsvData> csv_list = new List<CpkFileCsvData>();
		for( int i = 0; i < m_csvdata_list.Count; i++ )
		{
			if( m_csvdata_list[i].type == type )
			{
				// Rows marked DOWNLOAD_TYPE.ALL match every requested download type.
				if( m_csvdata_list[i].download_type == download_type || m_csvdata_list[i].download_type == DOWNLOAD_TYPE.ALL )
				{
					csv_list.Add( m_csvdata_list[i] );
				}
			}
		}

		return csv_list;
	}

	/// <summary>
	/// CSVデータリスト取得
	/// </summary>
	/// <param name="type">CPKファイルの種類</param>
	/// <param name="download_type_list">ダウンロードの種類</param>
	/// <returns>CSVデータリスト</returns>
	public List<CpkFileCsvData> getCsvDataList( CPK_FILE_TYPE type, List<DOWNLOAD_TYPE> download_type_list )
	{
		List<CpkFileCsvData> csv_list = new List<CpkFileCsvData>();
		for( int i = 0; i < m_csvdata_list.Count; i++ )
		{
			for( int j = 0; j < download_type_list.Count; j++ )
			{
				if( m_csvdata_list[i].type == type )
				{
					if( m_csvdata_list[i].download_type == download_type_list[j] || m_csvdata_list[i].download_type == DOWNLOAD_TYPE.ALL )
					{
						csv_list.Add( m_csvdata_list[i] );
						// The break keeps a row that matches several listed types from being added
						// more than once.
						break;
					}
				}
			}
		}

		return csv_list;
	}

	/// <summary>
	/// CSVデータリスト取得
	/// </summary>
	/// <param name="types">CPKファイルの種類リスト</param>
	/// <returns>CSVデータリスト</returns>
	public List<CpkFileCsvData> getCsvDataList( List<CPK_FILE_TYPE> types )
	{
		List<CPK_FILE_TYPE> type_list = types;
		// Null and empty type lists both yield an empty result rather than every row.
		if( type_list == null )
		{
			return new List<CpkFileCsvData>();
		}
		if( type_list.Count <= 0 )
		{
			return new List<CpkFileCsvData>();
		}

		return m_csvdata_list.Where
			( csv =>
			 {
				// Contains is checked per row, so the cost grows with the number of rows times the
				// number of types.
				return type_list.Contains( csv.type );
			 }
			 ).ToList();
	}

	/// <summary>
	/// 指定したファイルのCPKのファイル名リストを取得する
	/// </summary>
	/// <param name="type">CPKの種類</param>
	/// <returns>CPKのファイル名リスト</returns>
	public List<string> getCpkFileNameList( CPK_FILE_TYPE type )
	{
		List<CpkFileCsvData> csv_list = getCsvDataList(type);

		List<string> cpk_list = new List<string>();
		foreach( CpkFileCsvData csv in csv_list )
		{
			cpk_list.Add( csv.cpk_name );
		}

		// Card voice lists also include every ALL_CARD_VOICE archive. With two CARD_VOICE rows and
		// one ALL_CARD_VOICE row, three names are returned.
		if( type == CPK_FILE_TYPE.CARD_VOICE )
		{
			// 全カード共通のボイス
			List<CpkFileCsvData> all_csv_list = getCsvDataList(CPK_FILE_TYPE.ALL_CARD_VOICE);
			foreach( CpkFileCsvData csv in all_csv_list )
			{
				cpk_list.Add( csv.cpk_name );
			}
		}

		return cpk_list;
	}

	/// <summary>
	/// 指定したファイルのCPKのファイル名リストを取得する
	/// </summary>
	/// <param name="type">CPKの種類</param>
	/// <param name="download_type">ダウンロードの種類</param>
	/// <returns>CPKのファイル名リスト</returns>
	public List<string> getCpkFileNameList( CPK_FILE_TYPE type, DOWNLOAD_TYPE download_type )
	{
		List<CpkFileCsvData> csv_list = getCsvDataList( type, download_type );

		List<string> cpk_list = new List<string>();
		foreach( CpkFileCsvData csv in csv_list )
		{
			cpk_list.Add( csv.cpk_name );
		}

		return cpk_list;
	}

	/// <summary>
	/// 指定したファイルのCPKのファイル名リストを取得する
	/// </summary>
	/// <param name="type_list">CPKの種類リスト</param>
	/// <param name="download_type">ダウンロードの種類</param>
	/// <returns>CPKのファイル名リスト</returns>
	public List<string> getCpkFileNameList( List<CPK_FILE_TYPE> type_list, DOWNLOAD_TYPE download_type )
	{
		List<CpkFileCsvData> csv_list = getCsvDataList(type_list);

		List<string> cpk_list = new List<string>();
		foreach( CpkFileCsvData csv in csv_list )
		{
			// Same ALL rule as getCsvDataList, applied after the type filter.
			if( csv.download_type == download_type || csv.download_type == DOWNLOAD_TYPE.ALL )
			{
				cpk_list.Add( csv.cpk_name );
			}
		}

		return cpk_list;
	}

	/// <summary>
	/// バインダーを取得
	/// </summary>
	/// <param name="binder_name">バインダー名</param>
	/// <returns>バインダー</returns>
	public CriFsBinder getBinder( string binder_name )
	{
		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set == null )
		{
			return null;
		}
		// Null when the name was never registered or was unregistered.
		return binder_set.binder;
	}

	/// <summary>
	/// CPKをバインドする
	/// </summary>
	/// <param name="binder_name">バインダー名</param>
	/// <param name="cpk_name">CPKファイルの名前</param>
	/// <param name="storage_type">ストレージの種類</param>
	/// <param name="complete_cb">バインド完了後の処理</param>
	/// <returns>バインドする場合はtrueを、バインド不要の場合falseを返す</returns>
	public bool bindCpk( string binder_name, string cpk_name, STORAGE_TYPE storage_type, Action complete_cb )
	{
		// Every early exit still runs complete_cb immediately, so callers can always chain on it.
		// Returning false means no new request was queued.
		if( string.IsNullOrEmpty( cpk_name ) )
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
			return false;
		}

		// cpkファイルが存在しなければ終了
		if( storage_type == STORAGE_TYPE.INSTALL && !isExistCpkFile( cpk_name ) )
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
			return false;
		}

		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set == null )
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
			return false;
		}

		// Already bound in this set; nothing to do.
		CpkBindInfo bind_info = binder_set.getBindInfo( cpk_name );
		if( bind_info != null )
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
			return false;
		}

		// An identical request is still waiting in the queue. The callback joins the set's event
		// and runs when the set goes idle.
		CpkBindRequestInfo bind_request_info = binder_set.getBindRequestInfo( cpk_name, storage_type );
		if( bind_request_info != null )
		{
			// The callback is attached to the whole set rather than this archive, so it runs once
			// every queued bind in the set has finished.
			binder_set.bind_complete_cbev += complete_cb;
			return false;
		}

		// 新規リクエスト
		bind_request_info = new CpkBindRequestInfo();
		bind_request_info.name = cpk_name;
		bind_request_info.storage_type = storage_type;
		// Only queued here; update() starts the request on a later call.
		binder_set.bind_request_info_que.Enqueue( bind_request_info );
		binder_set.bind_complete_cbev += complete_cb;

		return true;
	}

	/// <summary>
	/// 複数のCPKをバインドする
	/// </summary>
	/// <param name="binder_name">バインダー名</param>
	/// <param name="cpk_names">CPKファイルの名前リスト</param>
	/// <param name="storage_type">ストレージの種類</param>
	/// <param name="complete_cb">すべてのバインド完了後の処理</param>
	public void bindCpks( string binder_name, string[] cpk_names, STORAGE_TYPE storage_type, Action complete_cb )
	{
		// A null array counts as nothing to bind, and the callback runs at once.
		if( cpk_names == null )
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
			return;
		}

		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set == null )
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
			return;
		}

		// 登録
		int req_count = 0;
		for( int i = 0; i < cpk_names.Length; i++ )
		{
			// A null callback is passed so that bindCpk adds nothing per archive; the single
			// complete_cb is attached below.
			if( bindCpk( binder_name, cpk_names[i], storage_type, null ) )
			{
				req_count++;
			}
		}

		// If every name was skipped (empty, missing, already bound or already queued), no
		// completion event would fire for this call, so the callback runs immediately.
		if( req_count > 0 )
		{
			binder_set.bind_complete_cbev += complete_cb;
		}
		else
		{
			if( complete_cb != null )
			{
				complete_cb();
			}
		}
	}

	/// <summary>
	/// 指定したCPKを解除する
	/// </summary>
	/// <param name="cpk_name">CPK名</param>
	public void unbindCpk( string cpk_name )
	{
		// Searches every binder set, so one archive bound in several sets is unbound from all of
		// them.
		for( int i = 0; i < m_binder_set_list.Count; i++ )
		{
			CpkBinderSet binder_set = m_binder_set_list[i];

			CpkBindInfo bind_info = binder_set.getBindInfo( cpk_name );
			if( bind_info == null )
			{
				continue;
			}

			// Uses the id recorded by update() when the bind succeeded.
			CriFsBinder.Unbind( bind_info.id );
			
			binder_set.bind_info_list.Remove( bind_info );
		}
	}

	/// <summary>
	/// 指定したCPKを解除する
	/// </summary>
	/// <param name="binder_name">バインダー名</param>
	/// <param name="cpk_name">CPK名</param>
	public void unbindCpk( string binder_name, string cpk_name )
	{
		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set == null )
		{
			return;
		}

		CpkBindInfo bind_info = binder_set.getBindInfo( cpk_name );
		if( bind_info == null )
		{
			return;
		}

		CriFsBinder.Unbind( bind_info.id );

		binder_set.bind_info_list.Remove( bind_info );
	}

	/// <summary>
	/// すべてのCPKを解除する
	/// </summary>
	public void unbindCpkAll()
	{
		for( int i = 0; i < m_binder_set_list.Count; i++ )
		{
			CpkBinderSet binder_set = m_binder_set_list[i];

			for( int j = 0; j < binder_set.bind_info_list.Count; j++ )
			{
				// Every recorded bind id is released. Requests still in flight or queued are not
				// touched and may still bind afterwards.
				CriFsBinder.Unbind( binder_set.bind_info_list[j].id );
			}

			binder_set.bind_info_list.Clear();
		}
	}

	/// <summary>
	/// すべてのCPKを解除する
	/// </summary>
	/// <param name="binder_name">バインダー名</param>
	public void unbindCpkAll( string binder_name )
	{
		CpkBinderSet binder_set = getCpkBinderSet( binder_name );
		if( binder_set == null )
		{
			return;
		}

		for( int i = 0; i < binder_set.bind_info_list.Count; i++ )
		{
			CriFsBinder.Unbind( binder_set.bind_info_list[i].id );
		}

		binder_set.bind_info_list.Clear();
	}

	/// <summary>
	/// アップデートが必要なcpkがあるか
	/// </summary>
	/// <param name="file_name">cpkファイル名</param>
	/// <returns>有か無か</returns>
	public bool isExistUpdateFile( string file_name )
	{
		string cpk_name = file_name;
		// Compares the device's recorded version with the newest patch text. Example: local 3 and
		// new 5 gives true; local 5 and new 5 with the file present gives false; local 5 and new 5
		// with the file deleted gives true.
		CpkVersionInfo local_info = m_local_version_info_list.FirstOrDefault
			( (CpkVersionInfo info) =>
			 {
				return info.cpk_name == cpk_name;
			 }
			 );
		CpkVersionInfo new_info = m_new_version_info_list.FirstOrDefault
			( (CpkVersionInfo info) =>
			 {
				return info.cpk_name == cpk_name;
			 }
			 );

		// The archive appears in neither list.
		if( local_info == null && new_info == null )
		{
			return false;
		}
		else if( local_info != null && new_info == null )
		{
			return false;
		}
		else if( local_info != null && new_info != null && isExistCpkFile( new_info.cpk_name ) && local_info.version >= new_info.version )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// アップデートが必要なcpkがあるか
	/// </summary>
	/// <param name="cpk_name_list">cpkファイル名リスト</param>
	/// <returns>有か無か</returns>
	public bool isExistUpdateFiles( List<string> cpk_name_list )
	{
		// Null counts as no updates rather than throwing.
		if( cpk_name_list == null )
		{
			return false;
		}

		for( int i = 0; i < cpk_name_list.Count; i++ )
		{
			// Stops at the first archive that needs an update.
			if( isExistUpdateFile( cpk_name_list[i] ) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// アップデートが必要なcpkリストを作成する
	/// </summary>
	/// <param name="cpk_name_list">cpkファイル名リスト</param>
	/// <returns>アップデートが必要なcpkファイル名リスト</returns>
	public List<string> getNeedUpdateFileList( List<string> cpk_name_list )
	{
		List<string> cpk_list = new List<string>();

		// Unlike isExistUpdateFiles, a null list throws here when the foreach starts.
		foreach( string temp_cpk_name in cpk_name_list )
		{
			CpkFileCsvData csv_data = getCsvData( temp_cpk_name );

			// A name missing from the catalog is not downloaded. If it is installed, its file is
			// unbound and deleted as obsolete.
			if( csv_data == null )
			{
				if( isExistCpkFile( temp_cpk_name ) )
				{
					Dbg.Log( "cpk_file.csvにないので削除 : " + temp_cpk_name );
					deleteCpkFile( temp_cpk_name );
				}
				continue;
			}

			// Catalogued but already current, so it is left out.
			if( !isExistUpdateFile( temp_cpk_name ) )
			{
				continue;
			}

			cpk_list.Add( temp_cpk_name );
		}

		return cpk_list;
	}

	/// <summary>
	/// ダウンロードファイルのサイズを取得する
	/// </summary>
	/// <param name="cpk_name">cpkファイル名</param>
	/// <returns>サイズ</returns>
	public float getDownloadFileSize( string cpk_name )
	{
		// An empty name adds nothing to a total.
		if (string.IsNullOrEmpty( cpk_name ))
		{
			return 0;
		}
		// Only archives not yet installed contribute their catalog size. Installed or uncatalogued
		// archives count as 0, even when an update is pending.
		if (!isExistCpkFile(cpk_name))
		{
			CpkFileCsvData csv_data = getCsvData(cpk_name);
			if (csv_data != null)
			{
				return csv_data.file_size;
			}
		}
		return 0;
	}
	/// <summary>
	/// ダウンロードファイルのサイズを取得する
	/// </summary>
	/// <param name="cpk_name_list">cpkファイル名リスト</param>
	/// <returns>サイズ</returns>
	public float getDownloadFilesSize( List<string> cpk_name_list )
	{
		float file_size = 0;

		if( cpk_name_list == null )
		{
			return file_size;
		}

		for( int i = 0; i < cpk_name_list.Count; i++ )
		{
			// Duplicate names in the list are counted once per occurrence.
			file_size += getDownloadFileSize( cpk_name_list[i] );
		}

		return file_size;
	}

	/// <summary>
	/// csvをダウンロードする
	/// </summary>
	/// <param name="on_end">ダウンロード後のコールバック</param>
	/// <param name="on_error">エラー時のコールバック</param>
	public void downloadCsv( Action<DownloadMgr.LoadOnMemoryRequest> on_end, Action<string> on_error )
	{
		// Copies captured by the callback lambdas below.
		Action<DownloadMgr.LoadOnMemoryRequest> end_cb = on_end;
		Action<string> err_cb = on_error;

		// ディレクトリ作成
		if( !Directory.Exists( CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory ) )
		{
			Directory.CreateDirectory( CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory );
		}

		// csv
		DownloadMgr.LoadOnMemoryRequest request = new DownloadMgr.LoadOnMemoryRequest();
		// The catalog is fetched into memory; onCsvDownloadEndCB parses it and then writes it into
		// the install directory.
		request.source_url 	 = SettingsMgr.inst.settings.res_cpk_url;
		request.request_path = getDownloadCpkPath( CPK_FILE_CSV_NAME );
		request.load_end_callback = ( DownloadMgr.LoadOnMemoryRequest load )=>
		{
			onCsvDownloadEndCB( load, end_cb );
		};
		// The error handler is added to DownloadMgr's shared event; this method never removes it.
		DownloadMgr.inst.m_download_error_callback += ( string e )=>
		{
			onDownloadErrCB( e, err_cb );
		};

		// Queue first, then start; startRequests runs whatever DownloadMgr has queued.
		DownloadMgr.inst.addLoadRequest( request );
		DownloadMgr.inst.startRequests();
	}

	/// <summary>
	/// パッチテキストをダウンロードする
	/// </summary>
	/// <param name="on_end">ダウンロード後のコールバック</param>
	/// <param name="on_error">エラー時のコールバック</param>
	public void downloadPatchText( Action<DownloadMgr.LoadOnMemoryRequest> on_end, Action<string> on_error )
	{
		Action<DownloadMgr.LoadOnMemoryRequest> end_cb = on_end;
		Action<string> err_cb = on_error;

		// ディレクトリ作成
		if( !Directory.Exists( CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory ) )
		{
			Directory.CreateDirectory( CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory );
		}

		// patch
		DownloadMgr.LoadOnMemoryRequest request = new DownloadMgr.LoadOnMemoryRequest();
		request.source_url 	 = SettingsMgr.inst.settings.res_cpk_url;
		// Same flow as downloadCsv, but the result goes to onPatchTextDownloadEndCB, which
		// rebuilds both version lists.
		request.request_path = getDownloadCpkPath( CPK_PATCH_TEXT_NAME );
		request.load_end_callback = (DownloadMgr.LoadOnMemoryRequest load ) =>
		{
			onPatchTextDownloadEndCB( load, end_cb );
		};
		DownloadMgr.inst.m_download_error_callback += ( string e )=>
		{
			onDownloadErrCB( e, err_cb );
		};

		DownloadMgr.inst.addLoadRequest( request );
		DownloadMgr.inst.startRequests();
	}


	/// <summary>
	/// cpkファイルをダウンロードする
	/// </summary>
	/// <param name="file_name">cpkファイル名</param>
	/// <param name="on_end">ダウンロード後のコールバック</param>
	/// <param name="on_error">エラー時のコールバック</param>
	public void downloadCpkFile( string file_name, Action<string> on_end, Action<string> on_error )
	{
		string cpk_name = file_name;
		Action<string> end_cb = on_end;
		Action<string> err_cb = on_error;

		// Archives that need no update are skipped, and end_cb gets an empty string instead of the
		// name.
		if( string.IsNullOrEmpty( cpk_name ) || !isExistUpdateFile( cpk_name ) )
		{
			if( end_cb != null )
			{
				end_cb( string.Empty );
			}
			return;
		}

		// ディレクトリ作成
		if( !Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
		{
			Directory.CreateDirectory( CPKAssetbundleConst.cpk_install_directory );
		}

		// リクエストを作成
		DownloadMgr.DownloadRequest request = new DownloadMgr.DownloadRequest();
		request.source_url 	 = SettingsMgr.inst.settings.res_cpk_url;
		request.request_path = getDownloadCpkPath( cpk_name );
		// The same download-directory path is used for the request and the install target.
		request.install_path = getDownloadCpkPath( cpk_name );
		request.request_done_callback = ( CriFsRequest done_request )=>
		{
			// On completion the new version is copied into the local list and saved before end_cb
			// receives the name.
			onCPKFileDownloadEndCB( cpk_name, end_cb );
		};
		DownloadMgr.inst.m_download_error_callback += ( string error )=>
		{
			onDownloadErrCB( error, err_cb );
		};

		// 開始
		DownloadMgr.inst.addDownloadRequest( request );
		DownloadMgr.inst.startRequests();
	}

	/// <summary>
	/// cpkファイルをダウンロードする
	/// </summary>
	/// <param name="csv_data">cpkファイルのCSVデータ</param>
	/// <param name="end_cb">ダウンロード後のコールバック</param>
	/// <param name="err_cb">エラー時のコールバック</param>
	public void downloadCpkFile( CpkFileCsvData csv_data, Action<string> end_cb, Action<string> err_cb )
	{
		if( csv_data == null )
		{
			if( end_cb != null )
			{
				end_cb( string.Empty );
			}
			return;
		}

		// Delegates by name, so the CSV row's other fields do not affect the download.
		downloadCpkFile( csv_data.cpk_name, end_cb, err_cb );
	}

	/// <summary>
	/// 複数の指定したcpkファイルをダウンロードする
	/// </summary>
	/// <param name="cpk_names">cpkファイル名リスト</param>
	/// <param name="on_end">すべてのダウンロード後のコールバック</param>
	/// <param name="on_error">エラー時のコールバック</param>
	public void downloadCpkFiles( string[] cpk_names, Action on_end, Action<string> on_error )
	{
		Action<string> err_cb = on_error;
		Action end_cb = on_end;

		if( cpk_names == null )
		{
			if( end_cb != null )
			{
				end_cb();
			}
			return;
		}

		// An empty array, like null, completes at once without touching DownloadMgr.
		if( cpk_names.Length <= 0 )
		{
			if( end_cb != null )
			{
				end_cb();
			}
			return;
		}

		// ディレクトリ作成
		if( !Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
		{
			Directory.CreateDirectory( CPKAssetbundleConst.cpk_install_directory );
		}

		List<DownloadMgr.DownloadRequest> request_list = new List<DownloadMgr.DownloadRequest>();
		for( int i = 0; i < cpk_names.Length; i++ )
		{
			string cpk_name = cpk_names[i];
			// Names that are empty or already current are left out of the batch.
			if( string.IsNullOrEmpty( cpk_name ) || !isExistUpdateFile( cpk_name ) )
			{
				continue;
			}

			DownloadMgr.DownloadRequest request = new DownloadMgr.DownloadRequest();
			request.source_url 	 = SettingsMgr.inst.settings.res_cpk_url;
			request.request_path = getDownloadCpkPath( cpk_name );
			request.install_path = getDownloadCpkPath( cpk_name );
			// Each archive saves its version as soon as it finishes, so archives that completed
			// before a failure stay recorded as current.
			request.request_done_callback = ( CriFsRequest done_request )=>
			{
				if( updateCPKVersion( cpk_name ) )
				{
					try
					{
						writeVersionInfo( m_local_version_info_list );
					}
					catch( Exception e )
					{
						Dbg.LogError( e );
					}
				}
			};
			request_list.Add( request );
		}

		// end_cb is only passed to startRequests, so it runs once for the whole batch rather than
		// once per file.
		if( request_list.Count > 0 )
		{
			// リスナー登録
			DownloadMgr.inst.m_download_error_callback += ( string error )=>
			{
				onDownloadErrCB( error, err_cb );
			};

			// リクエスト登録
			DownloadMgr.inst.addDownloadRequests( request_list.ToArray() );

			// ダウンロード開始
			DownloadMgr.inst.startRequests( ()=>
			{
				if( end_cb != null )
				{
					end_cb();
				}
			});
		}
		else
		{
			// Nothing needed downloading, so the batch completes immediately.
			if( end_cb != null )
			{
				end_cb();
			}
		}
	}

	/// <summary>
	/// 複数の指定したcpkファイルをダウンロードする
	/// </summary>
	/// <param name="csv_datas">cpkファイルのCSVデータリスト</param>
	/// <param name="end_cb">すべてのダウンロード後のコールバック</param>
	/// <param name="err_cb">エラー時のコールバック</param>
	public void downloadCpkFiles( CpkFileCsvData[] csv_datas, Action end_cb, Action<string> err_cb )
	{
		if( csv_datas == null )
		{
			if( end_cb != null )
			{
				end_cb();
			}
			return;
		}

		if( csv_datas.Length <= 0 )
		{
			if( end_cb != null )
			{
				end_cb();
			}
			return;
		}

		List<string> cpk_list = new List<string>();
		for( int i = 0; i < csv_datas.Length; i++ )
		{
			CpkFileCsvData csv_data = csv_datas[i];
			// Null rows are skipped, and the names are then handled by the string overload.
			if( csv_data == null )
			{
				continue;
			}
			cpk_list.Add( csv_data.cpk_name );
		}

		// 開始
		downloadCpkFiles( cpk_list.ToArray(), end_cb, err_cb );
	}

	/// <summary>
	/// 指定したcpkファイルを削除する
	/// </summary>
	/// <param name="cpk_file_name">cpkファイル名</param>
	public void deleteCpkFile( string cpk_file_name )
	{
		// cpkファイルが存在しなければ終了
		if( !isExistCpkFile( cpk_file_name ) )
		{
			// Nothing is installed under this name, so bindings are left as they are.
			return;
		}

		// まずcpkファイルを解除する
		unbindCpk( cpk_file_name );

		// Unbinding first leaves no binder holding an id for the deleted archive.
		File.Delete( getInstallCpkPath( cpk_file_name ) );
	}

	/// <summary>
	/// すべてのcpkファイルを削除する
	/// </summary>
	public void deleteAllCpkFile()
	{
		// まずcpkファイルをすべて解除する
		unbindCpkAll();

		// ディレクトリを削除
		if( Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
		{
			// Recursive delete also removes the installed CSV and patch text files. The in-memory
			// lists still hold their data until they are reloaded.
			Directory.Delete( CPKAssetbundleConst.cpk_install_directory, true );
		}
	}

	/// <summary>
	/// DLされているかを確認する
	/// </summary>
	/// <param name="cpk_file_name">チェックするCPKのファイル名</param>
	/// <returns>DL済みならtrue</returns>
	public bool isExistCpkFile( string cpk_file_name )
	{
		// Checks only the install directory, never streaming assets.
		return File.Exists( getInstallCpkPath( cpk_file_name ) );
	}

	/// <summary>
	/// UNKNOWN_FILE for names missing from the catalog; otherwise the status depends only on
	/// whether the file is installed.
	/// </summary>
	public CPKMgr.DOWNLOAD_STATUS getCpkFileStatus( string cpk_name )
	{
		CpkFileCsvData csv_data = getCsvData( cpk_name );
		if( csv_data == null )
		{
			return CPKMgr.DOWNLOAD_STATUS.UNKNOWN_FILE;
		}
		return ( isExistCpkFile( csv_data.cpk_name ) ? CPKMgr.DOWNLOAD_STATUS.DOWNLOADED : CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD );
	}
	#endregion


	#region 内部関数
	/// <summary>
	/// CSVの行ごとに呼ばれるイベント
	/// </summary>
	/// <param name="token"></param>
	private void onCsvParser( CSV token )
	{
		// The first column is the CPK name. Empty rows and rows starting with '#' are skipped as
		// comments.
		string first_column = token.popString( string.Empty );
		if( first_column.CompareTo( string.Empty ) != 0 && first_column[0] != '#' )
		{
			CpkFileCsvData csv_data = new CpkFileCsvData();
			csv_data.cpk_name = first_column;
			// The remaining columns are read in order: type, id, file size, download type. Each
			// has a default value.
			csv_data.type = token.popEnum<CPK_FILE_TYPE>( CPK_FILE_TYPE.NONE );
			csv_data.id = token.popInt( 0 );
			csv_data.file_size = token.popFloat( 0f );
			csv_data.download_type = token.popEnum<DOWNLOAD_TYPE>( DOWNLOAD_TYPE.NONE );
			m_csvdata_list.Add( csv_data );
		}
	}

	/// <summary>
	/// csvのダウンロード後コールバック
	/// </summary>
	/// <param name="request"></param>
	void onCsvDownloadEndCB( DownloadMgr.LoadOnMemoryRequest request, Action<DownloadMgr.LoadOnMemoryRequest> callback )
	{
		DownloadMgr.LoadOnMemoryRequest load = request;
		Action<DownloadMgr.LoadOnMemoryRequest> end_cb = callback;

		// 新しいcsvをパース
		if( load != null )
		{
			// An empty or missing payload keeps the current catalog and file unchanged; end_cb is
			// still called.
			string store_strig = load.GetStringData();
			if( !string.IsNullOrEmpty( store_strig ) )
			{
				// ロード済みデータを削除
				m_csvdata_list.Clear();
				CSV.parserFast( store_strig, onCsvParser, ',' );
				// The downloaded text is saved so that loadCsv can read it on the next start.
				writeCsv( store_strig );
			}
		}

		if( end_cb != null )
		{
			end_cb( load );
		}
	}

	/// <summary>
	/// パッチテキストのダウンロード後コールバック
	/// </summary>
	void onPatchTextDownloadEndCB( DownloadMgr.LoadOnMemoryRequest request, Action<DownloadMgr.LoadOnMemoryRequest> callback )
	{
		DownloadMgr.LoadOnMemoryRequest load = request;
		Action<DownloadMgr.LoadOnMemoryRequest> end_cb = callback;

		// 新しいパッチテキストをパース
		if( load != null )
		{
			string store_strig = load.GetStringData();
			if( !string.IsNullOrEmpty( store_strig ) )
			{
				// 新規バージョンリスト作成
				m_new_version_info_list = createVersionInfoList( store_strig );

				// 同期化
				List<CpkVersionInfo> temp_new_version_info_list = createVersionInfoList( store_strig );
				for( int i = 0; i < temp_new_version_info_list.Count; i++ )
				{
					CpkVersionInfo temp_info = temp_new_version_info_list[i];
					CpkVersionInfo local_info = m_local_version_info_list.Find
						( (CpkVersionInfo info) =>
						 {
							return info.cpk_name == temp_info.cpk_name;
						 }
						 );
					// Names already known locally keep their recorded version, and new names get
					// -1. Local entries for names absent from the new patch are dropped when the
					// list is replaced.
					temp_info.version = ( local_info != null ? local_info.version : -1 );
				}
				m_local_version_info_list = temp_new_version_info_list;
				// Not wrapped in try here; writeVersionInfo logs its own file errors and returns
				// false.
				writeVersionInfo( m_local_version_info_list );
			}
		}
		
		if( end_cb != null )
		{
			end_cb( load );
		}
	}

	/// <summary>
	/// CPKファイルのダウンロード後コールバック
	/// </summary>
	/// <param name="name">cpkファイル名</param>
	void onCPKFileDownloadEndCB( string name, Action<string> callback )
	{
		string cpk_name = name;
		Action<string> end_cb = callback;

		// updateCPKVersion returns true for any non-empty name, so the list is rewritten after
		// every successful download.
		if( updateCPKVersion( cpk_name ) )
		{
			try
			{
				writeVersionInfo( m_local_version_info_list );
			}
			catch( Exception e )
			{
				Dbg.LogError( e );
			}
		}

		if( end_cb != null )
		{
			// Callers receive the name that was requested.
			end_cb( cpk_name );
		}
	}

	void onDownloadErrCB( string error, Action<string> err_cb )
	{
		if( err_cb != null )
		{
			err_cb( error );
		}
	}

	/// <summary>
	/// Download paths are built under the download directory, and install paths under the install
	/// directory.
	/// </summary>
	string getDownloadCpkPath( string file_name )
	{
		return Path.Combine( CPKAssetbundleConst.cpk_download_directory, file_name );
	}

	string getInstallCpkPath( string file_name )
	{
		return Path.Combine( CPKAssetbundleConst.cpk_install_directory, file_name );
	}

	CpkBinderSet getCpkBinderSet( string binder_name )
	{
		string set_name = binder_name;

		// Returns the first set with this name, or null if none is registered.
		return m_binder_set_list.FirstOrDefault
			( (CpkBinderSet binder_set) =>
			 {
				return binder_set.name == set_name;
			 }
			);
	}

	List<CpkVersionInfo> createVersionInfoList( string text )
	{
		List<CpkVersionInfo> list = new List<CpkVersionInfo>();

		// Each non-empty line must be "name,version". A line without a comma throws
		// IndexOutOfRangeException, and a non-numeric version throws FormatException.
		string[] tokens = text.Split( '\n' );
		for( int i = 0; i < tokens.Length; i++ )
		{
			string line = tokens[i];
			if( string.IsNullOrEmpty( line ) )
			{
				continue;
			}

			string[] column = line.Split( ',' );
			CpkVersionInfo info = new CpkVersionInfo();
			info.cpk_name = column[0];
			// Any columns after the second are ignored.
			info.version = int.Parse( column[1] );
			list.Add( info );
		}

		return list;
	}

	string createVersionInfoString( List<CpkVersionInfo> info_list )
	{
		string st = string.Empty;

		if( info_list == null )
		{
			return st;
		}

		if( info_list.Count <= 0 )
		{
			return st;
		}

		// Writes one "name,version\n" line per entry, e.g. a/3 and b/-1 become "a,3\nb,-1\n",
		// which createVersionInfoList parses back.
		for (int i = 0; i < info_list.Count; ++i)
		{
			// 後ろに改行を挿入する。
			CpkVersionInfo info = info_list[i];
			st = st + info.cpk_name + "," + info.version;
			st = st + "\n";
		}

		return st;
	}

	/// <summary>
	/// CSVファイルに書き込む
	/// </summary>
	/// <returns>書き込みの成功を返す</returns>
	bool writeCsv( string text )
	{
		// Always written to the install directory, where loadCsv reads it.
		string file_path = getInstallCpkPath( CPK_FILE_CSV_NAME );

		try
		{
			// ディレクトリ作成
			if( !Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
			{
				Directory.CreateDirectory( CPKAssetbundleConst.cpk_install_directory );
			}

			// ファイル書き込み
			File.WriteAllText( file_path, text );
		}
		catch( Exception e )
		{
			Dbg.LogError( e );
			return false;
		}

		return true;
	}

	/// <summary>
	/// バージョン情報ファイルを書き込む
	/// </summary>
	/// <param name="info_list">バージョン情報リスト</param>
	/// <returns>書き込みの成功を返す</returns>
	bool writeVersionInfo( List<CpkVersionInfo> info_list )
	{
		if( info_list == null )
		{
			return false;
		}

		string file_path = getInstallCpkPath( CPK_PATCH_TEXT_NAME );
		string text      = createVersionInfoString( info_list );

		try
		{
			// ディレクトリ作成
			if( !Directory.Exists( CPKAssetbundleConst.cpk_install_directory ) )
			{
				Directory.CreateDirectory( CPKAssetbundleConst.cpk_install_directory );
			}

			// ファイル書き込み
			File.WriteAllText( file_path, text );
		}
		catch( Exception e )
		{
			Dbg.LogError( e );
			return false;
		}

		return true;
	}

	bool updateCPKVersion( string name )
	{
		string cpk_name = name;
		if( string.IsNullOrEmpty( cpk_name ) )
		{
			return false;
		}

		// 同期化
		CpkVersionInfo local_info = m_local_version_info_list.FirstOrDefault
			( (CpkVersionInfo info) =>
			 {
				return info.cpk_name == cpk_name;
			 }
			 );
		CpkVersionInfo new_info = m_new_version_info_list.FirstOrDefault
			( (CpkVersionInfo info) =>
			 {
				return info.cpk_name == cpk_name;
			 }
			 );
		// The version is copied only if the archive is in both lists. The method still returns
		// true when it is missing from either.
		if( local_info != null && new_info != null )
		{
			local_info.version = new_info.version;
		}

		return true;
	}
	#endregion


	#region 定義
	/// <summary>
	/// ストレージの種類
	/// </summary>
	public enum STORAGE_TYPE
	{
		STREAMING_ASSETS,	// ストリーミングアセット
		INSTALL,			// インストールフォルダ
	}
	/// <summary>
	/// ダウンロード状態
	/// </summary>
	public enum DOWNLOAD_STATUS
	{
		UN_DOWNLOAD,	// ダウンロードされていない
		DOWNLOADED,			// ダウンロード済み
		UNKNOWN_FILE,		// 不明なファイル
	}

	/// <summary>
	/// CPKファイルのバージョン情報データ
	/// </summary>
	class CpkVersionInfo
	{
		public string cpk_name = string.Empty;
		/// <summary>
		/// -1 marks an archive listed in the patch text with no locally recorded version.
		/// </summary>
		public int version = -1;
	}

	/// <summary>
	/// バインド情報
	/// </summary>
	class CpkBindInfo
	{
		/// <summary>
		/// Bind id returned by CriFsBindRequest.bindId and passed to CriFsBinder.Unbind.
		/// </summary>
		public uint id;
		public string name = string.Empty;
	}

	/// <summary>
	/// バインドリクエスト情報
	/// </summary>
	class CpkBindRequestInfo
	{
		public STORAGE_TYPE storage_type;
		public string name = string.Empty;
	}

	/// <summary>
	/// バインダーセット
	/// </summary>
	class CpkBinderSet
	{
		/// <summary>
		/// Owned by this set and released in Dispose.
		/// </summary>
		public CriFsBinder binder;
		/// <summary>
		/// The single request in flight; null when the set is idle.
		/// </summary>
		public CriFsBindRequest bind_request;
		/// <summary>
		/// Queue entry of the request in flight, kept so update() can record its name once it
		/// finishes.
		/// </summary>
		public CpkBindRequestInfo bind_request_info_now;
		public string name = string.Empty;
		/// <summary>
		/// Archives currently bound through this binder.
		/// </summary>
		public List<CpkBindInfo> bind_info_list = new List<CpkBindInfo>();
		/// <summary>
		/// Pending binds, started one by one by update().
		/// </summary>
		public Queue<CpkBindRequestInfo> bind_request_info_que = new Queue<CpkBindRequestInfo>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="b_name"></param>
		public CpkBinderSet( string b_name )
		{
			name = b_name;
			// The binder is always null at this point, so every new set gets its own binder.
			if( binder == null )
			{
				binder = new CriFsBinder();
			}
		}

		/// <summary>
		/// すべてのバインド処理が完了したときの処理
		/// </summary>
		public event Action bind_complete_cbev;

		/// <summary>
		/// 解放
		/// </summary>
		public void Dispose()
		{
			// コールバックをクリア
			bind_complete_cbev = null;

			// バインドリクエストをキャンセル
			if( bind_request != null )
			{
				// Disposing the request in flight stops update() from recording its bind.
				bind_request.Dispose();
				bind_request = null;
			}

			// バインドリクエスト情報のクリア
			bind_request_info_now = null;
			bind_request_info_que.Clear();

			// バインダーの解放
			if( binder != null )
			{
				binder.Dispose();
				binder = null;
			}
		}

		/// <summary>
		/// CPK名に対するバインド情報を取得する
		/// </summary>
		/// <param name="name">CPK名</param>
		/// <returns>バインド情報</returns>
		public CpkBindInfo getBindInfo( string name )
		{
			string cpk_name = name;

			return bind_info_list.FirstOrDefault
				( (CpkBindInfo info) =>
				 {
					return info.name == cpk_name;
				}
			);
		}

		/// <summary>
		/// CPK名とタイプに対するバインドリクエスト情報を取得する
		/// </summary>
		/// <param name="name">CPK名</param>
		/// <param name="type">ストレージタイプ</param>
		/// <returns>バインドリクエスト情報</returns>
		public CpkBindRequestInfo getBindRequestInfo( string name, STORAGE_TYPE type )
		{
			string cpk_name = name;
			STORAGE_TYPE storage_type = type;

			// Searches only queued entries, not the one in flight.
			return bind_request_info_que.FirstOrDefault
				( (CpkBindRequestInfo info) =>
				{
					return info.name == cpk_name && info.storage_type == storage_type;
				}
			);
		}

		/// <summary>
		/// すべてのバインド終了時コールバック
		/// </summary>
		public void execCompleteCB()
		{
			if( bind_complete_cbev != null )
			{
				bind_complete_cbev();
			}
			// Cleared after invoking, so each attached callback runs at most once.
			bind_complete_cbev = null;
		}
	}
	#endregion
}

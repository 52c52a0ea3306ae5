/*
 * Runs a patch update in two phases. requestPatchList downloads the catalog file into memory,
 * parses it into the supplied FileCatalog and moves to READY_UPDATE. requestPatchData then queues
 * one download for each bundle whose patch CRC differs from its local CRC. DownloadMgr calls back
 * into the onRecv and onRecvError handlers, which share one retry counter, count received files
 * and bytes for the progress properties, check each installed file's CRC32 and save the version
 * file after every file. The caller's Action<bool> hears the outcome of each phase, and
 * requestPatchList does nothing until initialize has supplied a catalog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// パッチ処理を管理するシステム
/// </summary>
public sealed class PatchSystem : MonoBehaviour
{
    /// <summary>
    /// パッチカテゴリ
    /// </summary>
    public enum Category
	{
		CONTAINER =  0,
		TUTORIAL,
	}

    /// <summary>
    /// ステート
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Normal flow is NONE, REQUEST_PATCHLIST, READY_UPDATE, REQUEST_PATCHDATA, then
        /// UPDATE_COMPLETED. On failure UPDATE_FAILED is set only while the caller's callback runs,
        /// because reset() then returns the state to NONE.
        /// </summary>
        NONE = 0,
        REQUEST_PATCHLIST,
        READY_UPDATE,
        REQUEST_PATCHDATA,
        UPDATE_COMPLETED,
        UPDATE_FAILED,
    }

    /// <summary>
    /// HTTP GET通信リトライ回数
    /// </summary>
    public const int MAX_RETRY_COUNT = 64;

    /// <summary>
    /// カタログファイル名
    /// </summary>
    public static readonly string CATALOG_FNAME = "catalog.dat";
    
	/// <summary>
	/// Every receive and error handler compares this first and drops a callback that arrives in an
	/// unexpected state.
	/// </summary>
	private State m_state = State.NONE;

	/// <summary>
	/// Owned by the caller. The list phase clears and refills it, and the data phase reads and
	/// updates its BundleInfo entries in place.
	/// </summary>
	private FileCatalog m_catalog;

	private string m_source_url;

	/// <summary>
	/// 更新ファイルリストのリクエスト情報
	/// </summary>
	private ListRequest m_list_req;

	/// <summary>
	/// 更新ファイルのリクエスト情報
	/// </summary>
	private DataRequest m_data_req;

	/// <summary>
	/// 更新ファイル数
	/// </summary>
	private int m_num_update_files = 0;

	/// <summary>
	/// 更新完了済みファイル数
	/// </summary>
	private int m_num_recved_files;

	/// <summary>
	/// 更新ファイルサイズ
	/// </summary>
	private long m_total_size = 0;

	/// <summary>
	/// 更新完了済みファイルサイズ
	/// </summary>
	private long m_recved_size = 0;
	
	/// <summary>
	/// リトライ回数
	/// </summary>
	private int m_retry_count;

    /// <summary>
    /// エラー番号
    /// </summary>
    private int m_error_code = 0;

    /// <summary>
    /// ステートの取得
    /// </summary>
	public State CurState
	{
		get { return m_state; }
	}

    /// <summary>
    /// 更新ファイル数の取得
    /// </summary>
	public int NumUpdateFiles
	{
		get { return m_num_update_files; }
	}

    /// <summary>
    /// 更新完了済みファイル数の取得
    /// </summary>
	public int NumUpdateRecived
	{
		get { return m_num_recved_files; }
	}

    /// <summary>
    /// 総ファイルサイズの取得
    /// </summary>
	public long TotalSize
	{
		get { return m_total_size; }
	}

    /// <summary>
    /// 更新完了済みファイルサイズ
    /// </summary>
	public long RecivedSize
	{
		get { return m_recved_size; }
	}
    
	/// <summary>
	/// エラーダイアログを開く
	/// </summary>
	public static void openErrorDialog(int type, int error_code)
	{
        // The dialog text is built from the DOWNLOAD main ID with sub ID 1 and the caller's type
        // and error code. The handlers in this class pass type 0 for the list phase and type 1
        // with m_error_code for the data phase.
        string str = StaticStrTable.format(StaticStrTable.MAIN_ID.DOWNLOAD, 1, type, error_code);
        TSingleton<DialogMgr>.I.openErrorDialogDefault(str, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
	}

	/// <summary>
	/// ログ出力
	/// </summary>
	private static void outputLog(string fmt, params object[] args)
	{ Utility.DebugLog.output(Utility.DebugLog.Channel.PATCH_SYSTEM, fmt, args); }

	/// <summary>
	/// 警告ログ出力
	/// </summary>
	private static void outputWarningLog(string fmt, params object[] args)
	{ Utility.DebugLog.outputWarning(Utility.DebugLog.Channel.PATCH_SYSTEM, fmt, args); }
	
	/// <summary>
	/// エラーログ出力
	/// </summary>
	private static void outputErrorLog(string fmt, params object[] args)
	{ Utility.DebugLog.outputError(Utility.DebugLog.Channel.PATCH_SYSTEM, fmt, args); }

	/// <summary>
	/// 初期化
	/// </summary>
	public bool initialize(FileCatalog catalog, string source_url)
	{
		// Going through finalize first drops any request state and counters left from an earlier
		// catalog before the new one is stored.
		finalize();

		m_catalog = catalog;
		m_source_url = source_url;
		
		// Always succeeds, since nothing here can fail.
		return true;
	}
	
	/// <summary>
	/// 終了化
	/// </summary>
	public void finalize()
	{
		reset();

		m_catalog = null;
		m_source_url = null;
	}

	/// <summary>
	/// ソースURLの設定
	/// </summary>
	public void setSourceURL(string source_url)
	{
		m_source_url = source_url;
	}

	/// <summary>
	/// 状態のリセット
	/// </summary>
	public void reset()
	{
		// Keeps m_error_code, so the last data-phase error code stays readable until the next
		// requestPatchData clears it.
		m_state = State.NONE;
		
		m_list_req = null;
		m_data_req = null;
		
		m_num_update_files = 0;
		m_total_size = 0;
		
		m_num_recved_files = 0;
		m_recved_size = 0;
		
		m_retry_count = 0;
	}

	/// <summary>
	/// 更新が必要なバンドル一覧の取得
	/// </summary>
	public Dictionary<string, BundleInfo> getUpdateBundles()
	{
		return getUpdateBundles_();
	}

	/// <summary>
	/// 指定カテゴリの更新が必要なバンドル一覧の取得
	/// </summary>
	public Dictionary<string, BundleInfo> getUpdateBundles(int category)
	{
        // With a filter supplied, getUpdateBundles_ no longer requires settings.type to be 0. Any
        // bundle of the category whose CRCs differ is returned.
        return getUpdateBundles_((BundleInfo bi) =>
        {
            return bi.settings.category == category;
        });
	}
	
	/// <summary>
	/// 更新中かどうかの判定
	/// </summary>
	public bool isUpdating()
	{
        // Only the two in-flight states count. READY_UPDATE and the finished states allow a new
        // request.
        return (m_state == State.REQUEST_PATCHLIST || m_state == State.REQUEST_PATCHDATA);
    }

    /// <summary>
    /// 終了判定
    /// </summary>
    /// <returns></returns>
    public bool isFinished()
    {
        return (m_state == State.UPDATE_COMPLETED || m_state == State.UPDATE_FAILED);
    }
    
    /// <summary>
    /// 更新終了判定
    /// </summary>
    /// <returns></returns>
    public bool isUpdateCompleted()
    {
        return (m_state == State.UPDATE_COMPLETED);
    }

    /// <summary>
    /// 更新失敗判定
    /// </summary>
    /// <returns></returns>
    public bool isUpdateFailed()
    {
        return (m_state == State.UPDATE_FAILED);
    }

	/// <summary>
	/// パッチ情報をリクエスト
	/// </summary>
	/// <returns>リクエストを開始したか</returns>
	public bool requestPatchList(Action<bool> callback)
	{
		// Refuses to start while a list or data request is running, so that the shared counters
		// and request records are not overwritten mid-transfer.
		if (m_catalog == null || isUpdating())
		{
			return false;
		}

		// ステート変更
		{
			// Clears the progress counters left by an earlier data phase, so the progress
			// properties read zero during the list fetch.
			m_state = State.REQUEST_PATCHLIST;

			m_list_req	= null;
			m_data_req  = null;

			m_num_update_files	= 0;
			m_num_recved_files	= 0;
			m_total_size		= 0;
			m_recved_size		= 0;

			m_retry_count	= 0;
		}

		{
			m_list_req = new ListRequest();
            m_list_req.catalog_fname = CATALOG_FNAME;
            // A null callback is replaced by a no-op, so the handlers can invoke it without
            // checking.
            m_list_req.callback = callback ?? ((bool is_success) => { });
        }

		DownloadMgr.LoadOnMemoryRequest req = new DownloadMgr.LoadOnMemoryRequest();
		req.source_url		= m_source_url;
		req.request_path	= CATALOG_FNAME;
		req.load_end_callback = onRecv_PatchList;
		req.error_callback	= onRecvError_PatchList;
		// Errors are reported to this class instead, and it opens its own dialog only after the
		// retries run out.
		req.show_err_dialog = false;
		
		TSingleton<DownloadMgr>.I.addLoadRequest(req);

		// The request only goes out when the queue is started.
		TSingleton<DownloadMgr>.I.startRequests();

		return true;
	}

	/// <summary>
	/// パッチのダウンロードをリクエスト（すべて）
	/// </summary>
	/// <returns>リクエストを開始したか</returns>
	public bool requestPatchData(Action<bool> done_callback)
	{
		// uninitialized
		if (m_state == State.NONE || isUpdating())
		{
			// NONE means no catalog has been fetched yet. After a failed phase reset() also
			// returns the state to NONE, so the list must be requested again before data.
			return false;
		}

		// Uses the unfiltered selection, which takes only bundles whose settings.type is 0.
		return this.requestPatchData(getUpdateBundles(), done_callback);
	}

	/// <summary>
	/// パッチのダウンロードをリクエスト（カテゴリ指定）
	/// </summary>
	/// <returns>リクエストを開始したか</returns>
	public bool requestPatchData(int category, Action<bool> callback)
	{
		// uninitialized
		if (m_state == State.NONE || isUpdating())
		{
			return false;
		}

		return this.requestPatchData(getUpdateBundles(category), callback);
	}

	/// <summary>
	/// パッチのダウンロード
	/// </summary>
	/// <returns>リクエストを開始したか</returns>
	private bool requestPatchData(Dictionary<string, BundleInfo> bundles, Action<bool> done_callback)
	{
        // Setting REQUEST_PATCHDATA first makes isUpdating() true during the whole method,
        // including the zero-bundle shortcut below.
        m_state = State.REQUEST_PATCHDATA;

        m_num_update_files = 0;
        m_num_recved_files = 0;
        m_total_size = 0;
        m_recved_size = 0;
        m_retry_count = 0;
		// Reset per run so a code left from a previous failure does not leak into this run's error
		// dialog.
		m_error_code = 0;

		// update bundle handling
		if (bundles.Count == 0)
		{
			// Nothing differs, so the phase completes at once and the callback runs synchronously
			// before the method returns true.
			m_state = State.UPDATE_COMPLETED;

            if (done_callback != null)
            {
                done_callback(true);
            }

            return true;
		}
		
		// request list set
		{
			m_data_req = new DataRequest();
			m_data_req.callback = done_callback ?? ((bool is_success) => { });
		}
		
		// Each download is only queued inside this loop. startRequests after the loop begins the
		// transfers.
		var itr = bundles.GetEnumerator();
		while (itr.MoveNext())
		{
			var kvp = itr.Current;
			
			// Create Directory
			string file_dir = System.IO.Path.GetDirectoryName(FileLoader.INSTALL_DIR + kvp.Key);
			// The target folder is created ahead of the download so the installer can write
			// straight into nested bundle paths.
			if (!string.IsNullOrEmpty(file_dir) && !System.IO.Directory.Exists(file_dir))
			{
				System.IO.Directory.CreateDirectory(file_dir);
			}

			DownloadMgr.DownloadRequest req = new DownloadMgr.DownloadRequest();
			req.source_url			= m_source_url;
			// The install root plus install_path gives the file that onRecv_PatchData later
			// hashes.
			req.install_target_path = FileLoader.INSTALL_DIR;
			req.request_path		= kvp.Key;
			req.install_path		= kvp.Key;
			req.install_end_callback= onRecv_PatchData;
			req.error_callback		= onRecvError_PatchData;
			req.show_err_dialog		= false;
			
			TSingleton<DownloadMgr>.I.addDownloadRequest(req);
			
			// Sizes come from the catalog, not from the transfers, so TotalSize is known before
			// any byte arrives. For example, bundles of 100 and 250 bytes give 350.
			m_total_size	+= kvp.Value.size;
		}
		
		// Set before the transfers start. onRecv_PatchData compares the received count against
		// this to detect the last file.
		m_num_update_files = bundles.Count;
		
		// request start
		TSingleton<DownloadMgr>.I.startRequests();
		
		return true;
	}

    /// <summary>
    /// 更新対象を収集する
    /// </summary>
    /// <param name="select_callback"></param>
    /// <returns></returns>
    private Dictionary<string, BundleInfo> getUpdateBundles_(SelectBundle select_callback = null)
    {
        // Only the Primary target is scanned, and it is the one the list phase parses the
        // downloaded catalog into.
        Dictionary<string, BundleInfo> bundle_info = m_catalog.GetBundleMap(FileCatalog.Target.Primary);
        Dictionary<string, BundleInfo> result_infos = new Dictionary<string, BundleInfo>();

        // select update list
        foreach (var kvp in bundle_info)
        {
            string key = kvp.Key;
            BundleInfo info = kvp.Value;
            BundleSettings settings = info.settings;

            // コンテナ側では、IPhoneExport 指定のものだけを対象にして
            // チュートリアル側では、それ以外を対象とする
            if ((select_callback == null) && (settings.type != 0))
			{
                // Without a category filter, only bundles whose settings.type is 0 are taken.
                continue;
            }

            // 更新の必要がないものは対象にしない
            if (info.patch_crc == info.local_crc)
            {
                // Equal CRCs mean the installed copy already matches the patch. After a successful
                // download local_crc is set to the patch CRC, so that bundle drops out of the next
                // selection.
                continue;
            }

            // カテゴリ選択
            {
                // With a filter, a bundle is kept only when the filter returns true. For example,
                // category 1 skips a bundle whose settings.category is 0.
                if ((select_callback != null) && (select_callback(info) == false))
                {
                    continue;
                }
            }

            // Keys are the catalog's bundle paths, which are used directly as download request and
            // install paths.
            result_infos.Add(key, info);
        }

        // Empty when nothing needs updating, which requestPatchData treats as an immediate
        // success.
        return result_infos;
    }

	/// <summary>
	/// パッチリスト受信完了
	/// </summary>
	private void onRecv_PatchList(DownloadMgr.LoadOnMemoryRequest req)
	{
		outputLog("PatchSystem.onRecv_PatchList() : fname = {0}{1}", req.source_url, req.request_path);
		
		// Guards against a late callback after the request record was dropped by an error or a new
		// request.
		if (m_list_req == null)
		{
			outputWarningLog("PatchSystem.onRecvPatchList() : No request.");
			return;
		}
		
		// The stray request record is also dropped, so no later callback for it can proceed.
		if (m_state != State.REQUEST_PATCHLIST)
		{
			outputWarningLog("PatchSystem.onRecvPatchList() : Invalid state - {0}.", m_state.ToString());
			m_list_req = null;
			return;
		}
		
		// A transfer error here only logs and returns, leaving the state at REQUEST_PATCHLIST.
		if (!string.IsNullOrEmpty(req.error_message))
		{
			outputWarningLog("PatchSystem.onRecvPatchList() : {0}{1} download failed > {2}", req.source_url, req.request_path, req.error_message);
			return;
		}

		// カタログのパース
		{
			// Previous entries are cleared so the parsed catalog alone defines the Primary bundle
			// map.
			m_catalog.Clean();

			// The bytes are parsed into the Primary target, which getUpdateBundles_ reads. The
			// true flag is passed through to ParseCatalogFile.
			if (!m_catalog.ParseCatalogFile(req.GetByteData(), true, FileCatalog.Target.Primary))
			{
                outputErrorLog("PatchSystem.onRecvPatchList() : {0} parse failed.", m_list_req.catalog_fname);

				// A parse failure is routed through the error handler, so it uses up one retry and
				// the catalog is loaded again until MAX_RETRY_COUNT is reached.
				onRecvError_PatchList(req, DownloadMgr.ErrorType.Other);
				return;
			}

			// A missing version file is only a warning, and the phase still succeeds.
			if (!m_catalog.LoadVersionFile(FileLoader.VERSION_FNAME))
			{
				outputWarningLog("PatchSystem.onRecvPatchList() : {0} load failed.", FileLoader.VERSION_FNAME);
			}
			
			ServiceLocator<FileLoader>.I.removeGabageFiles();
		}
		
		// The callback is taken before m_list_req is cleared, so the caller sees READY_UPDATE and
		// may start requestPatchData from inside the callback.
		var callback = m_list_req.callback;
		
		m_state		= State.READY_UPDATE;
		m_list_req	= null;
		
		callback(true);
	}
	
	/// <summary>
	/// パッチリストの受信エラー
	/// </summary>
	private bool onRecvError_PatchList(DownloadMgr.IRequest req, DownloadMgr.ErrorType type)
	{
		// Errors that arrive outside the list phase are ignored and reported back as not handled.
		if (m_state != State.REQUEST_PATCHLIST)
		{
			outputWarningLog("PatchSystem.onRecvError_PatchList() : Invalid state - {0}.", m_state.ToString());
			return false;
		}
		
		if (m_list_req == null)
		{
			return false;
		}

		// Any error type is retried in this phase, unlike the data phase, which retries only DNS
		// and Other errors.
		outputWarningLog("PatchSystem.onRecvError_PatchList() : {0} ( Type: {1}, Reason: {2} )", req.request_path, type.ToString(), req.error_message);

		// retry
		if (m_retry_count < MAX_RETRY_COUNT)
		{
			// One counter covers the whole phase. With 64 as the limit, the 65th error gives up.
			m_retry_count++;
			
			// The same request object is resubmitted, and its result comes back through
			// onRecv_PatchList again.
			TSingleton<DownloadMgr>.I.retryLoadRequest(req as DownloadMgr.LoadOnMemoryRequest);
			return false;
		}
		
		// Taken before clearing, because reset() below wipes the request record.
		var callback = m_list_req.callback;
		
		m_state		= State.UPDATE_FAILED;
		m_list_req	= null;
		
		callback(false);

		// Opened after the callback, so the caller learns of the failure before the dialog
		// appears.
		openErrorDialog(0, 0);
		
		// After this the state is NONE, so isFinished() and isUpdateFailed() report false once the
		// callback has returned.
		reset();

		return true;
	}

	/// <summary>
	/// パッチデータのダウンロード完了
	/// </summary>
	private void onRecv_PatchData(DownloadMgr.DownloadRequest req)
	{
		outputLog("PatchSystem.onRecv_PatchData() : fname = {0}{1}", req.source_url, req.request_path);

		// The state is not changed here, since a newer request may already own it.
		if (m_data_req == null)
		{
			// 他の要求エラーで m_data_req を m_data_req を null にした後に
			// すでに要求したリクエストが終了したため receive 関数が呼ばれたパターンが発生するため、
			// 本状況で onRecv_PatchData 内の処理を行わないように修正
			outputWarningLog("PatchSystem.onRecv_PatchData() : Already canceled. ( {0} )", req.request_path);
			return;
		}

		// Clearing m_data_req makes every later completion and error for this run return early.
		if (m_state != State.REQUEST_PATCHDATA)
		{
			outputWarningLog("PatchSystem.onRecvPatchData() : Invalid state - {0} ( {1} ).", m_state.ToString(), req.request_path);
			m_data_req = null;
			return;
		}

		string request_path = req.request_path;
		// The request path equals the catalog key, so this looks up the BundleInfo chosen in
		// requestPatchData.
		BundleInfo info = m_catalog.GetBundleInfo(request_path);
		if (info == null)
		{
			outputErrorLog("PatchSystem.OnRecvPatchData() : Unknown request - {0}.", request_path);
			// Error code 1 goes through the retry logic as an Other error, and the final dialog
			// shows it.
			m_error_code = 1;

			onRecvError_PatchData(req, DownloadMgr.ErrorType.Other);
			return;
		}

		// ファイルダウンロードエラー
		if (!string.IsNullOrEmpty(req.error_message))
		{
			// Free space is read so a failed install can be logged as an error when the file would
			// not fit.
			long avail_size = StorageUtil.GetAvailableSize();
			string src_path = string.Format("{0}{1}", req.source_url, req.request_path);
			string dst_path = string.Format("{0}{1}", req.install_target_path, req.install_path);
			
			// The non-positive check means space is known. For example, 50 bytes free for a
			// 200-byte bundle logs an error, while 0 falls back to a warning.
			if (avail_size > 0 && avail_size < info.size)
			{
				outputErrorLog("PatchSystem.onRecvPatchData() : {0} > {1} install failed. ( Reason: {2}, AvailableSize: {3} )", src_path, dst_path, req.error_message, avail_size);
			}
			else
			{
				outputWarningLog("PatchSystem.onRecvPatchData() : {0} > {1} install failed. ( Reason: {2} )", src_path, dst_path, req.error_message);
			}

			// The code is kept for the dialog that a later error handler may open, but this path
			// returns without counting the file.
			m_error_code = 2;
			return;
		}
		
		// Filled by CRC32.Compute through ref and later saved as the bundle's local CRC.
		uint crc = 0;

		// CRC Check
		{
			string install_path = req.install_target_path + req.install_path;
			
			// The CRC is taken over the installed file on disk, not the downloaded bytes.
			if (!Utility.CRC32.Compute(install_path, ref crc))
			{
				outputErrorLog("PatchSystem.onRecvPatchData() : CRC32.Compute( {0} ) failed.", install_path);
				
				m_error_code = 3;
				// CRC failures throw an IOException out of this callback instead of taking the
				// retry path. Error code 3 means the hash could not be computed.
				throw new System.IO.IOException(string.Format("PatchSystem.onRecvPatchData() : CRC32.Compute( {0} ) failed.", install_path));
			}

			// A mismatch with the catalog's patch CRC gives error code 4.
			if (info.patch_crc != crc)
			{
				outputErrorLog("PatchSystem.onRecvPatchData() : CRC check error - {0} ( {1}:{2} )", install_path, info.patch_crc, crc);

				m_error_code = 4;
				throw new System.IO.IOException(string.Format("PatchSystem.onRecvPatchData() : CRC check error {0} ( {1}:{2} )", install_path, info.patch_crc, crc));
			}
		}

		// Recv Update
		m_num_recved_files++;
		// The catalog size is added, matching how TotalSize was summed, so both reach the same
		// value at the end.
		m_recved_size += info.size;
		
		int flag;

		{
			// The last file is found by count alone. With 3 bundles, the third success gives 3 ==
			// 3.
			bool is_last_file = (m_num_update_files == m_num_recved_files);

			// 最後に更新が入るバンドルを保持しておく
            flag = (is_last_file) ? 0 : 32;
		}

		// update version
		info.local_ver = info.patch_ver;
		// Storing the new CRC makes getUpdateBundles_ skip this bundle from now on.
		info.local_crc = crc;
		// Saved after every file, so completed bundles stay recorded if the run stops part-way.
		// The last file passes flag 0 and the others pass 32.
		m_catalog.SaveVersionFile(FileLoader.VERSION_FNAME, flag);

		// Progress log, such as files 2 / 3 and size 350 / 600.
		outputLog("files : {0} / {1}, size  : {2} / {3}", m_num_recved_files, m_num_update_files, m_recved_size, m_total_size);
		
		// すべて完了したか
		if (m_num_update_files == m_num_recved_files)
		{
			// Completion is declared only when every queued file has been received. Errors that
			// give up clear m_data_req first, so this cannot fire after a failure.
			var callback = m_data_req.callback;

			m_state		= State.UPDATE_COMPLETED;
			m_data_req	= null;
			
			callback(true);
		}
	}

	/// <summary>
	/// パッチデータのダウンロードエラー
	/// </summary>
	private bool onRecvError_PatchData(DownloadMgr.IRequest req, DownloadMgr.ErrorType type)
	{
		// Errors outside the data phase are ignored and reported back as not handled.
		if (m_state != State.REQUEST_PATCHDATA)
		{
			outputWarningLog("PatchSystem.onRecvError_PatchData() : Invalid state - {0} ( {1} ).", m_state.ToString(), req.request_path);
			return false;
		}

		if (m_data_req == null)
		{
			return false;
		}

		outputWarningLog("PatchSystem.onRecvError_PatchData() : {0} ( Type: {1}, Reason: {2} )", req.request_path, type.ToString(), req.error_message);

		// Only DNS and Other errors are retried. Other error types fail the phase at once.
		if (type == DownloadMgr.ErrorType.DNS || type == DownloadMgr.ErrorType.Other)
		{
			// The counter is shared by all files in the run, so 64 retries in total are allowed,
			// not 64 per file.
			if (m_retry_count < MAX_RETRY_COUNT)
			{
	            m_retry_count++;
				
				outputWarningLog("PatchSystem.onRecvError_PatchData() : retry_count = {0}", m_retry_count);

				// The same request is resubmitted and reports back through onRecv_PatchData or
				// this handler again.
				TSingleton<DownloadMgr>.I.retryDownloadRequest(req as DownloadMgr.DownloadRequest);
				return false;
			}
		}

		// Taken before the state is reset, since reset() drops m_data_req.
		var callback = m_data_req.callback;

		m_state = State.UPDATE_FAILED;
        m_data_req = null;
		
		callback(false);
		
		// The dialog shows the code recorded by onRecv_PatchData, or 0 for a pure transfer error.
		openErrorDialog(1, m_error_code);
		
		// Returns the state to NONE, so a new requestPatchList is needed before more data can be
		// requested.
		reset();

		if (type != DownloadMgr.ErrorType.Cancel)
		{
			// 残りのダウンロードをキャンセル
			TSingleton<DownloadMgr>.I.release();
		}

		// Unless the error was a Cancel, the remaining queued downloads are released so they stop
		// after this failure.
		return true;
	}

	/// <summary>
	/// Filter passed to getUpdateBundles_, where true keeps a bundle.
	/// </summary>
	private delegate bool SelectBundle(BundleInfo bundle_info);
	
	/// <summary>
	/// Holds the state of the list phase, and a null value marks callbacks as stale.
	/// </summary>
	private class ListRequest
	{
		public string		catalog_fname;
		public Action<bool>	callback;
	}
	
	/// <summary>
	/// Holds the callback of the data phase. Clearing it marks later completions for that run as
	/// stale.
	/// </summary>
	private class DataRequest
	{
		public Action<bool> callback;
	}
}

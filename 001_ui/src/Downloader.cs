/*
 * Queues download requests, keeps them sorted by priority and hands them to the DownloadMgr
 * singleton, starting a new one only while none is current. With no virtual storage a request is
 * installed to disk; with one it is only loaded into memory. addRequest merges a request equal to
 * the running or a queued one by adding its callbacks, otherwise inserts it; Update then moves the
 * list head into m_cur_req and starts a coroutine. The manager's callbacks clear m_cur_req, run
 * the overridable hooks and return the request to the pool when a hook returns true, while
 * cancelling nulls m_cur_req so late callbacks do nothing.
 */
using System.Linq;

/**
 *	@brief	レスポンスデータ取得機能
 */
public class Downloader : UnityEngine.MonoBehaviour
{
	// 通信リクエスト情報
	public class Request : Utility.IPooledObject
	{
		public string name;		// ダウンロードファイル名
		public string source_url;	// ダウンロード元 URL
		public string install_dir;	// インストール先 PATH
		public int priority;		// 優先度（小さいものから処理を行う）
		public int retryCount;		// 再試行した回数

		// ダウンロード完了コールバック
		public Utility.CallbackList<string, bool>	callbacks = new Utility.CallbackList<string, bool>();



		// ダウンロードリクエストを初期化
		public void clean()
		{
			name = null;
			source_url = null;
			install_dir = null;
			priority = 0;
			retryCount = 0;
			callbacks.removeAll();
		}

		/// <summary>
		/// Identity is name, source_url and install_dir only; priority, retryCount and callbacks
		/// are ignored, so addRequest merges a repeat request into an existing one even when its
		/// priority differs.
		/// </summary>
		public override bool Equals(object obj)
		{
			Request target = obj as Request;
			if (target == null)
			{
				return false;
			}

			if (name != target.name)
			{
				return false;
			}

			if (source_url != target.source_url)
			{
				return false;
			}

			if (install_dir != target.install_dir)
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return (name.GetHashCode() ^ source_url.GetHashCode() ^ install_dir.GetHashCode());
		}
	}


	// プロパティ
	public bool isBusy { get { return (0 < m_req_list.Count || m_cur_req != null); } }


	// 処理中のリクエスト
	protected Request m_cur_req = null;

	// 未処理リクエスト
	protected System.Collections.Generic.List<Request> m_req_list = new System.Collections.Generic.List<Request>();

	/// <summary>
	/// Chooses the mode in Update: null installs to disk, non-null loads into memory only.
	/// </summary>
	protected VirtualStorage m_vstorage = null;

	/// <summary>
	/// Requests come from Pop in addRequest and go back through Push when a completion hook returns
	/// true.
	/// </summary>
	protected Utility.ObjectPool<Request> m_req_pool = new Utility.ObjectPool<Request>();


	public static void	outputLog(string format, params object[] args)	{ Utility.DebugLog.output(Utility.DebugLog.Channel.DOWNLOADER, format, args); }
	public static void	outputWarningLog(string format, params object[] args)	{ Utility.DebugLog.outputWarning(Utility.DebugLog.Channel.DOWNLOADER, format, args); }
	public static void	outputErrorLog(string format, params object[] args)	{ Utility.DebugLog.outputError(Utility.DebugLog.Channel.DOWNLOADER, format, args); }


#region MonoBehaviour

	// Update is called once per frame
	void Update()
	{
		// リクエストがなければ更新しない
		if (m_req_list.Count == 0 || m_cur_req != null)
		{
			return;
		}

		// The head always holds the smallest priority, and it is taken only after the callbacks
		// below, a cancel or finalize have cleared m_cur_req.
		m_cur_req = m_req_list[0];
		m_req_list.RemoveAt(0);

		// 仮想ストレージを使用しない場合はインストール処理を行う
		if (m_vstorage == null)
		{
			StartCoroutine(execRequest_Install(this.m_cur_req));
		}

		// 仮想ストレージを使用する場合はダウンロードのみ処理を行う
		else
		{
			StartCoroutine(execRequest_Download(this.m_cur_req));
		}
	}

#endregion

#region Public methods

	public virtual bool initialize(VirtualStorage vstorage = null)
	{
		// Cancels everything and empties the pool first, so calling initialize again, even with
		// another storage, starts from an empty queue.
		finalize();

		this.m_vstorage = vstorage;

		return true;
	}

	public virtual void finalize()
	{
		CancelAllRequests();

		this.m_req_pool.Clean();

		this.m_vstorage = null;
	}

	public void addRequest(string name, string source_url, string install_dir, int priority, System.Action<string, bool> callback_proc, object userData = null)
	{
		// The popped request is filled and passed to the other overload, which may merge only its
		// callbacks into an existing request.
		Request	req = this.m_req_pool.Pop();
		req.name		= name;
		req.source_url	= source_url;
		req.install_dir	= install_dir;
		req.priority	= priority;
		req.retryCount	= 0;

		req.callbacks.add(callback_proc, userData);

		addRequest(req);
	}

	public void addRequest(Request req)
	{
		outputLog("Downloader.addRequest( {0} ) : source_url = {1}, install_dir = {2}", req.name, req.source_url, req.install_dir);

		// 処理中のリクエストと同一ならコールバックのみ差し替えて何もしない
		if (this.m_cur_req != null && this.m_cur_req.Equals(req))
		{
			FileLoader.outputLog("Downloader.addRequest( {0} ) : Now processing.", req.name);

			// The new callbacks are appended, so when the running download ends both the original
			// and the new callers are notified.
			this.m_cur_req.callbacks.add(req.callbacks);

			return;
		}

		// 同じリクエストがあればコールバックのみを上書きして何もしない
		Request	cur_req = null;
		cur_req = this.m_req_list.Find((Request request) => request.Equals(req));
		if (cur_req != null)
		{
			outputLog("Downloader.addRequest( {0} ) : Already requested.", req.name);

			cur_req.callbacks.add(req.callbacks);

			return;
		}

		// リクエスト追加
		outputLog("Download.addRequest( {0} ) : New request.", req.name);

		int	insert_index = -1;
		// Finds the first queued request with a strictly larger priority, so equal priorities keep
		// arrival order; for queued priorities 1, 2, 2, 5 a new 2 gets index 3 and goes before the
		// 5, while a new 7 finds nothing (-1) and is appended.
		insert_index = this.m_req_list.FindIndex((Request request) => req.priority < request.priority);

		if (insert_index == -1)
		{
			this.m_req_list.Add(req);
		}
		else
		{
			this.m_req_list.Insert(insert_index, req);
		}
	}

	public void CancelAllRequests()
	{
		Request	req = null;

		// 実行中リクエストのキャンセルコールバックを呼び出す
		if (this.m_cur_req != null)
		{
			outputLog("[{0}] : {1} > {2} download canceled.", this.m_cur_req.name, this.m_cur_req.source_url, this.m_cur_req.install_dir);

			// onCancel reports false to the callbacks, which are then removed; setting m_cur_req
			// to null at the end makes the manager's later callback for this request return
			// without reporting again.
			onCancel(this.m_cur_req);
			this.m_cur_req.callbacks.removeAll();
		}

		// 実行予定リクエストのキャンセルコールバックを呼び出す
		while (0 < this.m_req_list.Count)
		{
			req = this.m_req_list[0];
			this.m_req_list.RemoveAt(0);

			outputLog("[{0}] : {1} > {2} download canceled.", req.name, req.source_url, req.install_dir);

			onCancel(req);
			req.callbacks.removeAll();
		}

		this.m_req_list.Clear();
		this.m_cur_req = null;
	}

	public void CancelCardRequests()
	{
		// Matches names containing card_, eight digits, then _img or _icon, any one character and
		// dat; IsMatch searches the whole name, so the match need not start it.
		var	pattern = @"card_\d{8}_(img|icon).dat";
		if (this.m_cur_req != null && System.Text.RegularExpressions.Regex.IsMatch(this.m_cur_req.name, pattern))
		{
			outputLog("[{0}] : {1} > {2} download canceled.", this.m_cur_req.name, this.m_cur_req.source_url, this.m_cur_req.install_dir);

			onCancel(this.m_cur_req);
			this.m_cur_req.callbacks.removeAll();

			// Clearing m_cur_req makes this request's later manager callbacks do nothing and lets
			// Update start the next queued request.
			this.m_cur_req = null;
		}


		// ToList takes a snapshot first, because removing from m_req_list while the Where query
		// enumerates it would throw.
		var	req_list = this.m_req_list.Where(request => System.Text.RegularExpressions.Regex.IsMatch(request.name, pattern)).ToList();
		foreach (var req1 in req_list)
		{
			this.m_req_list.Remove(req1);

			outputLog("[{0}] : {1} > {2} download canceled.", req1.name, req1.source_url, req1.install_dir);

			onCancel(req1);
			req1.callbacks.removeAll();
		}
	}

#endregion

#region OVverride methods

	/// <summary>
	/// Each base hook reports to the request's callbacks and returns true; from onSuccess,
	/// onFailure and onError that true makes the completion code push the request back into the
	/// pool, so an override returning false keeps it out.
	/// </summary>
	protected virtual bool	onSuccess(Request req, DownloadMgr.IRequest dlreq)
	{
		if (req != null)
		{
			req.callbacks.invoke(req.name, true);
		}

		return true;
	}

	protected virtual bool	onFailure(Request req, DownloadMgr.IRequest dlreq)
	{
		if (req != null)
		{
			req.callbacks.invoke(req.name, false);
		}

		return true;
	}

	protected virtual bool	onCancel(Request req)
	{
		if (req != null)
		{
			req.callbacks.invoke(req.name, false);
		}

		return true;
	}

	protected virtual bool	onError(Request req, DownloadMgr.IRequest dlreq)
	{
		if (req != null)
		{
			req.callbacks.invoke(req.name, false);
		}

		return true;
	}

#endregion

#region Private Methods

	/// <summary>
	/// The coroutine only sets up and queues a DownloadMgr request and yields once; the outcome
	/// arrives later through the two callbacks, which handle m_cur_req and pooling.
	/// </summary>
	System.Collections.IEnumerator	execRequest_Install(Request request)
	{
		outputLog("Downloader.execRequest( {0} ) : source_url = {1}, install_dir = {2}", request.name, request.source_url, request.install_dir);

		// インストール先のディレクトリを作成しておく
		var	directory = System.IO.Path.GetDirectoryName(request.install_dir + request.name);
		// The directory comes from install_dir plus name, so a name with subfolders gets them
		// created before the manager writes the file.
		if (!System.IO.Directory.Exists(directory))
		{
			System.IO.Directory.CreateDirectory(directory);
		}

		// ダウンロードリクエスト
		var	dl_req = new DownloadMgr.DownloadRequest();
		dl_req.source_url = request.source_url;
		dl_req.install_target_path = request.install_dir;
		dl_req.request_path = request.name;
		dl_req.install_path = request.name;

		// ロード終了コールバック
		dl_req.install_end_callback = (DownloadMgr.DownloadRequest result) =>
		{
			//   ( 自分のリクエストが効いてなければ何もしない )
			if ( this.m_cur_req != request )
			{
				// A cancelled request no longer matches m_cur_req, so nothing is reported twice
				// and the request now running is left untouched.
				return;
			}


			// ロード開始済みフラグを下げる
			this.m_cur_req = null;


			bool	bRelese = false;

			// ロード成功ならリクエストの成功コールバックを呼び出す
			if ( string.IsNullOrEmpty(result.error_message) )
			{
				if (request != null)
				{
					outputLog("[{0}] : {1} > {2} install success.", request.name, request.source_url, request.install_dir);
				}

				bRelese = onSuccess(request, dl_req);
			}

			// ロード失敗ならリクエストの失敗コールバックを呼び出す
			else
			{
				if (request != null)
				{
					outputErrorLog("[{0}] : {1} > {2} install failed. ( Reason: {3}, AvailableSize: {4} )", request.name, request.source_url, request.install_dir, result.error_message, StorageUtil.GetAvailableSize());
				}

				bRelese = onFailure(request, dl_req);
			}

			// リクエスト解放
			if (bRelese)
			{
				this.m_req_pool.Push(ref request);
			}
		};

		// エラーコールバック
		dl_req.error_callback = (DownloadMgr.IRequest ireq, DownloadMgr.ErrorType error_type) =>
		{
			//   ( 自分のリクエストが効いてなければ何もしない )
			if ( this.m_cur_req != request )
			{
				return false;
			}


			// ロード開始済みフラグを下げる
			this.m_cur_req = null;


			bool	bRelese = false;

			// 失敗ならリクエストの失敗コールバックを呼び出す
			if (request != null)
			{
				outputWarningLog("[{0}] : {1} > {2} install error. ( Reason: {3}, AvailableSize: {4} )", request.name, request.source_url, request.install_dir, ireq.error_message, StorageUtil.GetAvailableSize());
			}

			bRelese = onError(request, dl_req);

			// リクエスト解放
			if (bRelese)
			{
				this.m_req_pool.Push(ref request);
			}


			// 再試行しない
			return false;
		};

		// リクエストキューに追加しロードを開始する
		TSingleton<DownloadMgr>.instance.busyLock = false;
		// The callbacks are attached before the request is queued and started, so they are in
		// place whenever the manager reports.
		TSingleton<DownloadMgr>.instance.addDownloadRequest(dl_req);
		TSingleton<DownloadMgr>.instance.startRequests();

		yield return null;
	}

	/// <summary>
	/// Same flow as the install path, but the manager gets a LoadOnMemoryRequest with no install
	/// target; used when a virtual storage is set.
	/// </summary>
	private System.Collections.IEnumerator	execRequest_Download(Request request)
	{
		FileLoader.outputLog("Downloader.execRequest_Download( {0} ) : source_url = {1}", request.name, request.source_url);

		// ダウンロードリクエスト
		var	dl_req = new DownloadMgr.LoadOnMemoryRequest();
		dl_req.source_url = request.source_url;
		dl_req.request_path = request.name;

		// ロード終了コールバック
		dl_req.load_end_callback = (DownloadMgr.LoadOnMemoryRequest result) =>
		{
			//   ( 自分のリクエストが効いてなければ何もしない )
			if ( this.m_cur_req != request )
			{
				return;
			}


			// ロード開始済みフラグを下げる
			this.m_cur_req = null;


			bool	bRelese = false;

			// ロード失敗ならリクエストの失敗コールバックを呼び出す
			if ( !string.IsNullOrEmpty(result.error_message) )
			{
				if (request != null)
				{
					FileLoader.outputErrorLog("[{0}] : {1} download failed. ( Reason: {2} )", request.name, request.source_url, result.error_message);
				}

				bRelese = onFailure(request, dl_req);
			}

			// ロード成功ならリクエストの成功コールバックを呼び出す
			else
			{
				if (request != null)
				{
					FileLoader.outputLog("[{0}] : {1} download success.", request.name, request.source_url);
				}

				bRelese = onSuccess(request, dl_req);
			}

			// リクエスト解放
			if (bRelese)
			{
				this.m_req_pool.Push(ref request);
			}
		};

		// エラーコールバック
		dl_req.error_callback = (DownloadMgr.IRequest ireq, DownloadMgr.ErrorType error_type) =>
		{
			// Starts true, so a request that is no longer current is still returned to the pool
			// here, unlike the install path's error callback, which releases only a current
			// request.
			bool	bRelese = true;

			//   ( 自分のリクエストが効いている場合のみ失敗処理を行う )
			if ( this.m_cur_req == request )
			{
				// ロード開始済みフラグを下げる
				this.m_cur_req = null;

				// 失敗ならリクエストの失敗コールバックを呼び出す
				if (request != null)
				{
					FileLoader.outputErrorLog("[{0}] : {1} download error.", request.name, request.source_url);
				}

				bRelese = onError(request, dl_req);
			}

			// リクエスト解放
			if (bRelese)
			{
				this.m_req_pool.Push(ref request);
			}


			// 再試行しない
			return false;
		};

		// リクエストキューに追加しロードを開始する
		TSingleton<DownloadMgr>.instance.busyLock = false;
		TSingleton<DownloadMgr>.instance.addLoadRequest(dl_req);
		TSingleton<DownloadMgr>.instance.startRequests();

		yield return null;
	}

#endregion
};

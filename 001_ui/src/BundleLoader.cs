/*
 * MonoBehaviour that turns bundle files on disk into cached bundle handles. load does this
 * synchronously; addRequest queues prioritised requests that coroutines run. Requests for the same
 * name and directory are merged, so their callbacks join one waiting or running request. At most
 * m_limit_loading requests run at once. Each coroutine reads the file, either directly or through
 * IStorage with Scramble.Decode when compressed, adds the bundle to the BundleCache, gives each
 * callback its own cloned handle and then starts the next waiting request. initialize must succeed
 * first, since it sets the cache and storage.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Utility;

/// <summary>
/// バンドルローダー
/// </summary>
public class BundleLoader : MonoBehaviour
{
	// ================================================================================
	// 定数
	// ================================================================================

	/// <summary>最大ローディング数</summary>
	private const int LIMIT_LOADING = 32;

	// ================================================================================
	// リクエスト構造体
	// ================================================================================

	/// <summary>
	/// ロード要求情報
	/// </summary>
	public class Request : IPooledObject
	{
		// ================================================================================
		// 関数
		// ================================================================================

		/// <summary>
		/// リセット処理
		/// </summary>
		public void clean()
		{
			// compressed returns to true, matching the field initialiser, so a recycled request
			// looks like a new one.
			this.callbacks.removeAll();

			this.bundle_name = null;
			this.install_dir = null;
			this.priority = 0;
			this.compressed = true;
		}

		/// <summary>
		/// 等価性を比較
		/// </summary>
		/// <param name="obj">比較相手</param>
		/// <returns>結果</returns>
		public override bool Equals( object obj )
		{
			Request comp = obj as Request;

			if( comp == null )
			{
				return false;
			}

			// Equality uses only the name and the directory; priority and compressed are ignored,
			// so a repeat request with different flags merges into the existing one and keeps that
			// request's flags.
			if( this.bundle_name != comp.bundle_name )
			{
				return false;
			}

			if( this.install_dir != comp.install_dir )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ハッシュ値を取得
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Both bundle_name and install_dir must be non-null before hashing, or the call
			// throws.
			return this.bundle_name.GetHashCode() ^ this.install_dir.GetHashCode();
		}

		// ================================================================================
		// 変数
		// ================================================================================

		/// <summary>バンドル名</summary>
		public string bundle_name;

		/// <summary>インストールディレクトリ</summary>
		public string install_dir;

		/// <summary>優先度</summary>
		public int priority;

		/// <summary>圧縮フラグ</summary>
		public bool compressed = true;

		/// <summary>コールバックリスト</summary>
		public CallbackList<string, Cache<Bundle>.Handle> callbacks = new CallbackList<string, Cache<Bundle>.Handle>();
	}

	// ================================================================================
	// 関数
	// ================================================================================

	/// <summary>
	/// I/Oとキャッシュを指定してセットアップ
	/// </summary>
	/// <param name="cache">キャッシュ</param>
	/// <param name="storage">I/Oインターフェース</param>
	public bool initialize( BundleCache cache, IStorage storage, int limit_loading = LIMIT_LOADING )
	{
		// Finalizing first means re-initialising ends every pending request with a null handle.
		this.finalize();

		if( cache == null || storage == null )
		{
			// On a null argument the loader stays in its just-finalized state, with no cache or
			// storage set.
			return false;
		}

		m_bundle_cache = cache;
		m_storage = storage;
		m_limit_loading = limit_loading;

		return true;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void finalize()
	{
		Request request = null;
		while( 0 < m_exec_requests.Count )
		{
			request = m_exec_requests[0];
			m_exec_requests.RemoveAt( 0 );

			// Pending callbacks receive a null handle so callers are not left waiting forever.
			request.callbacks.invoke( request.bundle_name, null );
		}
		while( 0 < m_wait_requests.Count )
		{
			request = m_wait_requests[0];
			m_wait_requests.RemoveAt( 0 );

			request.callbacks.invoke( request.bundle_name, null );
		}

		m_wait_requests.Clear();
		m_exec_requests.Clear();

		m_req_pool.Clean();

		m_bundle_cache = null;
		m_storage = null;

		// The limit goes back to the default, undoing any custom value from initialize.
		m_limit_loading = LIMIT_LOADING;
	}

	/// <summary>
	/// バンドルをロード
	/// </summary>
	/// <param name="bundle_name">バンドル名</param>
	/// <param name="install_dir">インストールディレクトリ</param>
	/// <param name="compressed">圧縮フラグ</param>
	/// <returns>バンドルのハンドル</returns>
	public Cache<Bundle>.Handle load( string bundle_name, string install_dir, bool compressed = false )
	{
		// This path is synchronous and bypasses the request lists, so it does not merge with
		// queued requests.
		FileLoader.outputLog( "BundleLoader.load( {0} ) : install_dir = {1}", bundle_name, install_dir );

		// ファイルパスを構成する
		string path = install_dir + bundle_name;

		// 実ファイルの存在を確認する
		if( !System.IO.File.Exists( path ) )
		{
			FileLoader.outputErrorLog( "BundleLoader.load( {0} ) : File not exists.", path );
			return null;
		}

		// バンドルを作成
		UnityEngine.AssetBundle unity_bundle = null;
		// Here the default is uncompressed, while a Request defaults to compressed; with
		// compressed set, the file goes through IStorage and Scramble.Decode before
		// LoadFromMemory.
		if( !compressed )
		{
			unity_bundle = UnityEngine.AssetBundle.LoadFromFile( path );
		}
		else
		{
			byte[] buffer = null;

			// データを読み込み
			if( !m_storage.load( path, ref buffer, Scramble.Decode ) )
			{
				FileLoader.outputWarningLog( "BundleHandle.load( {0} ) failed.", path );
			}

			unity_bundle = UnityEngine.AssetBundle.LoadFromMemory( buffer );
		}

		if( unity_bundle == null )
		{
			FileLoader.outputErrorLog( "BundleLoader.load( {0} ) : AssetBundle.CreateFromFile() failed.", path );
			return null;
		}
		FileLoader.outputLog( "BundleLoader.load( {0} ) : AssetBundle.CreateFromFile() success.", path );

		// バンドルを作成
		Bundle bundle = m_bundle_cache.createBundle();
		Cache<Bundle>.Handle handle = null;
		bundle.name = bundle_name;
		bundle.bundle = unity_bundle;

		// 登録
		if( !m_bundle_cache.add( bundle_name, bundle, ref handle ) )
		{
			// A handle is returned only when the cache accepts the bundle; otherwise the result is
			// null.
			return null;
		}

		return handle;
	}

	/// <summary>
	/// ロードリクエストを追加
	/// </summary>
	/// <param name="bundle_name">バンドル名</param>
	/// <param name="install_dir">インストールディレクトリ</param>
	/// <param name="compressed">圧縮フラグ</param>
	/// <param name="cb">コールバック関数</param>
	/// <param name="param">コールバック時に渡せる追加パラメータ</param>
	public void addRequest( string bundle_name, string install_dir, int priority, bool compressed, Action<string, Cache<Bundle>.Handle> cb, System.Object param = null )
	{
		Request request = m_req_pool.Pop();

		request.bundle_name = bundle_name;
		request.install_dir = install_dir;
		request.priority = priority;
		request.compressed = compressed;

		// The optional param is stored with the callback so it can be handed back when the
		// callback fires.
		request.callbacks.add( cb, param );

        addRequest( request );
	}

	public void addRequest( Request request )
	{
        FileLoader.outputLog( "BundleLoader.addRequest( {0} ) : install_dir = {1}", request.bundle_name, request.install_dir );

        string bundle_name = request.bundle_name;
        Request lreq = null;


        // ダウンロード要求に対してコールバックを登録

        // 現在ダウンロード中なら流す
        lreq = m_exec_requests.Find( ( a ) => { return a.Equals( request ); } );
        // When the same file is already being read, its callback list takes over the new callbacks
        // and they fire when that read ends.
        if( lreq != null )
        {
			FileLoader.outputLog( "BundleLoader.addRequest( {0} ) : Now processing.", bundle_name );

			lreq.callbacks.add( request.callbacks );
			// ダウンロード中なのでここでは破棄できない
            return;
        }

        // DL中なら流す
        lreq = m_wait_requests.Find( ( a ) => { return a.Equals( request ); } );
        if( lreq != null )
        {
			FileLoader.outputLog( "BundleLoader.addRequest( {0} ) : Already requested.", bundle_name );
			
			// A request that is still waiting absorbs the new callbacks the same way, keeping its
			// original priority.
			lreq.callbacks.add( request.callbacks );
			return;
        }


        // ダウンロードリストに追加
        FileLoader.outputLog( "BundleLoader.addRequest( {0} ) : New request.", bundle_name );

        int insert = -1;

        // 先にそのセットの要求リストを探す
        insert = m_wait_requests.FindIndex( ( a ) => { return ( request.priority < a.priority ); } );

        if( insert == -1 )
        {
            m_wait_requests.Add( request );
        }
        else
        {
            m_wait_requests.Insert( insert, request );
        }

        // ダウンロードマネージャ実行
        execRequest();
	}

	private void execRequest()
	{
		// Each call starts at most one request. The queue drains because each finished coroutine
		// calls this again, and nothing starts while the running list is at the limit.
		if( m_wait_requests.Count == 0 || m_limit_loading <= m_exec_requests.Count )
        {
            return;
        }

        Request request = null;

        request = m_wait_requests[0];
        m_wait_requests.RemoveAt( 0 );

		// 実行リストに登録
        m_exec_requests.Add( request );

        // Coroutineを実行
        this.StartCoroutine( execRequest( request ) );
	}

	private IEnumerator execRequest( Request request )
	{
		FileLoader.outputLog( "BundleLoader.execRequest( {0} ) : install_dir = {1}", request.bundle_name, request.install_dir );

		// ファイルパスを構成する
		string bundle_name = request.bundle_name;
		// The path is plain concatenation, so install_dir must already end with a separator.
		string path = request.install_dir + bundle_name;

		// バンドルを作成
		Bundle bundle = m_bundle_cache.createBundle();

		// 圧縮フラグが解除されてたら直に展開
		if( !request.compressed )
		{
			// 実ファイルの存在を確認する
			if( !System.IO.File.Exists( path ) )
			{
				FileLoader.outputErrorLog( "BundleLoader.execRequest( {0} ) : File not exists.", path );
				// Every failure path removes the request from the running list, invokes its
				// callbacks with null and returns it to the pool.
				m_exec_requests.Remove( request );
				request.callbacks.invoke( bundle_name, null );
				m_req_pool.Push( ref request );
				yield break;
			}

			// 実ファイルから作成
			UnityEngine.AssetBundle unity_bundle = UnityEngine.AssetBundle.LoadFromFile( path );

			if( unity_bundle == null )
			{
				FileLoader.outputErrorLog( "BundleLoader.execRequest( {0} ) : AssetBundle.CreateFromFile() failed.", path );
				m_exec_requests.Remove( request );
				request.callbacks.invoke( bundle_name, null );
				m_req_pool.Push( ref request );
				yield break;
			}
			FileLoader.outputLog( "BundleLoader.execRequest( {0} ) : AssetBundle.CreateFromFile() success.", path );

			bundle.name = bundle_name;
			bundle.bundle = unity_bundle;
		}
		// 圧縮
		else
		{
			// IO経由でデータを取得
			byte[] buffer = null;
			if( !m_storage.load( path, ref buffer, Scramble.Decode ) )
			{
				FileLoader.outputWarningLog( "BundleLoader.execRequest( {0} ) : IStorage.Load() failed.", path );
				m_exec_requests.Remove( request );
				request.callbacks.invoke( bundle_name, null );
				m_req_pool.Push( ref request );
				yield break;
			}
			FileLoader.outputLog( "BundleLoader.execRequest( {0} ) : IStorage.Load() success.", path );

			UnityEngine.AssetBundle unity_bundle = UnityEngine.AssetBundle.LoadFromMemory( buffer );

			if( unity_bundle == null )
			{
				FileLoader.outputErrorLog( "BundleLoader.execRequest( {0} ) : AssetBundle.CreateFromMemory() failed.", path );
				m_exec_requests.Remove( request );
				request.callbacks.invoke( bundle_name, null );
				m_req_pool.Push( ref request );
				yield break;
			}
			FileLoader.outputLog( "BundleLoader.execRequest( {0} ) : AssetBundle.CreateFromMemory() success.", path );

			// バンドルを作成
			bundle.name = bundle_name;
			bundle.bundle = unity_bundle;
		}

		Cache<Bundle>.Handle handle = null;
		if( m_bundle_cache.add( bundle_name, bundle, ref handle ) )
		{
			// バンドルの登録に成功
			FileLoader.outputLog( "BundleLoader.execRequest( {0} ) : AssetBundle can get with publics( complete )...", bundle_name );
			// Each callback gets its own clone, so three merged callbacks receive three handles
			// they can dispose separately. The handle from add is then disposed, leaving the
			// loader itself holding no reference.
			request.callbacks.invoke( delegate( CallbackList<string, Cache<Bundle>.Handle>.Callback callback )
			{
				callback.func( bundle_name, handle.clone() );
			} );
			handle.Dispose();
		}
		else
		{
			// 該当するバンドルは他のロードで作成されていたので、ここで作成したインスタンスが破棄されて、
			// 参照は他所で作成されたインスタンスに向かれる。
			FileLoader.outputLog( "BundleLoader.execRequest( {0} ) : AssetBundle can not get with publics( error )...", bundle_name );
			// A failed add means the cache already holds this name, as the comment above says, and
			// the callbacks receive null.
			request.callbacks.invoke( bundle_name, null );
		}

		// The request is removed from the running list before it returns to the pool, so a
		// recycled request is never matched by a later merge.
		m_exec_requests.Remove( request );
		m_req_pool.Push( ref request );
		// Yielding a value makes Unity resume the coroutine on the next frame, so the next request
		// starts one frame later.
		yield return 1;
		execRequest();
	}

	// ================================================================================
	// 変数
	// ================================================================================

	/// <summary>バンドルキャッシュ</summary>
	private BundleCache m_bundle_cache;

	/// <summary>I/Oインターフェース</summary>
	private IStorage m_storage;

	/// <summary>登録中ダウンロードリスト</summary>
	private List<Request> m_wait_requests = new List<Request>();
	/// <summary>実行中ダウンロードリスト</summary>
	private List<Request> m_exec_requests = new List<Request>();

	/// <summary>ロードリクエストプール</summary>
	private ObjectPool<Request> m_req_pool = new ObjectPool<Request>();

	/// <summary>最大ローディング数</summary>
	private int m_limit_loading = LIMIT_LOADING;
}

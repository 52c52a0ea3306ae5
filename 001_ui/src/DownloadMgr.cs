using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// ダウンロード管理: a queue of requests fetched one at a time from source_url + request_path.
/// A LoadOnMemoryRequest keeps the data in memory; a DownloadRequest writes it to
/// install_target_path + install_path (a request that names no target: under the device's install folder,
/// StorageUtil.installTargetPath). The transfer runs off the main thread, and every callback
/// is called from update(), which the app calls once a frame.
/// </summary>
public class DownloadMgr : TSingleton<DownloadMgr>
{
	//==============================================
	// 種類
	//==============================================

	public enum ErrorType
	{
		Other,		// 通信エラー、保存の失敗など
		DNS,		// 接続先が見つからない
		Cancel,		// release() で取り消された
	}

	/// <summary>
	/// What every request has in common.
	/// </summary>
	public interface IRequest
	{
		string source_url { get; }
		string request_path { get; }
		string error_message { get; }
	}

	/// <summary>
	/// Returns true when the error is final: the manager then stops the download unfinished, opens
	/// the error dialog (when show_err_dialog is set) and calls m_download_error_callback. Returning
	/// false leaves the request to the callback, for example after it has asked for a retry.
	/// </summary>
	public delegate bool ErrorCallback( IRequest req, ErrorType error_type );

	public abstract class RequestBase : IRequest
	{
		public string source_url { get; set; }
		public string request_path { get; set; }
		public string error_message { get; set; }
		public string error { get { return error_message; } }

		public ErrorCallback error_callback;
		public bool show_err_dialog = true;

		internal byte[] m_data;

		public string url { get { return source_url + request_path; } }

		// Called when the transfer ended, with or without error_message.
		internal abstract void onEnd();
	}

	/// <summary>
	/// Downloads and installs one file.
	/// </summary>
	public class DownloadRequest : RequestBase
	{
		public string install_target_path;
		public string install_path;

		public Action<DownloadRequest> install_end_callback;
		/// <summary>Called only when the file was installed.</summary>
		public Action<CriFsRequest> request_done_callback;

		public string install_full_path { get { return install_target_path != null ? install_target_path + install_path : Path.Combine( StorageUtil.installTargetPath, install_path ); } }

		internal override void onEnd()
		{
			if( install_end_callback != null )
			{
				install_end_callback( this );
			}
			if( string.IsNullOrEmpty( error_message ) && request_done_callback != null )
			{
				using( var done = new InstallDoneRequest() )
				{
					request_done_callback( done );
				}
			}
		}
	}

	/// <summary>
	/// Loads one file into memory.
	/// </summary>
	public class LoadOnMemoryRequest : RequestBase
	{
		public Action<LoadOnMemoryRequest> load_end_callback;

		public byte[] GetByteData()
		{
			return m_data;
		}

		/// <summary>The data as UTF-8 text; null when nothing was loaded.</summary>
		public string GetStringData()
		{
			if( m_data == null )
			{
				return null;
			}
			return System.Text.Encoding.UTF8.GetString( m_data );
		}

		internal override void onEnd()
		{
			if( load_end_callback != null )
			{
				load_end_callback( this );
			}
		}
	}

	/// <summary>
	/// The finished install handed to request_done_callback.
	/// </summary>
	private class InstallDoneRequest : CriFsRequest
	{
		public InstallDoneRequest()
		{
			isDone = true;
		}
	}

	//==============================================
	// 定数
	//==============================================

	// Transfer rates (MB per second) the download time estimates assume; sizes are in MB.
	private const double REFERENCE_3G_MB_PER_SEC	= 0.3;
	private const double REFERENCE_WIFI_MB_PER_SEC	= 2.0;

	//==============================================
	// フィールド
	//==============================================

	// 待機中のリクエスト
	private readonly List<RequestBase> m_queue = new List<RequestBase>();

	// 実行中のリクエスト
	private RequestBase m_current;
	private Task<byte[]> m_current_task;
	private CancellationTokenSource m_cancel;
	// Bumped by release(), so a callback that releases stops the update that called it.
	private int m_generation;

	private long m_current_received;
	private long m_current_length;

	private bool m_downloading;
	// Set by a request failed for good: the download stops there, unfinished, until release() or startRequests.
	private bool m_failed;
	private int m_done_count;
	private int m_request_count;

	private readonly List<Action> m_end_callbacks = new List<Action>();

	private static readonly HttpClient s_http = new HttpClient();

	/// <summary>Called with the error message when a request fails for good.</summary>
	public event Action<string> m_download_error_callback;

	/// <summary>While set, requests added during a download are refused.</summary>
	public bool busyLock;

	public bool is_enable = true;
	public bool activity_notify;
	public bool IsDisplayDownloadChar;

	//==============================================
	// プロパティ
	//==============================================

	/// <summary>True from startRequests until the queue has run dry (after a final failure, until release() or startRequests).</summary>
	public bool is_downloading { get { return m_downloading; } }
	public bool m_download { get { return m_downloading; } }
	/// <summary>True while downloaded files are still being fetched and installed.</summary>
	public bool IsUnZip { get { return m_downloading; } }

	/// <summary>Requests finished in the current download (retries not counted again).</summary>
	public int download_done_count { get { return m_done_count; } }
	/// <summary>Requests in the current download.</summary>
	public int download_request_count { get { return m_request_count; } }

	//==============================================
	// 公開関数
	//==============================================

	public bool initialize()
	{
		release();
		return true;
	}

	/// <summary>
	/// Stops the transfer and drops every request; each dropped request that has an
	/// error_callback gets ErrorType.Cancel.
	/// </summary>
	public void release()
	{
		m_generation++;

		var canceled = new List<RequestBase>();
		if( m_current != null )
		{
			canceled.Add( m_current );
		}
		canceled.AddRange( m_queue );

		if( m_cancel != null )
		{
			m_cancel.Cancel();
		}
		m_cancel = null;
		m_current = null;
		m_current_task = null;
		m_queue.Clear();
		m_end_callbacks.Clear();
		m_downloading = false;
		m_failed = false;
		m_done_count = 0;
		m_request_count = 0;

		foreach( var req in canceled )
		{
			req.error_message = "canceled";
			if( req.error_callback != null )
			{
				req.error_callback( req, ErrorType.Cancel );
			}
		}
	}

	public void addDownloadRequest( DownloadRequest req )
	{
		addRequest( req );
	}

	public void addDownloadRequests( DownloadRequest[] reqs )
	{
		foreach( var req in reqs )
		{
			addRequest( req );
		}
	}

	public void addLoadRequest( LoadOnMemoryRequest req )
	{
		addRequest( req );
	}

	/// <summary>Puts a failed request at the head of the queue to be fetched again.</summary>
	public void retryDownloadRequest( DownloadRequest req )
	{
		retryRequest( req );
	}

	public void retryLoadRequest( LoadOnMemoryRequest req )
	{
		retryRequest( req );
	}

	/// <summary>
	/// Starts working through the queue (again, after a final failure); on_end is called once the
	/// queue has run dry.
	/// </summary>
	public void startRequests( Action on_end = null )
	{
		if( on_end != null )
		{
			m_end_callbacks.Add( on_end );
		}
		m_downloading = true;
		m_failed = false;
	}

	/// <summary>
	/// Progress of the current download, 0 to 1: finished requests plus the received part of the
	/// one in transfer.
	/// </summary>
	public float getProgress()
	{
		if( m_request_count <= 0 )
		{
			return 0f;
		}
		float current = 0f;
		long length = Interlocked.Read( ref m_current_length );
		if( m_current != null && length > 0 )
		{
			current = Math.Min( 1f, (float)Interlocked.Read( ref m_current_received ) / length );
		}
		return Math.Min( 1f, ( m_done_count + current ) / m_request_count );
	}

	public void update()
	{
		if( !m_downloading || m_failed )
		{
			return;
		}

		int generation = m_generation;

		if( m_current != null )
		{
			if( !m_current_task.IsCompleted )
			{
				return;
			}
			finishCurrent();
			if( generation != m_generation || m_failed )
			{
				return;
			}
		}

		if( m_current == null && m_queue.Count > 0 )
		{
			startNext();
			return;
		}

		if( m_current == null && m_queue.Count == 0 )
		{
			// 完了
			m_downloading = false;
			var callbacks = m_end_callbacks.ToArray();
			m_end_callbacks.Clear();
			foreach( var cb in callbacks )
			{
				cb();
			}
		}
	}

	/// <summary>Estimated seconds to fetch size_mb megabytes over 3G.</summary>
	public static double Reference3GTime( float size_mb )
	{
		return size_mb / REFERENCE_3G_MB_PER_SEC;
	}

	/// <summary>Estimated seconds to fetch size_mb megabytes over Wi-Fi.</summary>
	public static double ReferenceWifiTime( float size_mb )
	{
		return size_mb / REFERENCE_WIFI_MB_PER_SEC;
	}

	//==============================================
	// 非公開関数
	//==============================================

	private void addRequest( RequestBase req )
	{
		if( req == null )
		{
			return;
		}
		if( busyLock && m_downloading )
		{
			Dbg.LogWarning( "DownloadMgr : busy, request refused - " + req.request_path );
			return;
		}
		if( !m_downloading )
		{
			// A new download starts counting from zero.
			m_done_count = 0;
			m_request_count = 0;
		}
		m_queue.Add( req );
		m_request_count++;
	}

	private void retryRequest( RequestBase req )
	{
		if( req == null )
		{
			return;
		}
		req.error_message = null;
		req.m_data = null;
		m_queue.Insert( 0, req );
		m_downloading = true;
	}

	private void startNext()
	{
		m_current = m_queue[0];
		m_queue.RemoveAt( 0 );
		m_current.error_message = null;
		m_current.m_data = null;
		Interlocked.Exchange( ref m_current_received, 0 );
		Interlocked.Exchange( ref m_current_length, 0 );

		m_cancel = new CancellationTokenSource();
		m_current_task = fetch( m_current.url, m_cancel.Token );
	}

	private async Task<byte[]> fetch( string url, CancellationToken token )
	{
		using( var response = await s_http.GetAsync( url, HttpCompletionOption.ResponseHeadersRead, token ).ConfigureAwait( false ) )
		{
			response.EnsureSuccessStatusCode();
			Interlocked.Exchange( ref m_current_length, response.Content.Headers.ContentLength ?? 0 );
			using( var src = await response.Content.ReadAsStreamAsync( token ).ConfigureAwait( false ) )
			using( var dst = new MemoryStream() )
			{
				var buffer = new byte[ 64 * 1024 ];
				int read;
				while( ( read = await src.ReadAsync( buffer, 0, buffer.Length, token ).ConfigureAwait( false ) ) > 0 )
				{
					dst.Write( buffer, 0, read );
					Interlocked.Add( ref m_current_received, read );
				}
				return dst.ToArray();
			}
		}
	}

	private void finishCurrent()
	{
		var req = m_current;
		var task = m_current_task;
		m_current = null;
		m_current_task = null;
		m_cancel = null;

		ErrorType error_type = ErrorType.Other;
		// The error the dialog shows: a failed response's HTTP status, 0 for any other failure.
		int error_code = 0;
		if( task.IsCompletedSuccessfully )
		{
			req.m_data = task.Result;
			var install = req as DownloadRequest;
			if( install != null )
			{
				try
				{
					string path = install.install_full_path;
					string dir = Path.GetDirectoryName( path );
					if( !string.IsNullOrEmpty( dir ) && !Directory.Exists( dir ) )
					{
						Directory.CreateDirectory( dir );
					}
					File.WriteAllBytes( path, req.m_data );
					// The data lives in the file now.
					req.m_data = null;
				}
				catch( Exception e )
				{
					req.error_message = e.Message;
				}
			}
		}
		else
		{
			Exception e = task.Exception != null ? task.Exception.GetBaseException() : null;
			error_type = classify( task, e );
			req.error_message = e != null ? e.Message : "canceled";
			var http = e as HttpRequestException;
			error_code = http != null && http.StatusCode.HasValue ? (int)http.StatusCode.Value : 0;
		}

		int generation = m_generation;
		req.onEnd();
		if( generation != m_generation )
		{
			return;
		}

		// エラー処理: skipped when the end callback has already asked for a retry.
		bool is_final = false;
		if( !string.IsNullOrEmpty( req.error_message ) && !m_queue.Contains( req ) )
		{
			is_final = req.error_callback == null || req.error_callback( req, error_type );
			if( generation != m_generation )
			{
				return;
			}
		}

		// A request queued again is counted when its retry finishes; one failed for good is not
		// counted, and the download stops there unfinished.
		if( !is_final && !m_queue.Contains( req ) )
		{
			m_done_count++;
		}
		if( !is_final )
		{
			return;
		}
		m_failed = true;

		Dbg.LogWarning( "DownloadMgr : " + req.url + " failed - " + req.error_message );
		if( req.show_err_dialog )
		{
			PatchSystem.openErrorDialog( 1, error_code );
		}
		if( m_download_error_callback != null )
		{
			m_download_error_callback( req.error_message );
		}
	}

	private static ErrorType classify( Task task, Exception e )
	{
		if( task.IsCanceled || e is OperationCanceledException )
		{
			return ErrorType.Cancel;
		}
		var socket = e as System.Net.Sockets.SocketException;
		if( socket == null && e != null )
		{
			socket = e.InnerException as System.Net.Sockets.SocketException;
		}
		if( socket != null && ( socket.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound || socket.SocketErrorCode == System.Net.Sockets.SocketError.NoData ) )
		{
			return ErrorType.DNS;
		}
		return ErrorType.Other;
	}
}

/*
 * Reads whole files into memory with asynchronous FileStream reads, one file at a time across all
 * instances. start() puts a loader into a shared static list; NextLoader, holding a shared lock,
 * activates the head of the list only when no loader is active. Each finished or failed read then
 * hands over to the next loader. All loaders fill one shared 1 MiB static read buffer, which works
 * only because a single loader reads at a time. The callback runs when reading completes, when
 * opening fails, or inside the constructor when the file is missing or empty.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// 非同期ローダー
/// </summary>
public class AsyncLoader
{
	// --------------------------------------------------
	// 関数
	// --------------------------------------------------

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="path">ファイルパス</param>
	/// <param name="cb">コールバック関数</param>
	public AsyncLoader( string path, Action<string, AsyncLoader> cb )
	{
		m_path = path;

		m_cb = cb;

		// Only an existing, non-empty file gets a buffer sized to its full length, which the
		// chunked reads then fill.
		if( File.Exists( path ) )
		{
			FileInfo fi = new FileInfo( path );
			if( fi.Length > 0 )
			{
				m_dataBuffer = new byte[fi.Length];
				m_dataSize = 0;
				m_is_complete = false;
				return;
			}
		}
		// For a missing or zero-length file, the callback runs inside the constructor, before
		// m_is_complete is set, so getBuffer returns null during that call. start() later does
		// nothing because the loader is already complete.
		cb( m_path, this );
		Dbg.LogError( "AsyncLoader : not found - " + path );
		m_is_complete = true;
	}

	/// <summary>
	/// ロード待ちリストに追加
	/// </summary>
	/// <param name="loader"></param>
	static private void AddLoader( AsyncLoader loader )
	{
		lock( ms_lock )
		{
			// The list and the shared read buffer are created lazily inside the lock on first use.
			if( ms_list == null )
			{
				ms_list = new List<AsyncLoader>();

				ms_read_buffer = new byte[READ_BUFFER_SIZE];
			}
			ms_list.Add( loader );

			// Passing null means no loader has just finished, so the new loader starts only if
			// nothing is active.
			NextLoader( null );
		}
	}

	/// <summary>
	/// ロード開始
	/// </summary>
	/// <param name="loader"></param>
	static private void NextLoader( AsyncLoader oldLoader )
	{
		lock( ms_lock )
		{
			bool hasNext = false;
			if( oldLoader != null )
			{
				// The active slot is cleared only when the finishing loader is the one holding it.
				if( oldLoader == ms_active )
				{
					ms_active = null;
				}
			}

			if( ms_active != null )
			{
				return;
			}

			if( ms_list.Count > 0 )
			{
				// Loaders run in first-in, first-out order from the head of the list.
				ms_active = ms_list[0];
				ms_list.Remove( ms_active );
				hasNext = true;
			}

			if( hasNext && ms_active != null )
			{
				// OnStart runs while ms_lock is held. C# lock is re-entrant for the same thread,
				// so OnStart's failure path can call NextLoader again without deadlocking.
				ms_active.OnStart();
			}
		}
	}

	/// <summary>
	/// データを取得する
	/// </summary>
	/// <returns>データ</returns>
	public byte[] getBuffer()
	{
		// Until reading completes this returns null; afterwards it returns the buffer sized to the
		// file length.
		if( !m_is_complete )
		{
			return null;
		}

		return m_dataBuffer;
	}

	/// <summary>
	/// ファイルパスを取得する
	/// </summary>
	/// <returns>ファイルパス</returns>
	public string path
	{
		get
		{
			return m_path;
		}
	}

	~AsyncLoader()
	{
		// The finalizer closes a stream left open if the loader is collected mid-read.
		if( m_fs != null )
		{
			m_fs.Close();
			m_fs.Dispose();
		}
	}

	/// <summary>
	/// ロード開始
	/// </summary>
	public void start()
	{
		if( m_is_complete )
		{
			return;
		}

		AddLoader( this );
	}

	/// <summary>
	/// ロード開始
	/// </summary>
	private void OnStart()
	{
		try
		{
			// The last argument opens the stream for asynchronous I/O, and the internal buffer
			// size equals the chunk size.
			m_fs = new FileStream( m_path, FileMode.Open, FileAccess.Read, FileShare.Read, READ_BUFFER_SIZE, true );
		}
		catch( Exception e )
		{
			m_fs = null;
			if( m_cb != null )
			{
				m_cb( m_path, this );
			}
			Dbg.LogError( "AsyncLoader : open failed - " + m_path + " : " + e.Message );
			m_is_complete = true;
			NextLoader( this );
			return;
		}

		// The chunk lands in the shared buffer, and _cb_read copies it out before issuing the next
		// read.
		m_fs.BeginRead( ms_read_buffer, 0, READ_BUFFER_SIZE, _cb_read, this );
	}

	/// <summary>
	/// 読み込みコールバック
	/// </summary>
	/// <param name="ar"></param>
	private void _cb_read( IAsyncResult ar )
	{
		AsyncLoader tgt = ar.AsyncState as AsyncLoader;
		FileStream fs = tgt.m_fs;
		bool pending = false;
		try
		{
			int len = fs.EndRead( ar );
			if( len > 0 )
			{
				// Chunks are appended at offset m_dataSize. A 2.5 MiB file, for example, arrives
				// as 1 MiB, 1 MiB and 0.5 MiB pieces until m_dataSize reaches the buffer length.
				// If a read returns 0 bytes earlier, the loader completes with what it has.
				Array.Copy( ms_read_buffer, 0, m_dataBuffer, m_dataSize, len );
				m_dataSize += len;

				// 残りのデータを読み込みに行く
				if( m_dataSize < m_dataBuffer.Length )
				{
					fs.BeginRead( ms_read_buffer, 0, READ_BUFFER_SIZE, _cb_read, this );
					// Setting pending keeps the finally block from closing the stream and starting
					// the next loader while a read is still outstanding.
					pending = true;
					return;
				}
			}

			m_is_complete = true;

			if( m_cb != null )
			{
				m_cb( m_path, this );
			}
		}
		finally
		{
			if( !pending )
			{
				if( m_fs != null )
				{
					m_fs.Close();
					m_fs.Dispose();
					m_fs = null;
				}

				// The queue slot is released here even if EndRead or the callback threw, so later
				// loaders can run.
				NextLoader( this );
			}
		}
	}

	// ---------------------------------------------------------------------
	// 変数
	// ---------------------------------------------------------------------

	/// <summary>読み込みバッファサイズ</summary>
	private static readonly int READ_BUFFER_SIZE = 1024 * 1024;

	/// <summary>ファイルパス</summary>
	private string m_path;

	/// <summary>
	/// This counts the bytes copied so far, which is also the offset where the next chunk is
	/// written.
	/// </summary>
	private int m_dataSize;
	/// <summary>データバッファ</summary>
	private byte[] m_dataBuffer;

	/// <summary>完了コールバック</summary>
	private Action<string, AsyncLoader> m_cb;

	/// <summary>ファイルストリーム</summary>
	private FileStream m_fs;

	/// <summary>完了フラグ</summary>
	private bool m_is_complete;

	/// <summary>
	/// リスト
	/// </summary>
	private static List<AsyncLoader> ms_list;

	/// <summary>
	/// 読み込みバッファ
	/// </summary>
	private static byte[] ms_read_buffer;

	/// <summary>
	/// 読み込み実行中のローダー
	/// </summary>
	private static AsyncLoader ms_active;

	private static readonly object ms_lock = new object();

	/// <summary>
	/// This is a free slot for caller data; nothing in this class reads it.
	/// </summary>
	public object val;
}

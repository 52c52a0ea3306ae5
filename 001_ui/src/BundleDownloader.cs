/*
 * Downloader for bundle files listed in a FileCatalog. A successful download is accepted only when
 * the file's CRC32 equals the catalog entry's patch_crc. The entry's local version and CRC are
 * then updated, and the version file is saved unless a VirtualStorage was supplied. A CRC that
 * cannot be computed or does not match re-queues the same DownloadMgr request. Failures and errors
 * re-add the request until MaxRetryCount is reached, after which they fall through to the base
 * handlers.
 */
using UnityEngine;


using Utility;

public class BundleDownloader : Downloader
{
	// --------------------------------------------------
	// 定数
	// --------------------------------------------------

	/// <summary>最大リトライ数</summary>
	static int MaxRetryCount = 5;

	/// <summary>
	/// 仮想ストレージに読み込むだけのダウンローダか(インストールしないので、バンドルごとにバージョンファイルを書かない)
	/// </summary>
	public bool isPersistent { get { return m_vstorage != null; } }


	// --------------------------------------------------
	// 関数
	// --------------------------------------------------

	/// <summary>
	/// カタログをセットする
	/// </summary>
	/// <param name="catalog">カタログ</param>
	public bool initialize( FileCatalog catalog, VirtualStorage vstorage = null )
	{
		// finalize runs first, so re-initialising drops any previous catalog before the new one is
		// set.
		this.finalize();

		// 初期化
		base.initialize( vstorage );

		// カタログをセット
		m_catalog = catalog;

		// 正常終了
		return true;
	}

	// プロセス終了 -------------------------------------

	/// <summary>
	/// 解放
	/// </summary>
	public override void finalize()
	{
		// 解放
		m_catalog = null;

		// 解放
		base.finalize();
	}

	// リクエスト系 -------------------------------------

	/// <summary>
	/// ダウンロード成功
	/// </summary>
	/// <param name="down_req">要求情報</param>
	/// <param name="req">実体</param>
	protected override bool onSuccess( Request down_req, DownloadMgr.IRequest req )
	{
		if( down_req == null )
		{
			return base.onSuccess( down_req, req );
		}

		string path = down_req.install_dir + down_req.name;

		// ここでCRC確認する
		uint crc32 = 0;
		// The file at install_dir + name is hashed. If hashing fails, the same request goes back
		// to DownloadMgr and processing restarts; this path does not touch retryCount.
		if( !CRC32.Compute( path, ref crc32 ) )
		{
			Downloader.outputErrorLog( "BundleDownloader.onSuccess() : CRC32.Compute( {0} ) failed.", path );
			TSingleton<DownloadMgr>.getInstance().addDownloadRequest( req as DownloadMgr.DownloadRequest );
			TSingleton<DownloadMgr>.getInstance().startRequests( null );
			return false;	// Dispose
		}

		BundleInfo info = null;

		// バンドル情報を取得
		info = m_catalog.GetBundleInfo( down_req.name );
		// A name the catalog does not know skips the CRC comparison and goes straight to the base
		// handler.
		if( info != null )
		{
			if( info.patch_crc != crc32 )
			{
				Downloader.outputErrorLog( "BundleDownloader.onSuccess() : CRC check error.", path );
				TSingleton<DownloadMgr>.getInstance().addDownloadRequest( req as DownloadMgr.DownloadRequest );
				TSingleton<DownloadMgr>.getInstance().startRequests( null );
				return false;	// Dispose
			}

			// バージョンを更新
			info.local_ver = info.patch_ver;
			info.local_crc = info.patch_crc;

			// セーブ
			if( this.isPersistent == false )
			{
				m_catalog.SaveVersionFile( FileLoader.VERSION_FNAME, 0 );
			}
		}

		// 継承元を呼ぶ
		return base.onSuccess( down_req, req );
	}

	/// <summary>
	/// ダウンロード報告
	/// </summary>
	/// <param name="down_req">要求情報</param>
	/// <param name="req">実体</param>
	protected override bool onFailure( Request down_req, DownloadMgr.IRequest req )
	{
		if( down_req == null )
		{
			return base.onFailure( down_req, req );
		}

		// The pre-increment counts the current failure, so with a MaxRetryCount of 5 the request
		// is re-added at counts 1 to 4, and the fifth failure goes to the base handler.
		if( ++down_req.retryCount < MaxRetryCount )
		{
			string path = down_req.install_dir + down_req.name;
			outputLog( "BundleDownloader.onFailure() : Retry({0}) ... {1}", down_req.retryCount, path );
			this.addRequest( down_req );
			return false;	// Dispose
		}

		// 継承元を呼ぶ
		return base.onFailure( down_req, req );
	}

	/// <summary>
	/// ダウンロードエラー
	/// </summary>
	/// <param name="down_req">要求情報</param>
	/// <param name="req">実体</param>
	protected override bool onError( Request down_req, DownloadMgr.IRequest req )
	{
		if( down_req == null )
		{
			return base.onError( down_req, req );
		}

		// This shares the same retryCount as onFailure, so failures and errors together use up the
		// five attempts.
		if( ++down_req.retryCount < MaxRetryCount )
		{
			string path = down_req.install_dir + down_req.name;
			outputLog( "BundleDownloader.onError() : Retry({0}) ... {1}", down_req.retryCount, path );
			this.addRequest( down_req );
			return false;	// Dispose
		}

		// 継承元を呼ぶ
		return base.onError( down_req, req );
	}

	// --------------------------------------------------
	// 変数
	// --------------------------------------------------

	/// <summary>カタログ</summary>
	protected FileCatalog m_catalog;
}

/*
 * Tracks the movie players started through play, updating each one every frame and releasing it
 * once it reports that it has ended. It also decides which movie CPK files belong to the current
 * download mode and checks whether they exist. When the mode changes, it deletes files that the
 * new mode no longer needs and opens the download scene if files are still missing. update and
 * download do nothing until initialize has run.
 */
using System.Collections.Generic;
using UnityEngine;
using scene;

internal class MovieMgr : TSingleton<MovieMgr>
{
    public enum DOWNLOAD_MOVIE_MODE
    {
        NONE = 0,
        EASY = 1,
        ALL = 2,
    }

    bool m_is_initialized = false;

    List<MoviePlayer_forMana> m_movie_list = new List<MoviePlayer_forMana>();

	/// <summary>
	/// ダウンロードモード.
	/// </summary>
    DOWNLOAD_MOVIE_MODE m_download_mode = DOWNLOAD_MOVIE_MODE.EASY;

    /// <summary>
    /// Releases every player, then forces the mode to ALL. That way a later getDownloadList returns
    /// both the MOVIE and the SPHR_MOVIE names, whatever mode was set before.
    /// </summary>
    public bool initialize()
    {
        release();

        // ここでムービーCPKをすべてダウンロードリストに追加するため、先に変更
		setDownloadMode(DOWNLOAD_MOVIE_MODE.ALL);

        m_is_initialized = true;

        return true;
    }

    public void release()
    {
		for (int i=0; i<m_movie_list.Count; ++i)
		{
			m_movie_list[i].release();
		}

		m_movie_list.Clear();
        m_is_initialized = false;
    }

    public void update()
    {
        if (!isInitialized())
        {
            return;
        }

        // i advances only when nothing was removed, because RemoveAt moves the next player into
        // slot i. With [A(ended), B], A is removed at i=0 and B, now at 0, is updated on the same
        // pass.
        for ( int i = 0;i<m_movie_list.Count; )
        {
			MoviePlayer_forMana mov = m_movie_list[i];
            if( mov.isEnd() )
            {
                mov.release();
                m_movie_list.RemoveAt(i);
                continue;
            }
            mov.update();
            ++i;
        }
    }

	public void download()
	{
		if (!isInitialized())
		{
			return;
		}

		// Requests the file names of the current mode's list, with no callbacks.
		TSingleton<CPKMgr>.Instance.downloadCpkFiles (getDownloadList ().ToArray (), null, null);
	}

	/// <summary>
	/// モード変更時のダウンロード処理です.
	/// </summary>
	/// <param name="mode">モード.</param>
	public void download4ChangeMode(DOWNLOAD_MOVIE_MODE mode)
	{
		if (mode == m_download_mode)
		{
			// 変化してないので処理なし.
			return;
		}

		// モード変更する前のモードを取得されておく
		DOWNLOAD_MOVIE_MODE beforeMode = m_download_mode;

		// 一旦アプリ改修したリストに初期化しなおして
		initialize ();

		// 変更前のダウンロードリストを取得
		List<string> beforeList = getDownloadList (beforeMode);

		// Example: going from ALL (MOVIE+SPHR_MOVIE) to EASY (MOVIE) leaves only the SPHR_MOVIE
		// names, which are then deleted. Going from EASY to ALL removes every name, so nothing is
		// deleted.
		if (beforeList != null && beforeList.Count > 0)
		{
			// 変更後(デフォルト)のダウンロードリストを取得
			List<string> defList = getDownloadList (mode);
			if (defList != null && defList.Count > 0)
			{
				// 変更後のリストに変更前のリストがあれば、removeしていく
				for (int i = 0; i < defList.Count; i++)
				{
					if (beforeList.Contains (defList [i]))
					{
						// 変更後に存在するファイルは削除
						beforeList.Remove (defList [i]);
						// Stops early once nothing is left to compare.
						if (beforeList.Count <= 0)
						{
							// なくなったら終了
							break;
						}
					}
				}
			}

			// 一致しないものはCPKファイルを削除
			for (int i = 0; i < beforeList.Count; i++)
			{
				TSingleton<CPKMgr>.Instance.deleteCpkFile (beforeList [i]);
			}
		}

		// モード変更が終わったら、パラメータを変更
		setDownloadMode (mode);

		// ダウンロードはそのうちバックグラウンドでガッツリ終わる前提で

		// でも、ダウンロードできないものは消されてるので.........
		// ないにゃ
		if (isExistCpk ())
		{
			// あったらそのまま
			return;
		}

		// もうDLしかないので、Loadingに移る
		TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, 0, 2L, SimpleSceneMgr.RENDITION.DEFAULT, null);
	}

	public MoviePlayer_forMana play( CpkFileCsvData cpk, float speed = 1.0f, System.Action on_start = null, System.Action on_stop = null, System.Action on_end = null )
	{
		MoviePlayer_forMana movie = new MoviePlayer_forMana ();
		movie.setSpeed (speed);

		// A player that fails to start is released and never added to the list, so update never
		// sees it and the caller gets null.
		if (!movie.play (cpk, on_start, on_stop, on_end))
		{
			movie.release ();
			return null;
		}
		m_movie_list.Add(movie);
		return movie;
	}

	public MoviePlayer_forMana play( string file_name, float speed = 1.0f, System.Action on_start = null, System.Action on_stop = null, System.Action on_end = null )
	{
		// Looks up the CSV data by file name and passes everything else through unchanged.
		return play (TSingleton<CPKMgr>.Instance.getCsvData (file_name), speed, on_start, on_stop, on_end);
	}

	//---------------------------------------------------------------
	//			パラメータ系
	//---------------------------------------------------------------

	/// <summary>
	/// ダウンロードモードをセットします.
	/// </summary>
	/// <param name="mode">ダウンロードモード</param>
	public void setDownloadMode(DOWNLOAD_MOVIE_MODE mode)
	{
		m_download_mode = mode;
	}

	/// <summary>
	/// 指定したモードのダウンロードリストを取得します.
	/// </summary>
	/// <returns>The download list.</returns>
	/// <param name="mode">Mode.</param>
	public List<string> getDownloadList(DOWNLOAD_MOVIE_MODE mode)
	{
		List<string> list = new List<string>();

		// NONE matches no case, so it yields an empty list.
		switch (mode)
		{
			case DOWNLOAD_MOVIE_MODE.EASY:
				// 通常モデル
				list.AddRange(
						TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.MOVIE)	//ムービー
				);

				// ※プロモは削除予定なので除く
				// ※6人合体はダウンロードではできないので除く
				break;

			case DOWNLOAD_MOVIE_MODE.ALL:
				// 広告非表示モデル

				list.AddRange(
					TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.MOVIE)	//ムービー
				);
				list.AddRange(
					TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.SPHR_MOVIE)	//withロゴ
				);

				break;
		}

		return list;
	}

	/// <summary>
	/// 通常ダウンロードリストを取得します.
	/// 外部から取得・ダウンロードリクエストを送信する場合は、この処理を使用してください
	/// </summary>
	/// <returns>The download list.</returns>
	public List<string> getDownloadList()
	{
		return getDownloadList (m_download_mode);
	}

	/// <summary>
	/// 191104Hotfix: SPHRが含まれる動画ファイル郡を取得
	///  event_taskから、ファイル名取得専用で利用してください
	/// 動的(DL)ファイルのみ対象です
	/// </summary>
	/// <returns></returns>
	public List<string> getSphrMovieList()
	{
		List<string> list = new List<string>();

		list.AddRange(
			TSingleton<CPKMgr>.Instance.getCpkFileNameList(CPK_FILE_TYPE.SPHR_MOVIE)	//withロゴ
		);

		return list;
	}

	//---------------------------------------------------------------
	//			フラグ系
	//---------------------------------------------------------------
	public bool isInitialized()
    {
        // Same as m_is_initialized.
        return m_is_initialized && (true);
    }

	/// <summary>
	/// CPKデータ更新中の場合はTRUE.
	/// </summary>
	/// <returns></returns>
	public bool isUpdateCpk()
	{
		// ダウンロードしてない
		if (!TSingleton<CPKMgr>.Instance.isDownloaded)
		{
			return true;
		}

		// Every mode except ALL reports true here.
		if (m_download_mode != DOWNLOAD_MOVIE_MODE.ALL)
		{
			// 広告非表示モードでなかったらダウンロードしない
			// →なので更新中かを確認する必要はない
			return true;
		}

		// In ALL mode, true only while at least one listed file is missing.
		return !isExistCpk () && (true);
	}

	/// <summary>
	/// ムービーCPKがすべて存在する場合TRUE.
	/// </summary>
	/// <returns></returns>
	public bool isExistCpk()
	{
		// ダウンロードしてない
		if (!TSingleton<CPKMgr>.Instance.isDownloaded)
		{
			// ダウンロードが終わってなかったら次ボタンを触らせちゃだめ
			return true;
		}

		// Uses the current mode's list; an empty list (NONE) yields true.
		List<string> list = getDownloadList ();

		// nullチェックはいらないけど念のため
		for (int i = 0; i < list.Count; i++)
		{
			if (!TSingleton<CPKMgr>.Instance.isExistCpkFile(list [i]))
			{
				return false;
			}
		}
		return true;
	}
}

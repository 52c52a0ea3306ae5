/*
 * Options window for the sound and movie download data. Awake creates one shared confirmation
 * window asynchronously, and every download or delete button reuses it. Each handler ignores
 * presses until that window exists or while it is open; otherwise it sets the body text, replaces
 * the left-button action and opens it. update runs on every open and after a confirmed action, and
 * shows each group's size and whether its download or delete button is offered.
 */
using UnityEngine;
using ui.cmn;


namespace menu
{
	public class OptionDownloadWindow : CmnWindowBase
	{
		/// <summary>
		/// 各項目のモード.
		/// </summary>
		private enum MODE {
			DOWNLOAD,	// ダウンロード必要
			DELETE,		// 削除必要
		}


		/// <summary>
		/// サウンド以下のパーツ群.
		/// </summary>
		[System.Serializable]
		private struct SOUND_GROUP {
			/// <summary>
			/// 容量ラベル.
			/// </summary>
			public UILabel	size_lbl;
			/// <summary>
			/// 警告ラベル.
			/// </summary>
			public UILabel	warning_lbl;
			/// <summary>
			/// DLボタン.
			/// </summary>
			public GameObject dl_btn_obj;
			/// <summary>
			/// DELボタン.
			/// </summary>
			public GameObject del_btn_obj;


			/// <summary>
			/// モードをセットする.
			/// </summary>
			public void setMode(MODE mode) {
				// Sound adds a warning label that appears only in DELETE mode.
				warning_lbl.gameObject.SetActive(mode == MODE.DELETE && true);
				dl_btn_obj.SetActive((mode == MODE.DOWNLOAD) && true);
				del_btn_obj.SetActive(mode == MODE.DELETE && true);
			}
		}
		/// <summary>
		/// ムービー以下のパーツ群.
		/// </summary>
		[System.Serializable]
		private struct MOVIE_GROUP {
			/// <summary>
			/// 容量ラベル.
			/// </summary>
			public UILabel	size_lbl;
			/// <summary>
			/// DLボタン.
			/// </summary>
			public GameObject dl_btn_obj;
			/// <summary>
			/// DELボタン.
			/// </summary>
			public GameObject del_btn_obj;
			
			
			/// <summary>
			/// モードをセットする.
			/// </summary>
			public void setMode(MODE mode) {
				dl_btn_obj.SetActive((mode == MODE.DOWNLOAD) && true);
				del_btn_obj.SetActive(mode == MODE.DELETE && true);
			}
		}


		/// <summary>
		/// タイトル部のラベル.
		/// </summary>
		[SerializeField] private UILabel		m_title_lbl;
		/// <summary>
		/// 音声.
		/// </summary>
		[SerializeField] private SOUND_GROUP	m_sound_grp;
		/// <summary>
		/// ムービー.
		/// </summary>
		[SerializeField] private MOVIE_GROUP	m_movie_grp;

		/// <summary>
		/// 確認ウィンドウ.
		/// </summary>
		private CmnWindow02 	m_confirm_window;



		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake() {
			base.Awake();

			// 確認ウィンドウを生成
			if(m_confirm_window == null) {
				// Until this callback runs m_confirm_window is null, so the button handlers return
				// early; the window is created once per instance and kept hidden until needed.
				UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C ,Global.LAYER.N_TOP, delegate(GameObject go) {
					if( go == null )
					{
						return;
					}

					// 生成した情報ウィンドウを取得
					m_confirm_window = go.GetComponent<CmnWindow02>();
					if( m_confirm_window == null )
					{
						//取得に失敗したら生成したウィンドウを破棄
						Destroy(go);
						return;
					}

					// 名前を変えておく
					go.name = "OptionDLConfirmWindow";

					// 位置を調整しておく
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z - 100.0f);

					// 文言をセットする
					m_confirm_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.OPTION, 2, 10));
					// Button captions are set once here; each handler changes only the body text.
					m_confirm_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
					m_confirm_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));

					m_confirm_window.SetAutoClose(true);

					// 最後に隠しておく.
					go.SetActive(false);

					return;
				}, this);
			}
		}

		/// <summary>
		/// ウィンドウを開いた時に必ず呼ばれる関数.
		/// </summary>
		protected override void DoOpen() {
			// Refreshing on each open keeps the sizes and buttons current.
			update();
		}


		/// <summary>
		/// 閉じるボタン.
		/// </summary>
		private void onCloseBtn(GameObject go) {
			// 閉じる
			base.Close();
		}

		/// <summary>
		/// サウンドDLボタン.
		/// </summary>
		private void onSoundDLBtn(GameObject go) {
			// 生成して情報をセットしているか
			if(m_confirm_window == null) {
				// Presses before the confirmation window exists, or while it is showing, are
				// ignored.
				return;
			}
			// 表示してるか
			if(m_confirm_window.IsOpen) {
				return;
			}

			m_confirm_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.OPTION, 2, 11));
			// All four buttons share this confirmation window, so earlier actions are cleared
			// first; without this, one confirm would also run the actions added by previous
			// presses.
			m_confirm_window.ClearButtonFunc();
			m_confirm_window.onLeftButtonFunc += () => {
				// Confirming the sound download switches the sound mode to ALL; the delete button
				// switches it to EASY instead.
				ServiceLocator<SoundMgr>.instance.download4ChangeMode(SoundMgr.DOWNLOAD_SOUND_MODE.ALL);

				// A pending scene change (next scene id other than -1) means the player has left,
				// so this window is not refreshed.
				if(TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_NULL) {
					// オプションを抜けていたら何もしない.
					return;
				}

				update();
			};
			m_confirm_window.Open();
		}

		/// <summary>
		/// サウンド削除ボタン.
		/// </summary>
		private void onSoundDelBtn(GameObject go) {
			// 生成して情報をセットしているか
			if(m_confirm_window == null) {
				return;
			}
			// 表示してるか
			if(m_confirm_window.IsOpen) {
				return;
			}

			m_confirm_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.OPTION, 2, 12));
			m_confirm_window.ClearButtonFunc();
			m_confirm_window.onLeftButtonFunc += () => {
				ServiceLocator<SoundMgr>.instance.download4ChangeMode(SoundMgr.DOWNLOAD_SOUND_MODE.EASY);

				if(TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_NULL) {
					// オプションを抜けていたら何もしない.
					return;
				}

				update();
			};
			m_confirm_window.Open();
		}

		private void onMovieDLBtn(GameObject go) {
			// 生成して情報をセットしているか
			if(m_confirm_window == null) {
				return;
			}
			// 表示してるか
			if(m_confirm_window.IsOpen) {
				return;
			}

			m_confirm_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.OPTION, 2, 11));
			m_confirm_window.ClearButtonFunc();
			m_confirm_window.onLeftButtonFunc += () => {
				// Movie download and delete work the same way through MovieMgr, with ALL for
				// download and EASY for delete.
				TSingleton<MovieMgr>.instance.download4ChangeMode(MovieMgr.DOWNLOAD_MOVIE_MODE.ALL);

				if(TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_NULL) {
					// オプションを抜けていたら何もしない.
					return;
				}

				update();
			};
			m_confirm_window.Open();
		}

		/// <summary>
		/// ムービー削除ボタン.
		/// </summary>
		private void onMovieDelBtn(GameObject go) {
			// 生成して情報をセットしているか
			if(m_confirm_window == null) {
				return;
			}
			// 表示してるか
			if(m_confirm_window.IsOpen) {
				return;
			}

			m_confirm_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.OPTION, 2, 12));
			m_confirm_window.ClearButtonFunc();
			m_confirm_window.onLeftButtonFunc += () => {
				TSingleton<MovieMgr>.instance.download4ChangeMode(MovieMgr.DOWNLOAD_MOVIE_MODE.EASY);

				if(TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_NULL) {
					// オプションを抜けていたら何もしない.
					return;
				}

				update();
			};

			m_confirm_window.Open();
		}


		private void update() {

			m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.OPTION, 2, 0);

			// サウンド
			{
				// ファイルサイズ.
				float size_mb	= TSingleton<CPKMgr>.instance.getDownloadFilesSize(ServiceLocator<SoundMgr>.instance.getDownloadCandidateNameList(SoundMgr.DOWNLOAD_SOUND_MODE.ALL));
				// The size covers the ALL candidate list whatever the current mode, and the mode
				// comes only from isUpdateSoundCpk: true offers download, false offers delete.
				bool isUpdateCpk = ServiceLocator<SoundMgr>.instance.isUpdateSoundCpk();
				m_sound_grp.size_lbl.text		= StrTable.format(StrTable.MAIN_ID.OPTION, 2, 1, size_mb);

				// 必要な操作をセット.
				MODE setMode = (isUpdateCpk == true) ? MODE.DOWNLOAD : MODE.DELETE;
				m_sound_grp.setMode(setMode);
			}

			// ムービー
			{
				// ファイルサイズ.
				float size_mb	= TSingleton<CPKMgr>.instance.getDownloadFilesSize(TSingleton<MovieMgr>.instance.getSphrMovieList());
				// The movie size comes from getSphrMovieList, and the mode from
				// MovieMgr.isUpdateCpk with the same rule that true offers download.
				bool isUpdateCpk = TSingleton<MovieMgr>.instance.isUpdateCpk();
				m_movie_grp.size_lbl.text		= StrTable.format(StrTable.MAIN_ID.OPTION, 2, 1, size_mb);

				// 必要な操作をセット.
				MODE setMode = (isUpdateCpk == true) ? MODE.DOWNLOAD : MODE.DELETE;
				m_movie_grp.setMode(setMode);
			}
		}
	}
}

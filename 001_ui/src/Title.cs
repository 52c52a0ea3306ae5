/*
 * Drives the title scene as a small state machine held in `status`. It goes from loading to logo
 * animations, then to the touch-to-start screen, then to login and patch download, and finally to
 * the game-server connection. `Awake` and `PostStart` reset the file, patch, download and login
 * managers so that every visit to the title starts from empty state. `notifyUpdateDisplay` sets
 * the INIT state, and `OnUpdate` calls `TitleStart` once sound is ready. A start tap runs
 * `AuthCheck`, whose server result picks a new-game or continue dialog, a platform-transfer
 * dialog, a refund notice or a direct `Login`. `onLogin` stores the UUID, configures SmartBeat,
 * then either fetches the patch list or connects right away. Patch callbacks end in
 * `StartConnect`, or in `onUpdateFailed`, which returns to the title screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartBeat;


// *** TitleScene(SceneName : "Title") のオブジェクトにアタッチされるスクリプト ***
/// <summary>
/// TitleScene.
/// </summary>
public class Title : TSceneBaseBehaviourSingleton<Title>
{
	/// <summary>
	/// Read in `PostStart` only in debug builds. When it is set and patch download is disabled, the
	/// stored intro step is forced to 5. When patch download is enabled, the flag is cleared
	/// instead.
	/// </summary>
	public static bool ms_create_new_id = false;
	public static bool ms_skip_tutorial = false;
	public static bool ms_force_patch_download = false;

	#region フィールド

	/// <summary>
	/// Logo objects shown one after another before the title. Element 0 is started by `TitleStart`
	/// or `restart`. `skipLogo` advances through the rest using `logo_count`.
	/// </summary>
	[SerializeField] private GameObject[] Title_Logo;
	[SerializeField] private GameObject Title_Connect;
	/// <summary>
	/// Replaced in `Awake` by the asynchronously loaded "Title_TitleBase" prefab once it arrives.
	/// The serialized object is destroyed at that point.
	/// </summary>
	[SerializeField] private GameObject Title_TitleBase;
	[SerializeField] private GameObject Title_Touch_Screen;
	[SerializeField] private GameObject Title_Btn_Bridge;
	/// <summary>
	/// Shown and hidden together with the touch-to-start prompt by `setTouchScreen`, so it is only
	/// available while the title accepts input.
	/// </summary>
	[SerializeField] private GameObject resource_repair_btn;
	[SerializeField] private UILabel app_ver_label;
	[SerializeField] private UILabel inviteID_label;

	private bool is_new_game = false;
	private TitleStatus status;

	private ui.cmn.CmnWindow02 patch_all_delete_window;
	private ui.cmn.CmnWindow01 patch_all_deleting_window;

	/// <summary>
	/// Static copy of `Title_Btn_Bridge`, set in `PostStart`, so that the static `setUIComponents`
	/// can reach it. `OnDestroy` destroys it and clears it to null.
	/// </summary>
	public static GameObject s_Title_Btn_Bridge;
	public string Guid = string.Empty;

	/// <summary>
	/// Static, so its value outlives this scene object. `TitleStart` and `onUpdateFailed` set it to
	/// true, `saveUUID` sets it to false, and `restart` takes the value passed in.
	/// </summary>
	public static bool is_bridge = false;
	/// <summary>
	/// Index into `Title_Logo` of the logo currently playing. It reaches `Title_Logo.Length` once
	/// every logo is done.
	/// </summary>
	private int logo_count = 0;
	/// <summary>
	/// Id of the quit dialog last opened by `notifyBack`, or -1 before the first one. It is kept so
	/// that a repeated back press first dismisses the earlier dialog.
	/// </summary>
	private int last_dialog_id = -1;

	private static readonly string APP_VER_STRING_FORMAT = "Ver.{0}";
	#endregion

	/// <summary>タイトル状態</summary>
	private enum TitleStatus
	{
		/// <summary>
		/// Default value of `status`. No branch of `OnUpdate` handles it, and taps are ignored
		/// until `notifyUpdateDisplay` moves the state to INIT.
		/// </summary>
		LOADING = 0,			//!< 初期化前
		INIT = 1,               //!< 初期化
		LOGO,                   //!< ロゴ
        TITLE,                  //!< タイトル
        GAME_LOGIN,             //!< ゲームログイン
        DOWNLOAD_DATA,          //!< データDL中
        CONNECT,                //!< ゲーム接続
        BRIDGE_LOGIN,           //!< 引き継ぎログイン
	};

	////////////////
	// 特殊処理系 //
	// 関数名OK状態//
	////////////////

	#region 特殊処理系 関数名OK状態

	public string StoreUrl {
		// Chooses one of two store pages based on the `galbelia` setting. `NewVersionConfirm`
		// opens it when the player accepts the update prompt.
		get {
			if (SettingsMgr.Current.settings.galbelia) {
				return "http://store.example/sp/site/top";
			}
			return "https://play.google.com/store/apps/details?id=com.example.cardgame";
		}
	}

	/// <summary>
	/// 古いタイトルベースのバンドルを削除します
	/// </summary>
	private static void ClearOldTitleBase(string bundle_name)
	{
		// Deletes the cached title-base bundle file only when the app version stored in
		// `PlayerPrefs` differs from the running one, or is missing. The new version is then
		// recorded so that the deletion happens once per version. For example, with "1.0" saved
		// and "1.1" running, the file is removed and "1.1" is stored. A second launch of "1.1"
		// skips both steps.
		const string TitleVersionKey = "TitleVersionKey";
		var savedVersion = PlayerPrefs.GetString(TitleVersionKey);
		if (string.IsNullOrEmpty(savedVersion) || savedVersion != AppInfo.GetVersionName())
		{
			var old_title_base = System.IO.Path.Combine(FileLoader.INSTALL_DIR, bundle_name);

			// 古いバンドルデータを削除する
			if (System.IO.File.Exists(old_title_base))
			{
				System.IO.File.Delete(old_title_base);
			}

			// 保存しているバージョンに更新
			PlayerPrefs.SetString(TitleVersionKey, AppInfo.GetVersionName());
		}
	}

	protected override void Awake()
	{
		// Clears the file loader's caches, local storage, catalog and source URL. The source URL
		// is set to null, so later loads start without a server address until the patch flow
		// supplies one. Old title bundles are pruned only when a FileLoader exists and the catalog
		// knows the asset. The patch system and download manager are reset only if they already
		// exist. The freshly loaded title base then replaces the serialized one.
		base.Awake();

        var file_loader = ServiceLocator<FileLoader>.Instance;
        if(file_loader != null){
			file_loader.clearAllCache();
			file_loader.ClearLocalStorage();
			file_loader.clearCatalog();
			file_loader.setSourceURL(null);

			var asset_info = file_loader.catalog.GetAssetInfo(FileLoader.modifyAssetName(UIMgr.getAssetPath("Title_TitleBase")));
			if(asset_info != null){
				ClearOldTitleBase(asset_info.bundle_name);
			}
		}

		var patch_system = ServiceLocator<PatchSystem>.instanceNoCreate;
		if (patch_system != null) {
			patch_system.reset();
		}

		DownloadMgr download_mgr = TSingleton<DownloadMgr>.Instance;
		if (download_mgr != null)
		{
			download_mgr.release();
		}

		UIMgr.create2DAsync(
			"Title_TitleBase"
			, Global.ANCHOR.C
			, Global.LAYER.N
			, (GameObject obj) => {
				if (obj != null)
				{
					GameObject.Destroy(Title_TitleBase);
					Title_TitleBase = obj;
				}
			}
			, null
		);
	}

	protected override System.Collections.IEnumerator PreStart()
	{
		// ロゴのアトラスに使う仕込み
		for (int i = 1; i < Title_Logo.Length; i++)
		{
			Title_Logo[i].SetActive(true);
			Title_Logo[i].GetComponentInChildren<WidgetChildColorChange>().updateWidgetList(false, false);
			Title_Logo[i].SetActive(false);
		}

		// Subscribes `onRenditionEnd` to the scene manager. `OnDestroy` removes the same handler,
		// so the two must stay paired.
		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback += onRenditionEnd;

		yield return null;
	}

	protected override System.Collections.IEnumerator PostStart()
	{
		// Resets game and login state before anything on the title can start a login.
		GameMgr.Instance.initialize();

		LoginMgr.Current.clear();

		//iOSで最初から書けないと許可を得られないので、あらかじめ許可を得るようにする(Android)
		bool force_alert = false;
		// The `PermissionRequested` flag makes the alert forced only on the very first launch. It
		// is saved immediately, so later launches pass `force_alert` as false.
		if (PlayerPrefs.GetInt("PermissionRequested", 0) == 0)
		{
			force_alert = true;
			PlayerPrefs.SetInt("PermissionRequested", 1);
			PlayerPrefs.Save();
		}
		PermissionRequester.requestPermission(
			PermissionRequester.PermissionName.GET_ACCOUNTS,
			StaticStrTable.format(StaticStrTable.MAIN_ID.SYSTEM, 20, 0),
			force_alert,
			(bool granted) => { 
				/* PermissionRequester.requestPermission() は引数 callback でnullでない値が渡されると、
				* 第三引数 is_alert_force の値にかかわらず、
				* 許可を得ていないときはダイアログを表示してしまうが、今回はアラートが邪魔なので表示させないようにするため
				* 渡している */
				Debug.Log("GET_ACCOUNTS : " + granted);
		});

		s_Title_Btn_Bridge = Title_Btn_Bridge;

		{
			// The invite ID is shown in three groups of three characters, so any non-empty ID must
			// be at least 9 characters long or `Substring` throws. For example, "123456789"
			// becomes "123,456,789" before it is placed in the label text.
			string id_str = SaveDataMgr.Instance.getInviteID();

			if (!string.IsNullOrEmpty(id_str))
			{
				string id = string.Format(
					"{0},{1},{2}",
					id_str.Substring(0, 3),
					id_str.Substring(3, 3),
					id_str.Substring(6, 3)
				);

				inviteID_label.text = StaticStrTable.format(StaticStrTable.MAIN_ID.TITLE, 00, 20, id);
			}
			else
			{
				inviteID_label.text = string.Empty;
			}
		}

		var dl_mgr = DownloadMgr.Instance;
		// This branch runs only when no download is active but the patch system still reports an
		// update in progress. In that case the intro's progress bar and the `IntroMgr` are
		// removed, the patch system is reset, and the intro step is set back to 1.
		if (dl_mgr != null && !dl_mgr.is_downloading)
		{
			var patch_system = ServiceLocator<PatchSystem>.instanceNoCreate;
			if (patch_system != null && patch_system.isUpdating())
			{
				if (ServiceLocator<IntroMgr>.Instance != null)
				{
					ServiceLocator<IntroMgr>.Instance.destroyProgressBar();
					ServiceLocator<IntroMgr>.delete();
				}

				patch_system.reset();
				PlayerPrefs.SetInt(AES2.EncryptRJ256("intro_main_step"), 1);
			}
		}

		WebMgr webmgr = WebMgr.Instance;
		if (webmgr != null)
		{
			webmgr.closeWeb();
		}

		// Empties the card warehouse on every entry to the title scene.
		CardWarehouseMgr.Instance.clear();

		if (Debug.isDebugBuild && Title.ms_skip_tutorial)
		{
			if (!SettingsMgr.Instance.settings.download_patch)
			{
				PlayerPrefs.SetInt(AES2.EncryptRJ256("intro_main_step"), 5);
			}
			else
			{
				Debug.LogWarning("skip_tutorial Flag Exchanged False!!");
				Title.ms_skip_tutorial = false;
			}
		}
		yield return null;
	}

	// Update is called once per frame
	protected override void OnUpdate()
	{
		// Only three states need per-frame work. INIT waits for sound to be ready. LOGO advances
		// once the current logo's display animation stops. In TITLE the check finds the intro
		// animation finished, but no action follows.
		switch (status)
		{
		case TitleStatus.INIT:
			if (isAppStandby()){
				TitleStart();
			}
			break;
		case TitleStatus.LOGO:
			// `logo_count` must still be a valid index here. `skipLogo` sets the state to TITLE at
			// the same moment the count reaches the array length, so this branch never runs with
			// an out-of-range index.
			if (Title_Logo[logo_count].GetComponent<Animation>().IsPlaying("Title_Logo_Disp_00") == false)
			{
				skipLogo();
			}
			break;
		case TitleStatus.TITLE:
			if (Title_TitleBase.GetComponent<Animation>().IsPlaying("Title_MainLogo_In_00") == false)
			{

			}
			break;
		}
	}

	/// <summary>
	/// Handles the device back action by asking whether to quit. Any quit dialog still open is
	/// dismissed first, so repeated presses never stack dialogs. The button labels are set before
	/// the dialog is shown, and only a positive answer calls `Application.Quit`.
	/// </summary>
	public override void notifyBack()
	{
		if( last_dialog_id >= 0){
			DialogManager.Instance.DissmissDialog(last_dialog_id);
		}

		DialogManager.Instance.SetLabel(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 0),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 10),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 12)
		);

		last_dialog_id = DialogManager.Instance.ShowSelectDialog(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.SYSTEM, 10, 0),
			(bool a) => {
				if (a) {
					Application.Quit();
				}
			}
		);
	}

	/// <summary>
	/// Destroys the shared bridge button and unsubscribes the rendition callback added in
	/// `PreStart`. This stops a later scene from calling into this destroyed instance.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (s_Title_Btn_Bridge != null)
		{
			Destroy( s_Title_Btn_Bridge);
			s_Title_Btn_Bridge = null;
		}

		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback -= onRenditionEnd;
	}

    public void returnToStart()
    {
        // A missing or empty encrypted UUID in `PlayerPrefs` means no account has been saved yet.
        // Only in that case is the title restarted with the bridge option on.
        bool toNew = string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid)));
        restart(TitleStatus.TITLE, toNew);
    }

	#endregion


	////////////////
	// ボタン系   //
	// 関数名OK状態//
	////////////////

	#region ボタン系 関数名OK状態

	/// <summary>
	/// タイトル画面をタッチした際の処理
	/// </summary>
	private void OnClick()
	{
		// Taps are ignored until the title has left LOADING and INIT. Past that point every tap
		// plays the sound effect, but only the LOGO state acts on it, by skipping the current
		// logo.
		switch( status){
		case TitleStatus.LOADING:
		case TitleStatus.INIT:
			return;
		}

		{
			SoundMgr soundMgr = ServiceLocator<SoundMgr>.Instance;
			if (soundMgr != null)
			{
				soundMgr.playSE(1001000, 1f, 0f);
			}
		}

		switch( status){
		case TitleStatus.LOGO:		{	skipLogo();			}break;
		case TitleStatus.TITLE:		{						}break;
		case TitleStatus.GAME_LOGIN:{						}break;
        case TitleStatus.DOWNLOAD_DATA: { } break;
        case TitleStatus.CONNECT:	{						}break;
        case TitleStatus.BRIDGE_LOGIN: { } break;
        }
	}

	/// <summary>
	/// ロゴアニメーションスキップ
	/// </summary>
	private void skipLogo()
	{
		// Stops and hides the current logo, then either plays the next one or, after the last
		// logo, switches to TITLE. For example, with 3 logos, calls from index 0 and 1 play logos
		// 1 and 2. The call from index 2 raises the count to 3, which shows the title base, the
		// version labels and the touch prompt.
		Title_Logo[logo_count].GetComponent<Animation>().Stop();
		Title_Logo[logo_count].SetActive(false);

		logo_count++;
		if (logo_count < Title_Logo.Length)
		{
			Title_Logo[logo_count].SetActive(true);
			Title_Logo[logo_count].GetComponent<Animation>().Play();
		}
		else
		{
			status = TitleStatus.TITLE;

			Title_TitleBase.SetActive(true);
			Title_TitleBase.GetComponent<Animation>().Play();

			setActiveVersionText( true);

			setTouchScreen(true);

			setUIComponents(is_bridge);
		}
	}

	/// <summary>
	/// ブリッジページの起動をします
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnOpenBridgeWeb(GameObject go)
	{
		// Opens the server-provided transfer registration page in the in-app web view. Nothing
		// happens before INIT has passed, when no login UUID is set, when the server URL is empty,
		// or on a platform outside the listed ones.
		switch( status){
		case TitleStatus.LOADING:
		case TitleStatus.INIT:
			return;
		}

		//ログインユーザー情報チェック
		if (string.IsNullOrEmpty(SettingsMgr.Current.settings.login_uuid))
		{
			Dbg.LogWarning("BridgeURL::Open Failed! UUID is null or empty");
			return;
		}

		switch(Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WebGLPlayer:
			// サーバーよりURLを取得
			string url = SettingsMgr.Instance.bridgeRegisterUrl;
			if (!string.IsNullOrEmpty(url))
			{
				WebMgr.Instance.openWeb( url , false);
			}
			break;

		default:
			Dbg.LogWarning("BridgeURL::Open Failed! ");
			break;
		}
    }

	private void SelectNewGameOrContinue()
	{
		// Choice1 leads to a confirmation of starting a new game, which calls `Login`. Choice2
		// leads to the explanation of the transfer code and then to the choice of transfer method.
		// The window is closed before either path continues.
		ui.cmn.CmnWindowTransfer02Ex.OpenSelectNewGameOrContinue(
			(ui.cmn.CmnWindowTransfer02 a, ui.cmn.CmnWindowTransfer02.Choices choice) => {
				a.Close();
				switch (choice)
				{
					case ui.cmn.CmnWindowTransfer02.Choices.Choice1:
						NewGameReconfirm();
						break;			
					case ui.cmn.CmnWindowTransfer02.Choices.Choice2:
						ShareCodeNotes();
						break;
				}
			}
		);
	}

	/// 初期化して引き継ぎ
	private void NewGameReconfirm()
	{
		DialogMgr.Instance.openTwoBtnDialog(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 0),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 7), // 「開始してよろしいですか？」
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 17),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11),
			Login,
			null,
			null,
			null,
			true,
			Global.LAYER.N
		);
	}

	// 引き継ぎコード説明
	private void ShareCodeNotes()
	{
		// Either button press of the scroll dialog leads on to `SelectContinueType`. The remaining
		// callbacks are passed as null.
		DialogMgr.Instance.openTwoBtnScrollDialog(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 6),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 7),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 8),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 1, 9),
			() => { SelectContinueType(); },
			null,
			null,
			null
		);
	}

	// 引き継ぎUserID入力
	private void InputContinueUserId()
	{
		ui.cmn.CmnWindowTransfer04Ex.OpenShareCodeInput(
			(ui.cmn.CmnWindowTransfer04 a, string inviteID, string shareCode) => {
				var IDInputWindow = a;
				// The input is checked in order: the user ID length against `Const.INVITEID_MAX`,
				// then the code length against `Const.SHARE_CODE_LEN`. The first mismatch shows an
				// error naming the field and its required digit count, and the window stays open.
				// Only when both lengths match is the code verified on the server. On success the
				// window closes and `AuthCheck` runs again.
				if (inviteID.Length != Const.INVITEID_MAX) {
					string tag = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 4); // ユーザーID
					string errorString = StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 0, 8, // {0}は{1}ケタで入力してください
						tag, Const.INVITEID_MAX);
					DialogMgr.Instance.openErrorDialogDefault(errorString, DialogMgr.ERROR_DIALOG_CB.CLOSE);
					return;
				} else if (shareCode.Length != Const.SHARE_CODE_LEN) {

					string tag = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 5); // 引き継ぎコード
					string errorString = StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 0, 8, // {0}は{1}ケタで入力してください
						tag, Const.SHARE_CODE_LEN);
					DialogMgr.Instance.openErrorDialogDefault(errorString, DialogMgr.ERROR_DIALOG_CB.CLOSE);
					return;
				} else {
					LoginMgr.Instance.VerifyShareCode(
						shareCode,
						inviteID,
						(LoginMgr.VerifyRecv recv) => {
							IDInputWindow.Close();
							AuthCheck();
						},
						OnError);
				}
			});
	}

	private void SelectContinueType()
	{
		// Choice1 opens the bridge web page. Choice2 opens the user ID and transfer code input.
		ui.cmn.CmnWindowTransfer02Ex.OpenSelectContinueType(
			(ui.cmn.CmnWindowTransfer02 a, ui.cmn.CmnWindowTransfer02.Choices choice) => {
				a.Close();
				switch (choice)
				{
				case ui.cmn.CmnWindowTransfer02.Choices.Choice1:
					OnOpenBridgeWeb(null);
					break;			
				case ui.cmn.CmnWindowTransfer02.Choices.Choice2:
					InputContinueUserId();
					break;
				}
			}
		);
	}


	#endregion

	/// <summary>
	/// 連携態勢
	/// </summary>
	
	////////////////////////////////////
	// 連携態勢 関数名OK状態            //
	////////////////////////////////////

	#region 連携態勢 関数名OK状態

	private void SelectPlatformConfirm(string user_name, int user_lv, AUTH_SELECT_PLATFORM[] select_platforms)
	{
		// The arguments are copied into locals that the button lambda captures. The later picker
		// receives exactly these values.
		string username = user_name;
		int level = user_lv;
		var platforms = select_platforms;

		DialogMgr.Instance.openOneBtnLargeDialog(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 9), // 機種変更
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 13), // OSをアップデートした際に表示
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2),
			() => { SelectPlatformPicker( username, level, platforms); },
			null,
			null,
			null
		);
	}

	private void SelectPlatformPicker(string user_name, int user_lv, AUTH_SELECT_PLATFORM[] select_platforms)
	{
		var platforms = select_platforms;
		string username = user_name;
		int level = user_lv;

		UIMgr.create2DAsync(
			"Cmn_WindowPicker"
			, Global.ANCHOR.C
			, Global.LAYER.N
			, (GameObject obj) => {
				if (obj == null) {
					return;
				}

				var window = obj.GetComponent<ui.cmn.CmnTextPickerWindow>();
				var selects = new List<AUTH_SELECT_PLATFORM>();

				// NONE is added when the server list lacks it, and it serves as the picker's
				// cancel entry. The list is then sorted by enum value, so picker index N maps to
				// `selects[N]`. Each text is looked up with the enum value as its string id.
				if (!Array.Exists(platforms, d => d == AUTH_SELECT_PLATFORM.NONE)) {
					selects.Add(AUTH_SELECT_PLATFORM.NONE);
				}
				selects.AddRange(platforms);
				selects.Sort();

				// Picking NONE returns without closing the window, because `autoClose` is set to
				// false below. Any other platform opens the final confirmation and closes the
				// picker.
				window.OnDecisionButtonFunc += (int index) => {

					var selected = selects[index];

					// キャンセル
					if (selected == AUTH_SELECT_PLATFORM.NONE) {
						return;
					}

					SelectedPlatformConfirm(username, level, selected);
					window.Close();
				};
				window.Initialize();

				string[] opts = selects.Select(f => {
					// 引き継ぎ選択肢テキスト
					return StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 3, (int)f);
				}).ToArray();
				window.OpenWithTextsAndIndex(opts, 0);
				window.autoClose = false;
				window.Open();
			}
			, null
		);
	}

	private void SelectedPlatformConfirm(string user_name, int user_lv, AUTH_SELECT_PLATFORM platform)
	{
		// The "yes" button sends the platform choice to the server and, on success, shows the
		// completion dialog. The "no" button goes straight back to `AuthCheck`, so the server
		// decides again what to offer.
		AUTH_SELECT_PLATFORM selected = platform;
		string selectedStr = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 3, (int)selected); // 引き継ぎ選択肢テキスト

		DialogMgr.Instance.openTwoBtnScrollDialog(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 9), // 機種変更
			StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 0, 11, // ユーザー名：{0}  ユーザーランク：{1}  {2}に引き継ぎしてよろしいですか？
				user_name,
				user_lv,
				selectedStr),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2),
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11),
			() => {
				// 「はい」
				LoginMgr.Instance.PaltformSelect(
					selected,
					(LoginMgr.PaltformSelectRecv recv) => {
						// 引き継ぎ完了
						SelectedPlatform();
					},
					OnError
				);
			},
			AuthCheck,
			null,
			null
		);
	}

	private void SelectedPlatform()
	{
		// Closing the completion dialog re-runs `AuthCheck`, so the login flow continues with the
		// transferred account.
		DialogMgr.Instance.openOneBtnDialog(
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 9), // 機種変更
			StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 12), // 引き継ぎを完了いたしました
			StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2),
			AuthCheck,
			null,
			null,
			null
		);
	}

    private void ShowRefund(int coin, string refund_url)
    {
        string url = refund_url;
        // Uses string 15 in browser-market builds and 14 otherwise, with the coin amount inserted.
        // The only button opens the refund page in the in-app web view.
        DialogMgr.Instance.openOneBtnDialog(
            StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 9),
            StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 0, SettingsMgr.Instance.settings.isBrowserMarket ? 15 : 14, new object[]{
                coin
            }),
            StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2),
            () => {
                WebMgr.Instance.openWeb(url , false);
            }
        );
    }

	/// <summary>
	/// Error Callback.
	/// </summary>
	/// <param name="code">Error Code.</param>
	/// <param name="message">Error Message.</param>
	private void OnError(int code, string message)
	{
		int err_code = code;
		// Shared error handler for server requests. -5 switches to the download scene in
		// maintenance mode. -8 shows the new-version prompt. Every other code shows the server
		// message in a closable error dialog.
		switch (err_code)
		{
			case -5:
				// メンテナンス
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, 0, (long)Download_Wait.MODE.MAINTENANCE);
				break;
			case -8:
				// 新バージョン
				NewVersionConfirm( err_code);
				break;
			default:
				DialogMgr.Instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				break;
		}
	}
	
	#endregion

	
	////////////////////////////////////
	// ログイン系   関数名OK状態      //
	////////////////////////////////////

	#region ログイン系 関数名OK状態

	private void AuthCheck()
	{
		// Asks the server what the account needs before logging in. NONE offers new game or
		// continue. SELECT_PLATFORM offers a device transfer. REFUND shows the refund notice. Any
		// other result logs in directly.
		LoginMgr.Instance.AuthCheck(
			(LoginMgr.AuthCheckRecv a) => {
				switch (a.check_result)
				{
				case AUTH_CHECK_RESULT.NONE:
					SelectNewGameOrContinue();
					break;
				case AUTH_CHECK_RESULT.SELECT_PLATFORM:
					SelectPlatformConfirm(a.user_name, a.lv, a.platforms);
					break;
				case AUTH_CHECK_RESULT.REFUND:
					ShowRefund(a.coin, a.refund_url);
					break;
				default:
					Login();
					break;
				}
			},
			OnError);
	}

	private void Login()
	{
		// Sets GAME_LOGIN and hides the touch prompt before the request is sent, so taps during
		// login fall through to nothing.
		status = TitleStatus.GAME_LOGIN;

		setTouchScreen(false);

		//login処理
		UUIDLogin();

	}

	/// <summary>
	/// PushButton.
	/// </summary>
	public void OnStartLogin()
	{
		switch (status)
		{
		case TitleStatus.LOADING:
		case TitleStatus.INIT:
			return;
		}

		// Tapping does nothing until a login UUID exists in the settings.
		if (!string.IsNullOrEmpty(SettingsMgr.Current.settings.login_uuid)) {
			AuthCheck();
		}
	}

	/// <summary>
	/// UUIDLogin.
	/// </summary>
	public void UUIDLogin()
	{

		// `onLogin` receives the result code once the login manager finishes.
		LoginMgr.Current.login(onLogin, true);
	}

	/// <summary>
	/// ゲーム接続
	/// </summary>
	public void StartConnect()
	{

		//タイトルゲーム接続
		LoginMgr.Current.connect(GameMgr.Instance.onConnect);

		// The status becomes CONNECT right after the connect request. Its result goes to
		// `GameMgr.onConnect`, not to this class.
		status = TitleStatus.CONNECT;
	}

	/// <summary>
	/// UI更新
	/// </summary>
	public override void notifyUpdateDisplay()
	{
		// Resets the display to INIT with every logo and the connect animation hidden. The title
		// starts now if sound is ready, and otherwise on the first `OnUpdate` that finds it ready.
		status = TitleStatus.INIT;

		foreach (GameObject logoObj in Title_Logo)
		{
			logoObj.SetActive(false);
		}
		Title_Connect.SetActive(false);

		if( isAppStandby()){
			TitleStart();
		}
	}

	/// <summary>
	/// 演出の終了通知(音無しの演出を含む)
	/// </summary>
	public void onRenditionEnd()
	{
		if (ScreenEffectMgr.Instance != null)
		{
			ScreenEffectMgr.Instance.clear();
		}
	}

	/// <summary>
	/// Display New Version Confirmation Dialog for WebGL 
	/// </summary>
	/// <param name="err_code"> Error Code </param>
	private void NewVersionConfirmWebGL(int err_code)
	{
		// Builds a two-button window at runtime. The left button reloads the web page through
		// JavaScript, and the right one closes the window and returns to the title. `err_code` is
		// not used in the body.
		UIMgr.create2DAsync(
			"Cmn_Window02"
			, Global.ANCHOR.C
			, Global.LAYER.N
			, (GameObject obj) => {
				if (obj == null) {
					return;
				}

				var window = obj.GetComponent<ui.cmn.CmnWindow02>();
				if (window == null) {
					return;
				}

				window.SetTitleText(StaticStrTable.format(StaticStrTable.MAIN_ID.INTRO, 10, 0));

				window.SetBodyText(StaticStrTable.format(StaticStrTable.MAIN_ID.LOGIN, 1, 8));

				window.SetLeftButtonText(StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2));
				window.onLeftButtonFunc += () => {

					// 差分DLが完了していなかったらイントロのやり直し状態にする
					if( PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) != 1){
						PlayerPrefs.DeleteKey(AES2.EncryptRJ256("intro_main_step"));
						PlayerPrefs.Save();
					}
					Application.ExternalEval("window.location.reload(true);");
				};

				window.SetRightButtonText(StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11));
				window.onRightButtonFunc += () => {

					window.Close();
					restart(TitleStatus.TITLE, false);
				};

				window.Initialize();
				window.Open();
			}
			, this
		);
	}

	/// <summary>
	/// Display New Version Confirmation Dialog
	/// </summary>
	/// <param name="err_code"> Error Code </param>
	private void NewVersionConfirm(int err_code)
	{
		// Message text comes from the LOGIN table using the negated error code as its id, so -8
		// looks up entry 8. Whether or not the player accepts and opens the store, the title is
		// restarted afterward.
		DialogManager.Instance.ShowSubmitDialog(
			string.Empty, 
            StaticStrTable.format(StaticStrTable.MAIN_ID.LOGIN, 1, -err_code),
			(bool ok) => {
				if( ok){
					Application.OpenURL(StoreUrl);
					// 差分DLが完了していなかったらイントロのやり直し状態にする
					if( PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) != 1){
						PlayerPrefs.DeleteKey(AES2.EncryptRJ256("intro_main_step"));
						PlayerPrefs.Save();
					}
				}
				restart(TitleStatus.TITLE, false);
			}
		);
	}

	/// <summary>
	/// login結果
	/// </summary>
	public void onLogin(int code)
	{
		int res_code = code;

		// Four outcomes are handled here. Success with a negative code is a server-side refusal,
		// split into maintenance, a -6 error, a new-version prompt, or a generic error, and each
		// of these returns. Success with a non-negative code saves the UUID and closes any web
		// view. Failure with a negative code shows a dialog and restarts the title. Failure with
		// any other code falls through to the setup below, the same as a success.
		if( LoginMgr.Current.is_login_success) {
			// 成功
			if( res_code < 0){
				// 失敗
				switch(res_code){
				case -5:
					{
						// メンテ中はマルチダウンロードしてもメンテの間はアプリ本編に入れないのでおすすめメニューの表示はしない
						TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, 0, (long)Download_Wait.MODE.MAINTENANCE);
					}break;
					
				case -6:
					{
						DialogMgr.Instance.openErrorDialogDefault( StaticStrTable.getString(StaticStrTable.MAIN_ID.LOGIN, 1, -res_code), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
						restart(TitleStatus.TITLE, false);
					}break;

				case -8:
					{
						NewVersionConfirm( res_code);
					}break;

				default:
					{
						DialogMgr.Instance.openErrorDialogDefault( StaticStrTable.getString(StaticStrTable.MAIN_ID.LOGIN, 1, -res_code), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
						restart(TitleStatus.TITLE, false);
					}break;
				}

				return;
			}else{
				saveUUID();

                WebMgr webmgr = WebMgr.Instance;
                if( webmgr != null){
                    webmgr.closeWeb();
                }
			}
		}else{
			// 失敗
			if( res_code < 0){
				// 失敗
				DialogManager.Instance.SetLabel(
					StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 0),
					StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 10),
					StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 12)
				);
				DialogManager.Instance.ShowSubmitDialog(
					StaticStrTable.getString(StaticStrTable.MAIN_ID.LOGIN, 1, -res_code),
					(bool a) => {
						Dbg.Log(StaticStrTable.getString(StaticStrTable.MAIN_ID.LOGIN, 1, -res_code));
					}
				);
				setTouchScreen(false);
				restart(TitleStatus.TITLE, false);
				return;
			}
		}

		// SmartBeat使用ID取得
		int i;
		string hash_src;

		hash_src = string.Empty;
		// Builds a fixed 16-character string one character per loop step. `org_str` below reads it
		// as eight two-character pairs.
		for (i = 0; i < 16; i++)
		{
			switch (i)
			{
				case 0:
					hash_src += '4';
					break;
				case 1:
					hash_src += 'b';
					break;
				case 2:
					hash_src += '6';
					break;
				case 3:
					hash_src += 'b';
					break;
				case 4:
					hash_src += '3';
					break;
				case 5:
					hash_src += '9';
					break;
				case 6:
					hash_src += '2';
					break;
				case 7:
					hash_src += 'f';
					break;
				case 8:
					hash_src += '4';
					break;
				case 9:
					hash_src += '2';
					break;
				case 10:
					hash_src += '5';
					break;
				case 11:
					hash_src += '0';
					break;
				case 12:
					hash_src += '3';
					break;
				case 13:
					hash_src += '5';
					break;
				case 14:
					hash_src += '6';
					break;
				case 15:
					hash_src += '8';
					break;
				default:
					break;
			}
		}

		// The SmartBeat key is followed by eight characters. Each one comes from a two-character
		// slice of `hash_src`: the first four slices are parsed as base 16 and the last four as
		// base 10. The UTF-8 bytes of the result are hashed with SHA-1. Its 20-byte digest becomes
		// a 28-character Base64 user ID, which is stored in `PlayerPrefs` and sent to SmartBeat.
		string org_str = string.Format(
			 "{0}{1}{2}{3}{4}{5}{6}{7}{8}",
			 GameMgr.Instance.smart_beat_key,          // SmartBeat提供の固定値
			 (char)Convert.ToInt32(hash_src.Substring(0, 2), 16),    // hash 16
			 (char)Convert.ToInt32(hash_src.Substring(2, 2), 16),    // hash 16
			 (char)Convert.ToInt32(hash_src.Substring(4, 2), 16),    // hash 16
			 (char)Convert.ToInt32(hash_src.Substring(6, 2), 16),    // hash 16
			 (char)Convert.ToInt32(hash_src.Substring(8, 2), 10),    // hash 10
			 (char)Convert.ToInt32(hash_src.Substring(10, 2), 10),   // hash 10
			 (char)Convert.ToInt32(hash_src.Substring(12, 2), 10),   // hash 10
			 (char)Convert.ToInt32(hash_src.Substring(14, 2), 10)    // hash 10
		);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(org_str);
		System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1Managed();
		string id16 = Convert.ToBase64String(sha1.ComputeHash(bytes));


		// SmartBeat
		if (SettingsMgr.Instance.settings.enable_smart_beat)
		{
			SmartBeat.SmartBeat.enable();
		}
		else
		{
			SmartBeat.SmartBeat.disable();
		}
		SmartBeat.SmartBeat.setUserId(id16);
		PlayerPrefs.SetInt("SmartBeat", SettingsMgr.Instance.settings.enable_smart_beat ? 1 : 0);
		PlayerPrefs.SetString("SmartBeatHashID", id16);
		PlayerPrefs.Save();

		// connectアニメーション開始
		Title_Connect.SetActive(true);
		Title_Connect.GetComponent<Animation>().Play("Title_Connect_Loop_00");

		// 入力受付停止
		setTouchScreen(false);
		// Input is frozen and the connect animation loops from here on. `onUpdateFailed` or
		// `restart` undo this.
		setUIComponents(false);

		// ダウンロード状態セット
		DownloadMgr.Instance.is_enable = false;

        if (CardMgr.Instance != null)
        {
			// サーバーからの取得をスキップする設定から戻す
        	CardMgr.Instance.release();
		}

		// With patch download on, an existing patch system gets the file loader's current source
		// URL. Otherwise a new one is created from the loader's catalog and URL. The patch list
		// request then continues in `onRecvPatchList`. With patch download off, the game connects
		// directly.
		if (SettingsMgr.Current.settings.download_patch)
		{
			// パッチデータ確認開始
			var file_loader = ServiceLocator<FileLoader>.Instance;
			var patch_system = ServiceLocator<PatchSystem>.instanceNoCreate;
			if (patch_system != null)
			{
				patch_system.setSourceURL(file_loader.sourceURL);
			}
			else
			{
				patch_system = ServiceLocator<PatchSystem>.instance;
				patch_system.initialize(file_loader.catalog, file_loader.sourceURL);
			}
			patch_system.requestPatchList(onRecvPatchList);
		}
		else
		{
			// ゲームサーバーに接続してゲームを開始
			StartConnect();
		}

		status = TitleStatus.DOWNLOAD_DATA;
	}

	/// <summary>
	/// パッチリスト取得コールバック
	/// </summary>
	/// <param name="success"> リスト取得状態 </param>
	public void onRecvPatchList(bool success)
	{
		bool result_code = success;
		if ( !result_code)
		{
			onUpdateFailed();
			return;
		}

		// Three-way result. 0 means container bundles must be downloaded. 1 means none are needed,
		// but tutorial bundles are pending and the initial download is incomplete. 2 means nothing
		// at all is pending. For example, with zero container bundles and `init_dl_complete` equal
		// to 1, the result is 2, the intro step stays unchanged, and the game connects.
		var patch_system = ServiceLocator<PatchSystem>.Instance;
		var baseBundleInfos = patch_system.getUpdateBundles( (int) PatchSystem.Category.CONTAINER);
		
		// DL対象があるかどうか
		int is_dl_necessary = 0;
		if (baseBundleInfos.Count == 0){
			is_dl_necessary = 1;
			if (PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1 || patch_system.getUpdateBundles( (int) PatchSystem.Category.TUTORIAL).Count == 0){
				// 差分もない
				is_dl_necessary = 2;
			}
		}

		if (is_dl_necessary != 2){
			// 更新がある場合はイントロからやりなおし
			if (0 < PlayerPrefs.GetInt(AES2.EncryptRJ256("intro_main_step"), -1)) {
				PlayerPrefs.SetInt(AES2.EncryptRJ256("intro_main_step"), 1);
				PlayerPrefs.Save();
			}
		}

		if (is_dl_necessary != 0)
		{// ベースパッチのダウンロードは不要
			// ゲームサーバーに接続してゲームを開始
			StartConnect();
		}
		else
		{// ベースパッチのダウンロードが必要
			// Downloads only the CONTAINER category. The result continues in `onRecvPatchData`,
			// and banners are hidden while the patch system reports an update in progress.
			patch_system.requestPatchData( (int) PatchSystem.Category.CONTAINER, onRecvPatchData);
			
			if( patch_system.isUpdating()) {
				// 更新が必要な場合は、バナーを表示させない
				App.Instance.is_hide_banner = true;
			}
		}
	}

	/// <summary>
	/// パッチデータ取得コールバック
	/// </summary>
	/// <param name="success"> データ取得状態 </param>
	public void onRecvPatchData( bool success)
	{
		bool result_code = success;

		if ( result_code)
		{
			// ゲームサーバーに接続してゲームを開始
			StartConnect();
		}
		else
		{
			onUpdateFailed();
		}
	}
	
	/// <summary>
	/// ダウンロート失敗などデータの最新情報取得できなかった場合に呼ばれる
	/// </summary>
	public void onUpdateFailed()
	{
		// Returns to the touchable title with the bridge option on and the connect animation
		// stopped. The player can then retry the start tap.
		status = TitleStatus.TITLE;

		setTouchScreen(true);

		is_bridge = true;
		setUIComponents(is_bridge);

		Title_Connect.GetComponent<Animation>().Stop();
		Title_Connect.SetActive(false);
	}
	#endregion


	/////////////////////////
	// その他関数 関数名OK //
	/////////////////////////

	#region その他関数 関数名OK

	/// <summary>
	/// その他関数
	/// OnApplicationFocus : フォーカス制御
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		Dbg.Log( "Title Focus :" + hasFocus);
		if( hasFocus){
			// A stored `iniesta_bridge` value of 1 re-enables the title's input when the app
			// regains focus. `OnApplicationPause` does the same on resume.
			var actFromBridge = PlayerPrefs.GetInt("iniesta_bridge", 0) == 1 ? true : false;

			if( actFromBridge){
				setTouchScreen(true);
				setUIComponents(is_bridge);
			}
		}
	}

	private void OnApplicationPause( bool pauseStatus)
	{
		Dbg.Log( "OnApplicationPause :" + pauseStatus);
		if( !pauseStatus){
			bool actFromBridge = PlayerPrefs.GetInt("iniesta_bridge", 0) == 1 ? true : false;

			if( actFromBridge){
				setTouchScreen(true);
				setUIComponents(is_bridge);
			}
		}
	}

	
	/// <summary>
	/// その他関数
	/// TitleStart
	/// </summary>
	private void TitleStart()
	{
		app_ver_label.text = string.Format( APP_VER_STRING_FORMAT, AppInfo.GetVersionName());

		// No saved UUID means a first launch. The first logo plays with input disabled and the
		// version labels hidden, and `UICamera.fallThrough` routes stray taps to this object's
		// `OnClick`. With a UUID saved, the logos are skipped and the title is shown directly.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid))) || !PlayerPrefs.HasKey(AES2.EncryptRJ256(Global.key_uuid)))
		{// NEWゲーム
			Title_Logo[0].SetActive(true);
			Title_Logo[0].GetComponent<Animation>().Play();

			status = TitleStatus.LOGO;
			logo_count = 0;

			// 初回起動時は引き継ぎ選択肢表示する
			is_bridge = true;

			// 入力受付停止
			setTouchScreen(false);
			setUIComponents(false);

			UICamera.fallThrough = this.gameObject;

			setActiveVersionText( false);


		}
		else
		{// 継続
            returnToStart();
        }
    }

    private void restart(TitleStatus next_status, bool bridge)
    {
		// Clears login state and the file catalog before switching state, so the next start tap
		// begins a fresh login and catalog fetch. The chosen state then decides which objects
		// animate. Both supported states end with input, the version labels and the touch prompt
		// enabled, and the connect animation hidden.
		LoginMgr.Current.clear();
		if(ServiceLocator<FileLoader>.Instance != null){
			ServiceLocator<FileLoader>.Instance.clearCatalog();
		}

        status = next_status;

        switch (status)
        {
            case TitleStatus.LOGO:
                Title_Logo[0].SetActive(true);
                Title_Logo[0].GetComponent<Animation>().Play();
                Title_TitleBase.SetActive(false);
                break;
            case TitleStatus.TITLE:
                Title_TitleBase.SetActive(true);
                Title_TitleBase.GetComponent<Animation>().Play();
                break;
            default:
                break;
        }
        is_bridge = bridge;
        setTouchScreen(true);
        setUIComponents(is_bridge);
        setActiveVersionText(true);

		Title_Connect.SetActive(false);
	}

	private bool isAppStandby()
	{
		var sound_mgr = ServiceLocator<SoundMgr>.Instance;
		// Reads the SoundMgr instance without a null check, so this assumes it exists by the time
		// INIT is polled.
		if( !sound_mgr.isStandBy()){
			return false;
		}

		return true;
	}

	/// <summary>
	/// uuidリセット
	/// </summary>
	private void resetUUID()
	{
		// Removes both the pending and the saved UUID keys, then creates a new GUID. It is stored
		// encrypted only under the pending key; `saveUUID` promotes it to the saved key after a
		// successful login. `PlayerPrefs.Save` is not called here.
		if (PlayerPrefs.HasKey( AES2.EncryptRJ256(Global.key_pre_uuid))) {
			PlayerPrefs.DeleteKey( AES2.EncryptRJ256(Global.key_pre_uuid));
		}

		if (PlayerPrefs.HasKey( AES2.EncryptRJ256(Global.key_uuid))) {
			PlayerPrefs.DeleteKey( AES2.EncryptRJ256(Global.key_uuid));
		}

		SettingsMgr.Current.settings.login_uuid = System.Guid.NewGuid().ToString();
		PlayerPrefs.SetString( AES2.EncryptRJ256(Global.key_pre_uuid), AES2.EncryptRJ256(SettingsMgr.Current.settings.login_uuid));
	}

	/// <summary>
	/// uuid保存
	/// </summary>
	private void saveUUID()
	{
		// PlayerPrefsに保存してなかったらuuidを保存しておく
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid))))
		{// NEW
			//標準起動で出来上がったUUIDを保存する
			if (!string.IsNullOrEmpty(SettingsMgr.Current.settings.login_uuid))
			{
				PlayerPrefs.SetString(AES2.EncryptRJ256(Global.key_uuid), AES2.EncryptRJ256(SettingsMgr.Current.settings.login_uuid));
				PlayerPrefs.DeleteKey(AES2.EncryptRJ256(Global.key_pre_uuid));
				PlayerPrefs.Save();
				is_bridge = false;

				Dbg.Log("Saved new UUID");
			}
		}
		else
		{
			Dbg.Log(" Saved uuid already!");
		}
	}

	/// <summary>
	/// The version and invite-ID labels are always shown or hidden together.
	/// </summary>
	private void setActiveVersionText( bool is_active)
	{
		app_ver_label.gameObject.SetActive( is_active);
		inviteID_label.gameObject.SetActive( is_active);
	}

	private void setTouchScreen(bool is_touch)
	{
		// The touch prompt's animation starts when the prompt is shown and stops when it is
		// hidden. The repair button follows the same flag.
		if (is_touch)
		{
			Title_Touch_Screen.SetActive(true);
			Title_Touch_Screen.GetComponent<Animation>().Play();

		}
		else
		{
			Title_Touch_Screen.SetActive(false);
			Title_Touch_Screen.GetComponent<Animation>().Stop();
		}

		resource_repair_btn.SetActive(is_touch);
	}

	private void OnPatchDeleteAll(GameObject go)
	{
		// The confirm window is created on the first tap and kept in a field. Later taps reopen
		// the same instance instead of loading another one.
		if (patch_all_delete_window == null)
		{
			UIMgr.create2DAsync(
				"Cmn_Window02", 
				Global.ANCHOR.C, 
				Global.LAYER.N,
				(GameObject  obj) => {
					if (obj == null) {
						return;
					}
					patch_all_delete_window = obj.GetComponent<ui.cmn.CmnWindow02>();
					if (patch_all_delete_window == null) {
						return;
					}
					patch_all_delete_window.SetTitleText(    StaticStrTable.getString(StaticStrTable.MAIN_ID.TITLE, 0, 0));
					patch_all_delete_window.SetBodyText(     StaticStrTable.getString(StaticStrTable.MAIN_ID.TITLE, 0, 1));
					patch_all_delete_window.SetLeftButtonText( StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2));
					patch_all_delete_window.SetRightButtonText(StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11));
					patch_all_delete_window.onLeftButtonFunc  += OnDecitionPatchDeleteAll;
					patch_all_delete_window.onRightButtonFunc += ()=>{
						patch_all_delete_window.Close();
					};
					patch_all_delete_window.Open();
				}
				,this
			);

		}
		else
		{
			patch_all_delete_window.Open();
		}
	}

	private void OnDecitionPatchDeleteAll()
	{
		// Closes the confirmation, then loads a progress window. Deletion starts only after the
		// window's open animation ends. CPK resources are reset, every downloaded file and the
		// catalog are removed, and the bridge, download-complete and intro-step keys are deleted.
		// The progress window then closes and destroys itself, and a completion message is shown.
		patch_all_delete_window.Close();
		UIMgr.create2DAsync(
			 "Cmn_Window01", 
			 Global.ANCHOR.C,
			 Global.LAYER.N,
			 (GameObject obj) => {
				 if (obj == null) {
					 return;
				 }
				patch_all_deleting_window = obj.GetComponent<ui.cmn.CmnWindow01>();
				patch_all_deleting_window.setMsg(    StaticStrTable.getString(StaticStrTable.MAIN_ID.TITLE, 0, 10));
				patch_all_deleting_window.endedOpenAnimationFunc += () => {
					CPKMgr.Instance.initCpkResources();
					if (ServiceLocator<FileLoader>.Instance != null)
					{
						ServiceLocator<FileLoader>.Instance.removeAllFiles();
						ServiceLocator<FileLoader>.Instance.clearCatalog();
					}

					PlayerPrefs.DeleteKey("iniesta_bridge");
					PlayerPrefs.DeleteKey(AES2.EncryptRJ256("init_dl_complete"));
					PlayerPrefs.DeleteKey(AES2.EncryptRJ256("intro_main_step"));
					PlayerPrefs.Save();

					patch_all_deleting_window.endedCloseAnimationFunc += () => {
						GameObject.Destroy(patch_all_deleting_window.gameObject);
						patch_all_deleting_window = null;
					};
					patch_all_deleting_window.Close();

					DialogMgr.Current.openErrorDialogDefault(StaticStrTable.getString(StaticStrTable.MAIN_ID.TITLE, 0, 11), DialogMgr.ERROR_DIALOG_CB.CLOSE);
				};
				patch_all_deleting_window.Open();
			}
			, this
		);

	}
	#endregion

    /// <summary>
    /// The argument does not change the result: if the shared bridge button still exists, it is
    /// deactivated.
    /// </summary>
    public static void setUIComponents(bool is_active=true)
    {
        if (s_Title_Btn_Bridge != null)
        {
            s_Title_Btn_Bridge.SetActive(false);
        }
    }
}

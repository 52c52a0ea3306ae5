/*
 * Runs the home screen: once the navi motion container has initialised it requests home data from
 * the server, and OnHomeShowReceive loads the Live2D navi model, banners and event info, then
 * starts a callback chain. The chain goes first-login greeting window (first login only), login
 * bonus executor, first-login follow-up window, quest executor, and finally OnEndedQuestProcess,
 * which starts the navi voice loop, opens the menu, re-enables background control and shows the FP
 * dialog or popups. The shared state is the playlist m_navi_message_list and its cursor
 * m_current_navi_behaviour_idx. addNaviEvent fills the playlist and shuffleLive2DMotion reorders
 * it with greetings kept in front. startBehaviourMotion plays the current entry, and
 * firstStartLive2DMotion and loopLive2DMotion advance the cursor on a repeating timer that
 * OnUpdate pauses while the web view is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ui.home;
using menu;
using tutorial;
using proto;
using scene;

/// <summary>
/// ホーム画面 ここから色々呼び出し
/// </summary>
public class Home : TSceneBaseBehaviourSingleton<Home>
{
	/// <summary>
	/// One playlist entry: no below zero makes startBehaviourMotion play a random motion from group
	/// name, and force_play picks the model's force priority instead of PLAY_PRIORITY_NORMAL.
	/// </summary>
	public class NaviMessageMotion
	{
		public NaviBehaviourID	id = NaviBehaviourID.Idle;
		public string 			name;
		public int 				no;
		public bool 			force_play = false;
	}

	/// <summary>
	/// PostStart casts SimpleSceneMgr.nowPageData to this enum, and the login flow compares
	/// nowPageData with FirstLogin, so the integer values are shared with whatever sets that page
	/// data.
	/// </summary>
	public enum NaviBehaviourID									// 挙動ID ※並び順に意味を持つのでなるべく手を加えないこと
	{
		Idle		= 0,										// アイドル
		FirstLogin,												// 初回ログイン
		ReLogin,												// 再ログイン
		Change,													// ナビ交換
		EventBattle,											// 緊急参戦・救援が発生している場合
		Friend,													// フレンドからリクエストがきている場合
		Story,													// 未読のメインストーリーがある場合
		SubStory,												// 未読のサブストーリーがある場合
		Present,												// 未受け取りプレゼントがある場合
		PresentLimit,											// 未受け取りの期限付きプレゼントがある場合
		SoundDL,												// ゲーム内音声未DL
		Chat,													// 雑談（時間帯に湧くやつ）
		TimeMessage,											// 時刻音声
		SaveDataError,											// セーブデータ読込失敗 (Home greets it as a re-login)
	}

	[SerializeField] private UnityEngine.Animation	live2d_anim;
	[SerializeField] private LAppModel	m_live2d_model;											// live2D再生用モデル
	/// <summary>
	/// Used as both the first delay and the repeat rate of InvokeRepeating, so with 15 seconds and
	/// six entries one pass through the playlist takes about 90 seconds.
	/// </summary>
	[SerializeField] private float		m_auto_speak_interval = 15.0f;							// 自動発話間隔(秒)
	
	private List<NaviMessageMotion>	m_navi_message_list = new List<NaviMessageMotion>();		// live2Dの挙動リスト
	/// <summary>
	/// Reset to 0 when it reaches Count; startBehaviourMotion ignores an index at or past Count
	/// instead of throwing.
	/// </summary>
	private int						m_current_navi_behaviour_idx;							// 挙動リストの現在の進行位置
	private ui.home.NaviCommentWindow		m_navi_first_msg_window = null;
	private proto.HomeShowReceiveData		m_home_receive_data = null;								// ホーム画面サーバ受信データ
	private GameObject						m_bg_obj = null;										// 背景オブジェクト
	private BackGroundControlManage			m_bg_control = null;									// 背景制御クラス
	private int								m_current_bg_id = 0;									// 現在の背景ID
	
	private LoginBonusExecutor				m_login_bonus_executor = new LoginBonusExecutor();		// ログインボーナスの実行ツール
	private QuestExecutor					m_quest_executor = new QuestExecutor();					// クエストの実行ツール

	/// <summary>
	/// -1 means no dialog; notifyBack dismisses the stored one before showing a new one so repeated
	/// back presses do not stack dialogs.
	/// </summary>
	private int							m_last_dialog_id = -1;						// バック遷移の際のダイアログ

	/// <summary>
	/// {0:d5} pads the id to five digits, e.g. 1000 gives "02_Map_Assets/Home/Home_01000/", and the
	/// asset path is this folder plus the BACKGROUND_NAME_FORMAT name.
	/// </summary>
	private static readonly string			BACKGROUND_PATH_FORMAT = "02_Map_Assets/Home/Home_{0:d5}/";
	private static readonly string			BACKGROUND_NAME_FORMAT = "hm_{0:d5}";
	/// <summary>
	/// Loaded by OnLoadBackgroundObj when the requested background asset comes back null.
	/// </summary>
	private static readonly int				BACKGROUND_DEFAULT_ID = 1000;				// background_idが-1だった場合に適用されるデフォルトID

	/// <summary>
	/// Priority for entries whose force_play is false; in addNaviEvent only Idle entries use it.
	/// </summary>
	private const int						PLAY_PRIORITY_NORMAL = 2;


	public QuestExecutor		questExecutor			{ get { return m_quest_executor; } }
	
	/// <summary>
	/// Reads m_bg_control, which is only assigned in PreStart, so this is meant for use after scene
	/// start.
	/// </summary>
	public bool isBgControlEnabled
	{
		get { return m_bg_control.enabled; }
		set { m_bg_control.enabled = value; }
	}

	//=========================================================================
	public void changeNaviID(int navi_id)
	{
		CancelInvoke("loopLive2DMotion");

		m_navi_message_list.Clear();
		m_current_navi_behaviour_idx = 0;
		m_live2d_model.Initialize(m_home_receive_data.user.navi_type, OnInitializedNaviChange);
	}

	//-------------------------------------------------------------------------
	public override void notifyBack()
	{
		if (m_last_dialog_id >= 0)
		{
			DialogManager.Instance.DissmissDialog(m_last_dialog_id);
		}
		DialogManager.Instance.SetLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
		// Answering yes goes back to the title through the error-dialog path; no just closes the
		// dialog.
		m_last_dialog_id = DialogManager.Instance.ShowSelectDialog(StrTable.getString(StrTable.MAIN_ID.SYSTEM, 10, 1), (bool result) => {
			if (result)
			{
				TSingleton<DialogMgr>.Instance.onErrorDialogGotoTitle(null);
			}
		});

	}

	//=========================================================================
	// クエスト演出の開始確認
	public void QuestCheckStart()
	{
		// Freezes background control and the voice timer while a quest presentation runs;
		// QuestCheckEnd undoes both and resumes the playlist from the current index.
		isBgControlEnabled = false;
		CancelInvoke("loopLive2DMotion");
	}
	
	// クエスト演出の終了確認
	public void QuestCheckEnd()
	{
		isBgControlEnabled = true;
	
		// ナビの再生
		firstStartLive2DMotion();
	}
	//=========================================================================

	//-------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}

	//-------------------------------------------------------------------------
	protected override IEnumerator PreStart()
	{
		// Cached for isBgControlEnabled.
		m_bg_control = gameObject.GetComponent<BackGroundControlManage>();

		yield return null;
	}

	protected override IEnumerator PostStart()
	{

		// The home request is sent from this callback, so the motion container is ready by the
		// time ExecLoginBonusProcess reads motion data from it.
		TSingleton<NaviWindowMotionContainer>.SafeInstance.initialize((bool is_success) => {
			// ホーム情報受信要求→ナビ画面のリソース読み込み後、取得したデータから下記処理が実行される→OnInitializedNavi
			GameMgr game_mgr			=			TSingleton<GameMgr>.Instance;
			game_mgr.HomeShowSend(OnHomeShowReceive);

			ExploreMgr exmgr			=			ServiceLocator<ExploreMgr>.Instance;
			if (exmgr != null)
			{
				exmgr.level_up_callback = null;
			}
		});

		// チュートリアルのロード
		TSingleton<TutorialMgr>.SafeInstance.initialize();

		// 初期化
		Global.TARGET_FRAME_RATE	=			30;

		// 初回ログインでユーザ作成済みならば
		// 新規作成ならばFirstLogin、再ログインならばReLogin
		SimpleSceneMgr s_mgr		=			TSingleton<SimpleSceneMgr>.Instance;
		// Only FirstLogin gets the first-login greeting and tracking event; every other page value
		// gets ReLogin. The greeting is queued before the model loads and is kept at the front
		// when OnInitializedNavi shuffles.
		NaviBehaviourID behaviourID	=			((NaviBehaviourID) s_mgr.nowPageData);
		switch (behaviourID)
		{
		case NaviBehaviourID.FirstLogin:
			addNaviEvent(NaviBehaviourID.FirstLogin);
			advertise.sdk.Advertise.trackEvent(advertise.sdk.Advertise.TrackingType.FIRST_LOGIN);
			break;
		default:
			addNaviEvent(NaviBehaviourID.ReLogin);
			break;
		}

		// ナビID切り替え
		menu.OptionWindow.OnChangeNaviIDFunc += changeNaviID;

		// キャッシュの全削除はデバッグメニューから行われるので、ここは例の対策
		FileLoader file_loader = ServiceLocator<FileLoader>.instance;
		if(file_loader != null)
		{
			GameMgr game_mgr			=		TSingleton<GameMgr>.Instance;
			// Clears appended download files when GameMgr flags it or bit 0 of enable_flag is set
			// (e.g. enable_flag 0x03 qualifies, 0x02 does not), then resets the stored option to
			// 0.
			if(game_mgr.IsCacheClear == true
			   || (game_mgr.GameOptionInfo.enable_flag & 0x01) == 0x01)
			{
				file_loader.removeAllAppendFiles();
				PlayerPrefs.SetInt("Option_iscacheclear", 0);
			}
		}

		// Stays disabled until OnEndedQuestProcess, so the background does not react during login
		// bonus and quest presentations.
		gameObject.GetComponent<BackGroundControlManage>().enabled = false;

		// バックスタック削除
		TSingleton<SimpleSceneMgr>.Instance.clearStack();

		// ホームにバトルが残っていることはありえない
		if(TSingleton<battle.BattlePluginMgr>.instanceNoCreate == null)
		{
			// The battle plugin is created in EXPLORE mode only when no instance exists yet.
			TSingleton<battle.BattlePluginMgr>.SafeInstance.initialize(BATTLE5_MODE.EXPLORE, true);
		}
		if(TSingleton<PvPMgr>.Instance != null)
		{
			TSingleton<PvPMgr>.Instance.release();
		}

		yield return null;
	}

	//-------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		// Pauses the model and voice timer while the web view is open. When it closes, the model
		// resumes and the timer restarts, but only if the model reports stopped, so the restart
		// happens once per pause.
		if (TSingleton<WebMgr>.SafeInstance.isOpen)
		{
			if (m_live2d_model.isStop() == false)
			{
				m_live2d_model.stop();
				CancelInvoke("loopLive2DMotion");
			}
		}
		else
		{
			if (m_live2d_model.isStop())
			{
				m_live2d_model.play();
				InvokeRepeating("loopLive2DMotion", m_auto_speak_interval, m_auto_speak_interval);
			}
		}
	}

	//-------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		// Undoes each subscription made in this class and releases the model, quest executor,
		// background object and battle plugin.
		TSingleton<SimpleSceneMgr>.Instance.rendition_end_callback -= firstStartLive2DMotion;

		if (m_live2d_model != null)
		{
			m_live2d_model.Release();
		}

		// ナビID切り替え
		menu.OptionWindow.OnChangeNaviIDFunc -= changeNaviID;

		if (TSingleton<GameMgr>.Instance != null)
		{
			TSingleton<GameMgr>.Instance.onNaviSelectReceiveCallback -= this.onNaviChangeCallback;
		}

		m_quest_executor.Release();

		if (m_bg_obj != null)
		{
			Destroy(m_bg_obj); m_bg_obj = null;
		}

		// 念のため　バトル解放
		if(TSingleton<battle.BattlePluginMgr>.Instance != null)
		{
			TSingleton<battle.BattlePluginMgr>.Instance.release();
		}

		base.OnDestroy();
	}

	// ホーム情報を受け取った時の処理
	private void OnHomeShowReceive(HomeShowReceiveData data)
	{
		//ナビJOB変更時にスクロール位置を補正するため、白エレメリアサーチをチェックするためのTowerIDをセット
		m_home_receive_data = data;
		// Stores the home response for the rest of the chain; every later step reads
		// m_home_receive_data.
		TSingleton<GameMgr>.Instance.TowerId = data.appear_towerid;

		//見習い報酬
		TSingleton<GameMgr>.Instance.RookieInfo = data.rookie_bonus != null ? data.rookie_bonus[0] : null;

		// ホーム画面の情報をセット
		TSceneBaseBehaviourSingleton<Menu>.Instance.SetRookie();

		// ナビ読み込み
		m_live2d_model.Initialize(m_home_receive_data.user.navi_type, OnInitializedNavi);

		// BannerCache is created and initialised on first use only; later visits reuse it.
		if (TSingleton<BannerCache>.instanceNoCreate == null) {
			TSingleton<BannerCache>.SafeInstance.Initialize();
		}
		//バナー設定
		TSingleton<BannerCache>.Instance.SetBannerData(data);

		//イベントページ情報設定
		if (TSingleton<EventPageMgr>.Instance == null) {
			// Passes the first home_event entry, or null when the list is absent; SafeInstance is
			// used when no manager exists yet.
			TSingleton<EventPageMgr>.SafeInstance.SetHomeEventInfo(data.home_event != null ? data.home_event[0] : null);
		} else {
			TSingleton<EventPageMgr>.Instance.SetHomeEventInfo(data.home_event != null ? data.home_event[0] : null);
		}

		TSceneBaseBehaviourSingleton<Menu>.Instance.SetTowerID();

		TSceneBaseBehaviourSingleton<Menu>.Instance.SetBanner();

		// ログインボーナス処理
		if(TSingleton<SimpleSceneMgr>.Instance.nowPageData == (int)Home.NaviBehaviourID.FirstLogin)
		{
			// First login shows the greeting window before the login bonus; any other entry goes
			// straight to the login bonus.
			ExecFirstLoginPreProcess();
		}
		else
		{
			ExecLoginBonusProcess();
		}
	}

	/// <summary>
	/// Queues one entry per pending notification only when its feature bit is set in
	/// unlock_feature_flag and the model has that index in the "navi" group. The indices checked
	/// here must match those in addNaviEvent. For example, friend_request_num 2, the FRIEND bit set
	/// and navi 6 playable queue Friend. The order of adds does not matter because the list is
	/// shuffled afterwards.
	/// </summary>
	private void SetupNaviBehaviourList(HomeNotificationInfo notification_info)
	{
		// バトル参加中イベント
		if (notification_info.is_boss_solo != 0 || notification_info.is_boss_multi != 0)
		{
			bool is_unlock		=		(notification_info.unlock_feature_flag & (long)NotificationLockFeature.BOSS_BATTLE) != 0;
			bool is_playable	=		m_live2d_model.isPlayableMotion("navi", 3);
			if (is_unlock && is_playable)
			{
				addNaviEvent(NaviBehaviourID.EventBattle);
			}
		}

		// フレンドからリクエストが来ている場合
		if (notification_info.friend_request_num != 0 && (notification_info.unlock_feature_flag & (long)NotificationLockFeature.FRIEND) != 0 && m_live2d_model.isPlayableMotion("navi", 6))
		{
			addNaviEvent(NaviBehaviourID.Friend);
		}

		// 未読のメインクエストがある場合
		if(notification_info.is_story_main != 0 && (notification_info.unlock_feature_flag & (long)NotificationLockFeature.QUEST) != 0 && m_live2d_model.isPlayableMotion("navi", 1))
		{
			addNaviEvent(NaviBehaviourID.Story);
		}

		// 未読のサブクエストがある場合
		if (notification_info.is_story_sub != 0 || notification_info.is_story_event != 0)
		{
			bool is_unlock		=		(notification_info.unlock_feature_flag & (long)NotificationLockFeature.SIDE_STORY) != 0;
			bool is_playable	=		m_live2d_model.isPlayableMotion("navi", 5);
			if (is_unlock && is_playable)
			{
				addNaviEvent(NaviBehaviourID.SubStory);
			}
		}

		// プレゼント未受け取りの場合
		if (notification_info.present_num != 0 && (notification_info.unlock_feature_flag & (long)NotificationLockFeature.PRESENT) != 0 && m_live2d_model.isPlayableMotion("navi", 7))
		{
			addNaviEvent(NaviBehaviourID.Present);
		}

		// 期間限定のプレゼント未受け取りの場合
		if (notification_info.is_present_limit != 0 && (notification_info.unlock_feature_flag & (long)NotificationLockFeature.PRESENT) != 0 && m_live2d_model.isPlayableMotion("navi", 2))
		{
			addNaviEvent(NaviBehaviourID.PresentLimit);
		}

		// ゲーム内音声未DL
		if (ServiceLocator<SoundMgr>.instance.downloadMode == SoundMgr.DOWNLOAD_SOUND_MODE.EASY && m_live2d_model.isPlayableMotion("navi", 8))
		{
			addNaviEvent(NaviBehaviourID.SoundDL);
		}

		// 雑談と、時刻音声はナビが最後にセットする
	}

	//-------------------------------------------------------------------------
	// ログインボーナス処理前の初回前処理　※表シーン演出前
	private void ExecFirstLoginPreProcess()
	{
		// If the window cannot be created or lacks the component, the chain skips ahead to the
		// login bonus so home setup is not stuck.
		UIMgr.create2DAsync("Home_NaviComment", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
		{
			if(obj == null)
			{
				ExecLoginBonusProcess(); return;
			}

			m_navi_first_msg_window = obj.GetComponent<ui.home.NaviCommentWindow>();
			if(m_navi_first_msg_window == null)
			{
				ExecLoginBonusProcess(); return;
			}

			// 初回挨拶セリフはstr_tableに置いておく
			int index = 0;
			// Reads HOME table entries 5,0 then 5,1 and so on until the first null or empty
			// string, passing each to the window.
			string msg = StrTable.getString(StrTable.MAIN_ID.HOME, 5, index);
			while (string.IsNullOrEmpty(msg) == false)
			{
				m_navi_first_msg_window.setMsg(StrTable.convTag(msg));
				++index;
				msg = StrTable.getString(StrTable.MAIN_ID.HOME, 5, index);
			}

			// Closing the greeting window continues the chain with the login bonus.
			m_navi_first_msg_window.OnCloseWindowDelegate += () => { ExecLoginBonusProcess(); }; // ログインボーナス処理遷移
			m_navi_first_msg_window.open();

		}, this);
	}

	//-------------------------------------------------------------------------
	// ログインボーナス処理後の初回後処理　※表シーン演出後
	private void ExecFirstLoginPostProcess()
	{
		// Same pattern as the pre-process, using table row 6 and continuing to the quest step on
		// failure or close.
		UIMgr.create2DAsync("Home_NaviComment", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
		{
			if(obj == null)
			{
				ExecQuestProcess(); return;
			}

			m_navi_first_msg_window = obj.GetComponent<ui.home.NaviCommentWindow>();
			if(m_navi_first_msg_window == null)
			{
				ExecQuestProcess(); return;
			}

			int index = 0;
			string msg = StrTable.getString(StrTable.MAIN_ID.HOME, 6, index);
			while (string.IsNullOrEmpty(msg) == false)
			{
				m_navi_first_msg_window.setMsg(StrTable.convTag(msg));
				++index;
				msg = StrTable.getString(StrTable.MAIN_ID.HOME, 6, index);
			}

			m_navi_first_msg_window.OnCloseWindowDelegate += () => { ExecQuestProcess(); }; // クエスト処理遷移
			m_navi_first_msg_window.open();

		}, this);
	}

	//-------------------------------------------------------------------------
	// ログインボーナス処理
	private void ExecLoginBonusProcess()
	{
		// 各ログインボーナスのカットイン演出を設定
		NaviWindowMotionData motion_data = TSingleton<NaviWindowMotionContainer>.SafeInstance.getNaviWindowMotionData(m_home_receive_data.user.navi_type);
		// With no motion data for this navi type, no cut-in motions are hooked, but the login
		// bonus and quests still run. Each hook plays its motion at force priority and does
		// nothing when that motion is missing.
		if (motion_data != null)
		{
			m_login_bonus_executor.OnStartBeginnerLoginBonus += () =>
			{
				var motion_info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.BeginnerLoginBonus);
				if (motion_info == null)
				{
					return;
				}

				m_live2d_model.startMotionOnly(motion_info.motion_group, motion_info.motion_idx, m_live2d_model.getForcePlayPriority());
			};

			m_login_bonus_executor.OnStartDailyLoginBonus += () =>
			{
				var motion_info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.DailyLoginBonus);
				if (motion_info == null)
				{
					return;
				}

				m_live2d_model.startMotionOnly(motion_info.motion_group, motion_info.motion_idx, m_live2d_model.getForcePlayPriority());
			};

			m_login_bonus_executor.OnStartTotalLoginBonus += () =>
			{
				var motion_info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.TotalLoginBonus);
				if (motion_info == null)
				{
					return;
				}

				m_live2d_model.startMotionOnly(motion_info.motion_group, motion_info.motion_idx, m_live2d_model.getForcePlayPriority());
			};

			m_quest_executor.OnStartOrderQuestProcessFunc += () =>
			{
				var motion_info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.OrderQuest);
				if (motion_info == null)
				{
					return;
				}

				m_live2d_model.startMotionOnly(motion_info.motion_group, motion_info.motion_idx, m_live2d_model.getForcePlayPriority());
			};

			m_quest_executor.OnStartClearQuestProcessFunc += () =>
			{
				var motion_info = motion_data.GetMotionInfo(NaviWindowMotionData.MotionType.ClearQuest);
				if (motion_info == null)
				{
					return;
				}

				m_live2d_model.startMotionOnly(motion_info.motion_group, motion_info.motion_idx, m_live2d_model.getForcePlayPriority());
			};
		}

		// ログインボーナス演出終了通知
		m_login_bonus_executor.OnEndedLoginBonusProcessFunc += OnEndedLoginBonusProcess;

		// The executor reports completion through OnEndedLoginBonusProcess, which then picks the
		// first-login follow-up or the quest step.
		m_login_bonus_executor.ExecLoginBonus(m_home_receive_data);
	}

	// ログインボーナス演出が終了
	private void OnEndedLoginBonusProcess()
	{
		// Runs once the login bonus presentation ends; the FirstLogin page check matches the one
		// in OnHomeShowReceive.
		Dbg.Log("ログインボーナス処理終了");
		// 初回ログインチュートリアルの場合
		if (TSingleton<SimpleSceneMgr>.Instance.nowPageData == (int)Home.NaviBehaviourID.FirstLogin)
		{
			ExecFirstLoginPostProcess();	// ログインボーナス演出後の初回ログイン処理
		}
		else
		{
			ExecQuestProcess();
		}
	}

	//-------------------------------------------------------------------------
	// クエスト処理
	private void ExecQuestProcess()
	{
		// Subscribing before ExecQuest means the end notice is caught even if it fires during the
		// call.
		m_quest_executor.OnEndedQuestProcessFunc += OnEndedQuestProcess;

		// The login-bonus end handler is detached right after, so a later login-bonus end notice
		// does not start the quest step again.
		m_quest_executor.ExecQuest(m_home_receive_data);

		// ログインボーナス演出終了通知の解除
		m_login_bonus_executor.OnEndedLoginBonusProcessFunc -= OnEndedLoginBonusProcess;
	}

	// クエスト処理終了
	private void OnEndedQuestProcess()
	{
		Dbg.Log("チュートリアル処理終了");
		// When the scene's end rendition has not been retained this frame, the first navi motion
		// waits for rendition_end_callback, which OnDestroy unsubscribes; otherwise it starts now.
		if (TSingleton<SimpleSceneMgr>.Instance.isRetainsEndRenditionOfThisFrame == false)
		{
			TSingleton<SimpleSceneMgr>.Instance.rendition_end_callback += firstStartLive2DMotion;
		}
		else
		{
			firstStartLive2DMotion();
		}

		// ここでやっと開くボタンがある
		TSceneBaseBehaviourSingleton<Menu>.Instance.OpenMenuItems(ITEM.Home);
		// Background control was disabled in PostStart and comes back only at the end of the
		// chain.
		gameObject.GetComponent<BackGroundControlManage>().enabled = true;

        // ゲットしたFPがあればダイアログを表示
        if (m_home_receive_data.fp_reward != null)
        {
            // Shows the first FP reward's sender count and amount; PopupMgr.OpenPopUpWindow is
            // passed to the dialog as a callback, so popups come after it instead of together.
            TSingleton<DialogMgr>.SafeInstance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.HOME, 20, 0),
                StrTable.format(StrTable.MAIN_ID.HOME, 20, 1,
                m_home_receive_data.fp_reward[0].from_user_num,
                m_home_receive_data.fp_reward[0].get_fp),
                StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
                null, ServiceLocator<PopupMgr>.Instance.OpenPopUpWindow, null, null, Global.LAYER.N);
        }
        else
        {
            ServiceLocator<PopupMgr>.Instance.OpenPopUpWindow();
        }
        

		// Detached so a later quest end notice does not rerun this finish step.
		m_quest_executor.OnEndedQuestProcessFunc -= OnEndedQuestProcess;
	}

	//-------------------------------------------------------------------------
	// Live2Dモデルの読み込みが終わった際の処理
	private void OnInitializedNaviChange(bool is_error_alert)
	{
		// Queued before OnInitializedNavi shuffles, so the shuffle puts the Change greeting at the
		// front.
		addNaviEvent(NaviBehaviourID.Change);

		OnInitializedNavi(is_error_alert);

		// ナビの再生タイミング調整
		StartCoroutine(NaviChangeWait());
	}

	//-------------------------------------------------------------------------
	IEnumerator NaviChangeWait()
	{
		// Polls each frame until SoundMgr reports standby, then starts the loop, so the Change
		// voice is not started before sound is ready.
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.instance;

		while(!sound_mgr.isStandBy())
		{
			yield return true;
		}

		firstStartLive2DMotion();
	}


	//-------------------------------------------------------------------------
	// Live2Dモデルの読み込みが終わった際の処理
	private void OnInitializedNavi(bool is_error_alert)
	{
		// Builds the playlist from notifications, the four Chat entries and the TimeMessage
		// entries valid now; Idle is added only if nothing else was queued.
		SetupNaviBehaviourList(TSingleton<GameMgr>.Instance.NotificationInfo);
		addNaviEvent(NaviBehaviourID.Chat);
		addNaviEvent(NaviBehaviourID.TimeMessage);
		if (m_navi_message_list.Count == 0)
		{
			addNaviEvent(NaviBehaviourID.Idle);
		}

		shuffleLive2DMotion();

		// タグが不正の場合のエラーチェック
		if (!is_error_alert)
		{
			if (TSingleton<GameMgr>.Instance != null)
			{
				// Registered only for this request and removed in onNaviChangeCallback or on
				// destroy.
				TSingleton<GameMgr>.Instance.onNaviSelectReceiveCallback += this.onNaviChangeCallback;
			}
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.SYSTEM, 10, 3), DialogMgr.ERROR_DIALOG_CB.CLOSE);
			m_home_receive_data.user.navi_type = 0;
			TSingleton<GameMgr>.Instance.NaviSelectSend(0);
		}

		// The navi's own background_id wins when non-zero; otherwise the home data background is
		// used. For example, with background_id 0 and background 1005, the asset is
		// Home_01005/hm_01005.
		NaviCsvData navi_data = TSingleton<NaviDataContainer>.Instance.getNaviCsvData(m_home_receive_data.user.navi_type);
		int new_bg_id = 0;
		if (navi_data != null && navi_data.background_id != 0)
		{
			new_bg_id = navi_data.background_id;
		}
		else
		{
			new_bg_id = m_home_receive_data.background;
		}

		// 同じ背景だった場合はスキップ
		if (new_bg_id == m_current_bg_id)
		{
			return;
		}

		m_current_bg_id = new_bg_id;		// 更新

		// 背景オブジェクトを読み込む
		string path = string.Format(BACKGROUND_PATH_FORMAT, m_current_bg_id);
		string fn = string.Format(BACKGROUND_NAME_FORMAT, m_current_bg_id);
		// OnLoadBackgroundObj receives the result and swaps or falls back.
		GameObjectMgr.create3DAsync(fn, path + fn, null, OnLoadBackgroundObj, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
	}

	// ナビ変更コールバック
	private void onNaviChangeCallback(proto.CommonReceiveData data)
	{
		// One-shot handler: on an error code it shows the server error; on success it resets
		// GameMgr's navi type to 0. Either way it unsubscribes itself.
		if (data.res_code < 0)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			TSingleton<GameMgr>.Instance.onNaviSelectReceiveCallback -= this.onNaviChangeCallback;
			return;
		}

		TSingleton<GameMgr>.Instance.User.navi_type = 0;			// ID　元に戻しておく
		TSingleton<GameMgr>.Instance.onNaviSelectReceiveCallback -= this.onNaviChangeCallback;
	}

	// 背景オブジェクトの読み込みが終わった際の処理
	private void OnLoadBackgroundObj(GameObject obj)
	{
		// The previous background is destroyed on every load result, including a null one.
		if (m_bg_obj != null)
		{
			Destroy(m_bg_obj); m_bg_obj = null;
		}

		// データが存在しない背景IDは標準の背景で置き換わる
		if (obj == null)
		{
			// Falls back to id 1000, i.e. "02_Map_Assets/Home/Home_01000/hm_01000", and stores
			// whatever that load returns with no further fallback.
			string path = string.Format(BACKGROUND_PATH_FORMAT, BACKGROUND_DEFAULT_ID);
			string fn = string.Format(BACKGROUND_NAME_FORMAT, BACKGROUND_DEFAULT_ID);
			GameObjectMgr.create3DAsync(fn, path + fn, null, (defaultObj) => { m_bg_obj = defaultObj; }, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
			return;
		}

		m_bg_obj = obj;
	}

	//-------------------------------------------------------------------------
	private void addNaviEvent(NaviBehaviourID id)
	{
		// Maps an id to playlist entries as a motion group and index, where -1 means a random
		// motion in the group. Every id except Idle uses force priority. Chat always adds four
		// fixed indices of "game_restart".
		switch (id)
		{
		case NaviBehaviourID.Idle:
			addLive2DMotion(id, "idle");
			break;

		case NaviBehaviourID.FirstLogin:
			addLive2DMotion(id, "game_start", -1, true);
			break;

		case NaviBehaviourID.ReLogin:
			addLive2DMotion(id, "game_restart", -1, true);
			break;

		case NaviBehaviourID.Change:
			addLive2DMotion(id, "change", -1, true);
			break;

		case NaviBehaviourID.EventBattle:
			addLive2DMotion(id, "navi", 3, true);
			break;

		case NaviBehaviourID.Friend:
			addLive2DMotion(id, "navi", 6, true);
			break;

		case NaviBehaviourID.Story:
			addLive2DMotion(id, "navi", 1, true);
			break;

		case NaviBehaviourID.SubStory:
			addLive2DMotion(id, "navi", 5, true);
			break;

		case NaviBehaviourID.Present:
			addLive2DMotion(id, "navi", 7, true);
			break;

		case NaviBehaviourID.PresentLimit:
			addLive2DMotion(id, "navi", 2, true);
			break;

		case NaviBehaviourID.SoundDL:
			addLive2DMotion(id, "navi", 8, true);
			break;

		case NaviBehaviourID.Chat:
			addLive2DMotion(id, "game_restart", 1, true);
			addLive2DMotion(id, "game_restart", 3, true);
			addLive2DMotion(id, "game_restart", 5, true);
			addLive2DMotion(id, "game_restart", 6, true);
			break;

		case NaviBehaviourID.TimeMessage:
			if(TSingleton<NaviTimeMessageDataContainer>.Instance == null)
			{
				break;
			}
			// Local time in minutes since midnight; start_time and end_time use the same scale.
			int now_total_minute = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
			List<NaviTimeMessageCsvData> data_list = TSingleton<NaviTimeMessageDataContainer>.Instance.navi_time_message_list;
			for(int i=0; i<data_list.Count;++i)
			{
				bool is_play = false;

				// Equal start and end make the entry valid all day.
				if (data_list[i].start_time == data_list[i].end_time)
				{
					// 一定
					is_play = true;
				}
				else if (data_list[i].end_time < data_list[i].start_time)
				{
					// An end before start means the window crosses midnight. With start 1320
					// (22:00) and end 120 (02:00), 01:00 is 60, which is at or below end, so it
					// becomes 1500 and plays; 23:00 is 1380 and plays; 10:00 is 600 and fails the
					// start check.
					int now_cnv_time = now_total_minute;
					if (now_total_minute <= data_list[i].end_time)
					{
						now_cnv_time += 1440;
					}

					is_play = ( (data_list[i].start_time <= now_cnv_time) &&
						(now_cnv_time <= data_list[i].end_time + 1440));
				}
				else
				{
					is_play = ( (data_list[i].start_time <= now_total_minute) &&
						(now_total_minute <= data_list[i].end_time));
				}

				if(is_play)
				{
					addLive2DMotion(id, data_list[i].motion_name, data_list[i].motion_number, true);
				}
			}

			break;
		}
	}

	/// <summary>
	/// Chat and TimeMessage remove every matching entry, scanning backwards so RemoveAt does not
	/// skip items; any other id removes only its first match. Returns whether anything was removed.
	/// </summary>
	private bool removeNaviEvent(NaviBehaviourID id)
	{
		int removed_num = 0;
		switch(id)
		{
		case NaviBehaviourID.Chat:
		case NaviBehaviourID.TimeMessage:
			for(int i = m_navi_message_list.Count - 1; 0 <= i;--i)
			{
				if(m_navi_message_list[i].id == id)
				{
					m_navi_message_list.RemoveAt(i);
					++removed_num;
				}
			}
			break;

		default:
			for(int i = 0; i < m_navi_message_list.Count; ++i)
			{
				if(m_navi_message_list[i].id == id)
				{
					m_navi_message_list.RemoveAt(i);
					++removed_num;
					break;
				}
			}
			break;
		}

		return (0 < removed_num);
	}

	/// <summary>
	/// Appends to the end; shuffleLive2DMotion decides the final order.
	/// </summary>
	private void addLive2DMotion(NaviBehaviourID id, string name, int no = -1, bool force_play = false)
	{
		NaviMessageMotion add_param = new NaviMessageMotion();

		add_param.id			= id;
		add_param.name			= name;
		add_param.no			= no;
		add_param.force_play	= force_play;

		m_navi_message_list.Add(add_param);
	}

	/// <summary>
	/// Plays the first entry now, moves the index on, then starts the repeating timer. Any running
	/// loop is cancelled first so only one timer runs.
	/// </summary>
	private void firstStartLive2DMotion()
	{
		startBehaviourMotion();

		// On wrap, the cursor resets and the list is reshuffled, but time messages are not
		// refreshed here as they are in loopLive2DMotion.
		m_current_navi_behaviour_idx++;
		if (m_current_navi_behaviour_idx >= m_navi_message_list.Count)
		{
			m_current_navi_behaviour_idx = 0;
			shuffleLive2DMotion();
		}

		CancelInvoke("loopLive2DMotion");
		InvokeRepeating("loopLive2DMotion", m_auto_speak_interval, m_auto_speak_interval);
	}

	/// <summary>
	/// Timer callback. After each full pass the TimeMessage entries are rebuilt for the current
	/// time and the list is reshuffled, so time-of-day voices follow the clock.
	/// </summary>
	private void loopLive2DMotion()
	{
		startBehaviourMotion();

		m_current_navi_behaviour_idx++;
		if (m_current_navi_behaviour_idx >= m_navi_message_list.Count)
		{
			m_current_navi_behaviour_idx = 0;
			removeNaviEvent(NaviBehaviourID.TimeMessage);
			addNaviEvent(NaviBehaviourID.TimeMessage);
			shuffleLive2DMotion();
		}
	}

	/// <summary>
	/// Lists under two entries are left as is. Otherwise one FirstLogin, ReLogin and Change entry
	/// are pulled out, the rest is Fisher–Yates shuffled, and the pulled greetings are put back
	/// first in that order so they play before anything else.
	/// </summary>
	private void shuffleLive2DMotion()
	{
		if (m_navi_message_list.Count < 2)
		{
			return;
		}

		bool is_last_first_login	=	removeNaviEvent(NaviBehaviourID.FirstLogin);
		bool is_last_re_login		=	removeNaviEvent(NaviBehaviourID.ReLogin);
		bool is_last_navi_change	=	removeNaviEvent(NaviBehaviourID.Change);
		
		var _shuffled_list				=		m_navi_message_list.ToArray();
		System.Random _random			=		new System.Random();

		int n							=		_shuffled_list.Length;
		while(1 < n)
		{
			n--;
			// Picks from 0 to n inclusive, so an element may stay in place, which keeps every
			// order equally likely.
			int o						=		_random.Next(n + 1);
			var tmp_motion				=		_shuffled_list[o];
			_shuffled_list[o]			=		_shuffled_list[n];
			_shuffled_list[n]			=		tmp_motion;
		}

		m_navi_message_list.Clear();

		if (is_last_first_login)
		{
			addNaviEvent(NaviBehaviourID.FirstLogin);
		}

		if (is_last_re_login)
		{
			addNaviEvent(NaviBehaviourID.ReLogin);
		}
		
		if (is_last_navi_change)
		{
			addNaviEvent(NaviBehaviourID.Change);
		}
		
		m_navi_message_list.AddRange(_shuffled_list);
	}

	private void startBehaviourMotion()
	{
		// An empty list or an out-of-range cursor plays nothing.
		if (m_navi_message_list.Count <= 0)
		{
			return;
		}
		if (m_navi_message_list.Count <= m_current_navi_behaviour_idx)
		{
			return;
		}

		NaviMessageMotion motion	= m_navi_message_list[m_current_navi_behaviour_idx];

		int play_priority	= (motion.force_play) ? m_live2d_model.getForcePlayPriority() : PLAY_PRIORITY_NORMAL;

		// A non-negative index plays that exact motion; -1 lets the model pick one from the group.
		if (0 <= motion.no)
		{
			m_live2d_model.startMotion(motion.name, motion.no, play_priority);
		}
		else
		{
			m_live2d_model.startRandomMotion(motion.name, play_priority);
		}

		// Greetings are removed once played so they play only once; if that empties the list, Idle
		// is added so the timer always has an entry.
		switch (motion.id)
		{
		case NaviBehaviourID.FirstLogin:
		case NaviBehaviourID.ReLogin:
		case NaviBehaviourID.Change:
			removeNaviEvent(motion.id);
			if (m_navi_message_list.Count == 0)
			{
				addNaviEvent(NaviBehaviourID.Idle);
			}
			break;
		}
	}
}

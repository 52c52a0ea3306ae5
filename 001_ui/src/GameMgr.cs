/*
 * Keeps the signed-in player's session state (the server's UserInfo, home notification flags, push
 * and game options, purchase bonus periods, and room data for the team modes) and steers scene
 * changes from it. Server replies arrive through the on* handlers. These store what they carry,
 * then raise events or the one-shot HomeShow callback, while the setUserInfo* methods update the
 * held UserInfo in place and notify listeners. Feature unlocks are bits of the notification's
 * unlock_feature_flag, read by isUnlockFeature, isUnlockScene and the burst-arthur helpers. After
 * a successful connect, a known user either goes to the intro at BRIDGE_LOGIN or runs
 * ResourceCheck, whose callback can reach gotoHomeFromStart and then loadSaveData, which opens the
 * comeback scene or an error dialog that deletes the save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpExtension;
using proto;
using ui.common;
using scene;

// ゲームマネージャー
public class GameMgr : TSingleton<GameMgr>
{

	// プロパティ

	public int UserId { get { if (User != null) { return User.userid; } return m_user_id; } set { m_user_id = value; if (User != null) {User.userid = value;} } }
	/// <summary>
	/// Without a UserInfo yet, TagName and BridgeId return an empty string instead of null, while
	/// UserId falls back to the locally stored m_user_id.
	/// </summary>
	public string TagName { get { if (User != null) { return User.tag_name; } return ""; } }
	public string BridgeId { get { if (User != null) { return User.bridgeid; } return ""; } }


	// ユーザー情報
	public UserInfo User { get { return m_user_info; } }
	/// <summary>
	/// User, user_info, userInfo and player_info all hand back the same m_user_info reference,
	/// which stays null until setUserInfo runs and becomes null again after initialize.
	/// </summary>
	public UserInfo user_info { get { return m_user_info; } }
	public UserInfo userInfo { get { return m_user_info; } }
	public UserInfo player_info { get { return m_user_info; } }

	// コイン（フリーコインありトータル）
	public int TotalCoin { get { return m_user_info.coin + m_user_info.coin_free; } }
	// The item use window's row with no item held pays in coins: it shows this count (ItemUseListItem).
	public int item_have_num { get { return TotalCoin; } }
	// The paid coins held, as the store weighs them against the server's point limit (StoreMgr).
	public int BonusPoint { get { return m_user_info.coin; } }

	// 通知情報
	public HomeNotificationInfo NotificationInfo { get { return m_notification_info; } }

	// ルーキー情報
	public RookieBonusInfo RookieInfo {
		get { return m_rookie_info; }
		set { m_rookie_info = value; }
	}

	// ユーザーデータ登録フラグ
	public bool IsUserCreated { get { return m_is_user_created; } set { m_is_user_created = value; } }

	// タイトルへ戻る途中フラグ(立っている間はタイトル以外へのシーン切り替えを受け付けない)
	public bool isReturnToTitle { get { return m_is_return_to_title; } set { m_is_return_to_title = value; } }

	// イントロモードフラグ
	public bool IsIntroMode { get { return m_intro_mode; } set { m_intro_mode = value; } }

	/// <summary>
	/// Writes into the held UserInfo only, and does nothing when no user is stored; the enum value
	/// is stored narrowed to sbyte.
	/// </summary>
	public void setArthurType(ARTHUR_TYPE arthur_type) {
		if (User != null) {
			User.active_arthur_type = (sbyte)arthur_type;
		}
	}

	// ゲスト用：最後に選択したアイテム情報
	public menu.Menu_LastSelectedItem LastSelectedItem { get { return m_last_sel_item; } }

	// チームバトル:ストーリー optional チーム戦 部屋情報
	public TeamSlStRmSetup.RoomData TeamSlStRmData {
		get { return m_teamsl_strm_rm_data; }
		set { m_teamsl_strm_rm_data = value; }
	}

	// チームバトル:ストーリー optional チーム戦 部屋情報
	public TeamSlStBattleSetup.RoomData TeamSlStBattleRmData {
		get { return m_teamsl_stb_rm_data; }
		set { m_teamsl_stb_rm_data = value; }
	}


	// チームレース
	public TeamRaceBattleSetup.RoomData TeamRaceRmData {
		get { return m_teamrace_rm_data; }
		set { m_teamrace_rm_data = value; }
	}

	public bool IsCacheClear {
		get {
			// A missing key reads as false; otherwise any nonzero int stored under the key counts
			// as set.
			if (!PlayerPrefs.HasKey("Option_iscacheclear")) return false;
			return PlayerPrefs.GetInt("Option_iscacheclear") != 0;
		}
	}

	/// <summary>
	/// Only onConnect sets this, to true exactly when the server's is_multidevice_share equals 1.
	/// </summary>
	public bool IsMultiDevice
	{
		get { return m_is_multidevice; }
		private set { m_is_multidevice = value; }
	}

	// 初回接続フラグ
	public bool IsFirstConnect {
		get { return m_first_connect; } 
		set { m_first_connect = value;}
	}

	// プッシュオプション情報
	public PushOption PushOptionInfo {
		get { return m_push_option; }
		set { m_push_option = value; }
	}

	// ゲームオプション情報
	public GameOption GameOptionInfo {
		get { return m_game_option; }
		set { m_game_option = value; }
	}

	// ナビアンロック状態
	public long NaviUnlockFlag {
		get { return m_navi_unlock_flag; }
		set { m_navi_unlock_flag = value; }
	}

	// CL行動べビアフラグ
	public long ClBehaviorFlag {
		get { return m_cl_behavior_flag; }
		set { m_cl_behavior_flag = value; }
	}

	// プレイフラグ（bit0: カードの初期パラメータで計算する）
	public long PlayFlags { get; set; }

	// 機能切り替えフラグ（bit3: レアリティプラス2の表示, bit7: スフィアタブを機能解放で制限）
	public long featureFlags { get; set; }

	// 入手方法確認でインベントリーを開く対象のカードID（0: 指定なし）
	public int how_to_get_card_id { get; set; }
	// 入手方法確認で誘導する先のコンテンツID（交換所ID、ボスIDなど）
	public int how_to_get_content_id { get; set; }
	// 入手方法確認で誘導する塔のID
	public int how_to_get_tower_id { get; set; }
	// インベントリーを開いた時にスクロール位置を合わせるカードID（0: 指定なし）
	public int consistency_card_id { get; set; }

	// ストーリーサブメニュー チュートリアル進行フラグ
	public int SubMenuTutorialFlag {
		get { return m_sub_menu_tutorial_flag; }
		set { m_sub_menu_tutorial_flag = value; }
	}

	// クリスタルボーナス
	public PurchaseBonusInfo BonusInfo {
		get { return m_bonus_info; }
		private set { m_bonus_info = value; }
	}

	// ボーナスの期日
	public DateTime BonusEndTime {
		// Reads BonusInfo on every access, so it follows whatever setPurchaseBonusInfo or
		// setPurchaseBonusTime last stored; the end time is Unix seconds turned into local time.
		get { return Global.UnixTime.FromUnixTime(BonusInfo.bonus_end_time).ToLocalTime(); }
	}

	// プレゼントの期日
	public DateTime PresentEndTime {
		get { return Global.UnixTime.FromUnixTime(BonusInfo.present_end_time).ToLocalTime(); }
	}

	// ボーナスの or プレゼントの期日内であるか 
	public bool IsBonusOrPresentPeriod {
		get {
			// If the SVTime singleton gives null, the period counts as over. Otherwise it is true
			// while either end time is still after server now: a bonus that ended yesterday with a
			// present ending tomorrow gives true.
			SVTime svTime = TSingleton<SVTime>.instance;
			if (svTime != null) {
				DateTime now = svTime.GetNow();
				return this.BonusEndTime > now || this.PresentEndTime > now;
			}
			return false;
		}
	}
	// ボーナスの期日内であるか
	public bool IsBonusPeriod {
		get {
			// Same null rule as IsBonusOrPresentPeriod, but only the bonus end time is compared
			// with server now.
			return TSingleton<SVTime>.instance != null && this.BonusEndTime > TSingleton<SVTime>.instance.GetNow();
		}
	}
	// プレゼントの期日内であるか 
	public bool IsPresentPeriod {
		get {
			return TSingleton<SVTime>.instance != null && this.PresentEndTime > TSingleton<SVTime>.instance.GetNow();
		}
	}

	// リビジョン
	public int Revision {
		get { return m_revision; }
		set { m_revision = value; }
	}

	// チームバトル移行時の諸々
	public TeamBattleSceneTransitionInfo TeamBattleSceneTransition {
		get { return m_team_battle_scean_transition_info; }
		set { m_team_battle_scean_transition_info = value; }
	}

	// 初デッキ編成完了フラグ
	public bool IsFirstDeckComplete {
		get { return m_first_deck_complete; }
		set { m_first_deck_complete = value; }
	}

	// デッキコピー情報
	public PartnerDeckInfo CopyDeckInfo {
		get { return m_copy_deck_info; }
		set { m_copy_deck_info = value; }
	}

	// 交換所を開いたときに選択しておく交換所ID(バナーから指定される。使ったら 0 に戻す)
	public int TradeShopidWhenOpening {
		get { return m_trade_shopid_when_opening; }
		set { m_trade_shopid_when_opening = value; }
	}

	// タワーID
	public int TowerId {
		get { return m_towerid; }
		set { m_towerid = value; }
	}

	// ユーザーID
	private int m_user_id = 0;

	// 外部プラットフォーム(eden)経由のログインか。ログインのたびに LoginMgr が設定する
	public bool is_from_eden;

	// SmartBeat提供の固定値(settings.cfg の smart_beat_key)
	public string smart_beat_key {
		get {
			SettingsMgr settings_mgr = TSingleton<SettingsMgr>.instanceNoCreate;
			// A null settings manager, settings object or key each gives string.Empty, so callers
			// never receive null.
			if (settings_mgr == null || settings_mgr.settings == null || settings_mgr.settings.smart_beat_key == null) return string.Empty;
			return settings_mgr.settings.smart_beat_key;
		}
	}



	// イベント:ユーザー情報受信
	public event Action<UserInfo> onUserInfoReceiveCallback;

	// イベント:ユーザー情報受信（AP）
	public event Action<UserInfo> onUserInfoApReceiveCallback;

	// イベント:ユーザー情報受信（BP）
	public event Action<UserInfo> onUserInfoBpReceiveCallback;

	// イベント:ユーザー情報受信（コイン）
	public event Action<UserInfo> onUserInfoCoinReceiveCallback;

	// イベント:ナビ選択結果受信
	public event Action<CommonReceiveData> onNaviSelectReceiveCallback;

	// イベント:プッシュオプション変更通知
	public event Action<CommonReceiveData> onPushOptionChangeCallback;

	// イベント:ゲームオプション変更通知
	public event Action<CommonReceiveData> onGameOptionChangeCallback;

	// イベント:押しに行くにゅー情報
	public event Action<ShareCodePublishReceiveData> onShareCodePublishCallback;

	// データ:ユーザー情報
	private UserInfo m_user_info;

	// データ:通知情報
	private HomeNotificationInfo m_notification_info;

	// ユーザーデータ登録フラグ
	private bool m_is_user_created;

	// タイトルへ戻る途中フラグ
	private bool m_is_return_to_title;

	/// <summary>
	/// -1 until a successful onConnect stores the server revision; initialize puts it back to -1.
	/// </summary>
	private int m_revision = -1;

	//-- ストーリーチュートリアル 
	private bool m_intro_mode = false;
	//-- ストーリーチュートリアル 

	//-- 2016/04/21 ゲスト救済案作成依頼
	// ルーキー情報
	private RookieBonusInfo m_rookie_info;

	// ゲスト用保存データ
	private menu.Menu_LastSelectedItem m_last_sel_item = new menu.Menu_LastSelectedItem();

	// チームバトル:ストーリー optional チーム戦 部屋情報
	private TeamSlStRmSetup.RoomData m_teamsl_strm_rm_data;

	// 非公開　チームバトル:ストーリー optional チーム戦 部屋情報
	private TeamSlStBattleSetup.RoomData m_teamsl_stb_rm_data;

	// チームレース
	private TeamRaceBattleSetup.RoomData m_teamrace_rm_data;


	// クリスタルボーナス
	private PurchaseBonusInfo m_bonus_info = new PurchaseBonusInfo();

	/// <summary>
	/// Backing field for IsMultiDevice, written only by onConnect.
	/// </summary>
	private bool m_is_multidevice;

	// 初回接続フラグ
	private bool m_first_connect;

	// CL行動べビアフラグ
	private long m_cl_behavior_flag;

	/// <summary>
	/// Held between scenes so that the parameterless ChangeBattleScene can consume it once and then
	/// clear it.
	/// </summary>
	private TeamBattleSceneTransitionInfo m_team_battle_scean_transition_info;

	// プッシュオプション情報
	private PushOption m_push_option;

	// ゲームオプション情報
	private GameOption m_game_option;

	// ナビアンロック状態
	private long m_navi_unlock_flag;

	// ストーリーサブメニュー チュートリアル進行フラグ
	private int m_sub_menu_tutorial_flag;

	// 初デッキ編成完了フラグ
	private bool m_first_deck_complete;

	// 待受けデッキコピー情報
	private PartnerDeckInfo m_copy_deck_info;

	// タワーID
	private int m_towerid = 0;

	// 交換所を開いたときに選択しておく交換所ID
	private int m_trade_shopid_when_opening = 0;

	// プレゼントのコイン受取前に確認するか
	public bool autoCoinConfirm = true;

	// このセッションでコイン受取を一度確認済みか(以後は確認しない)
	public bool autoCoinConfirmed = false;




	//--------------------------
	// 初期化
	//--------------------------
	public bool initialize() {
		// Only the fields below are reset; notification info, bonus info, push and game options,
		// unlock flags and team room data keep their values across a call.
		m_user_id = 0;
		m_user_info = null;
		m_revision = -1;
		m_is_return_to_title = false;
		IsFirstDeckComplete = false;

		SubMenuTutorialFlag = 0;
		TeamBattleSceneTransition = null;
		CopyDeckInfo = null;
		TowerId = 0;
		return true;
	}

	//--------------------------
	// 破棄
	//--------------------------
	public void release() {
		// Tears the singleton down through the base class's delete; any state held here goes with
		// it.
		delete();
	}


	//--------------------------
	// ユーザー情報へ保存
	//--------------------------
	public void setUserInfo(ref UserInfo user)
	{
		// Keeps the caller's reference, not a copy; the AP, BP and coin setters later change this
		// same object, so listeners that kept it see those changes.
		m_user_info = user;

		// コールバック呼び出し
		if (onUserInfoReceiveCallback != null) {
			onUserInfoReceiveCallback(user);
		}
	}

	// ユーザー情報（AP,時間）の設定
	public void setUserInfoAp(int ap, int ap_max, int ap_next_sec) {
		// With no user stored, the AP update is dropped and no event fires; the BP and coin
		// setters below follow the same rule.
		if(m_user_info == null) return;

		m_user_info.ap = ap;
		m_user_info.ap_max = ap_max;
		m_user_info.ap_next_sec = ap_next_sec;

		// コールバック呼び出し
		if (onUserInfoApReceiveCallback != null) {
			onUserInfoApReceiveCallback(m_user_info);
		}
	}


	// ユーザー情報（BP,時間）の設定
	public void setUserInfoBp(int bp, int bp_max, int bp_next_sec) {
		if(m_user_info == null) return;

		m_user_info.bp = bp;
		m_user_info.bp_max = bp_max;
		m_user_info.bp_next_sec = bp_next_sec;

		// コールバック呼び出し
		if (onUserInfoBpReceiveCallback != null) {
			onUserInfoBpReceiveCallback(m_user_info);
		}
	}


	// ユーザー情報（COIN）の設定
	public void setUserInfoCoin(int coin, int coin_free) {
		if(m_user_info == null) return;

		// TotalCoin sums both fields while BonusPoint reads only coin: coin 100 with coin_free 30
		// gives TotalCoin 130 and BonusPoint 100.
		m_user_info.coin = coin;
		m_user_info.coin_free = coin_free;

		// コールバック呼び出し
		if (onUserInfoCoinReceiveCallback != null) {
			onUserInfoCoinReceiveCallback(m_user_info);
		}
	}


	//--------------------------
	// 全データへ保存
	// general ルーム変更以下の情報を保存
	//--------------------------

	// 通知情報（バッジ情報含む）
	public void setNotificationInfo(HomeNotificationInfo notification_info)
	{
		// isUnlockFeature, notificationFlags and the burst-arthur checks all read this stored
		// object; the home menu receives it right away only if that scene instance exists.
		m_notification_info = notification_info;

		// ホームシーンのバッジに即時反映なら
		if (TSceneBaseBehaviourSingleton<menu.Menu>.instance != null) {
			TSceneBaseBehaviourSingleton<menu.Menu>.instance.SetNotification(notification_info);
		}
	}


	// クリスタルボーナス情報(課金のクリスタルボーナス情報)
	public void setPurchaseBonusInfo(PurchaseBonusInfo bonus_info) {
		m_bonus_info = bonus_info;

		// ホームシーンのバッジに即時反映なら
		if (TSceneBaseBehaviourSingleton<menu.Menu>.instance != null) {
			TSceneBaseBehaviourSingleton<menu.Menu>.instance.SetCrystalBonusInfo(m_bonus_info);
		}
	}

	// クリスタルボーナス情報(課金のクリスタルボーナス情報)
	public void setPurchaseBonusTime(int boneus_end_time, int present_end_time) {

		// Changes only the two end times on the object already held, keeping its other fields, and
		// then passes that same object to the menu.
		m_bonus_info.bonus_end_time   = boneus_end_time;
		m_bonus_info.present_end_time = present_end_time;

		// ホームシーンのバッジに即時反映なら
		if (TSceneBaseBehaviourSingleton<menu.Menu>.instance != null) {
			TSceneBaseBehaviourSingleton<menu.Menu>.instance.SetCrystalBonusInfo(m_bonus_info);
		}
	}

	//--------------------------
	// ステップレースナビ制御
	//--------------------------

	// ステップアンロック
	public void unlockNaviCharacter(RewardInfo naviReward) {
		// Other reward types are ignored. The navi's id is used as a bit number: reward_typeid 5
		// ORs in 0x20. C# takes a long shift count modulo 64, so ids above 63 land on low bits
		// again.
		if (naviReward.type == (int)REWARD_TYPE.NAVI_CHARACTER) {
			Dbg.LogWarning("unlock navi : " + naviReward.reward_typeid);
			m_navi_unlock_flag = (1L << naviReward.reward_typeid) | m_navi_unlock_flag;
		}
	}

	//--------------------------
	// ルーキーチェック
	//--------------------------

	public bool isRookie()
	{
		if(RookieInfo==null) {
			return false;
		}

		// Rookie time is the half-open range [start, end): with start 10:00 and end 12:00, a
		// server now of 12:00 already returns false. A null RookieInfo returns false before the
		// clock is read.
		DateTime now_time = TSingleton<SVTime>.instance.GetNow();
		DateTime start_time = Global.UnixTime.FromUnixTime(RookieInfo.start_time).ToLocalTime();
		DateTime end_time = Global.UnixTime.FromUnixTime(RookieInfo.end_time).ToLocalTime();
		return (start_time <= now_time && now_time < end_time);
	}


	//--------------------------
	// クライアントコード制御
	//--------------------------

	/// 初デッキ編成してホームへ
	public void gotoHomeFromStart(Home.NaviBehaviourID behaviorId)
	{
		// カードトドナシコレクションず送信
		TSingleton<HonorMgr>.instance.HonorDeckShowSend();

		// Both show requests are sent before the scene decision, whichever branch follows.
		TSingleton<CardClMgr>.instance.CardCollectionShowSend();

		// セーブデータ登録がなければタイトルからやり直し
		if(!TSingleton<SaveDataMgr>.instance.isExistSaveData()) {
			// With no save data the next scene is home, with behaviorId passed through as the
			// third argument.
			TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, (int)behaviorId, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
		}
		else {
			// セーブデータが見つかった場合の処理
			try {
				// loadSaveData reports an unusable save through its own dialog; this catch only
				// handles exceptions, which are treated as a corrupt save: the save is deleted and
				// the player goes home as in the no-save case.
				loadSaveData();
			}
			catch {
				TSingleton<SaveDataMgr>.instance.deleteSaveData();
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, (int)behaviorId, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
			}
		}
	}

	/// 戦闘シーンへチェンジする
	public void ChangeBattleScene(bool voteEnd = false)
	{
		// Uses the stored transition once and then clears it, so a second call does nothing until
		// TeamBattleSceneTransition is set again. The pending callbacks capture st_info itself, so
		// clearing the field does not affect them.
		if(m_team_battle_scean_transition_info != null) {
			ChangeBattleScene(m_team_battle_scean_transition_info, voteEnd);
			m_team_battle_scean_transition_info = null;
		}
	}
	public void ChangeBattleScene(TeamBattleSceneTransitionInfo st_info, bool voteEnd = false)
	{
		// A multi-player room member who is not the owner goes back to the room search. Otherwise a
		// nonzero stageid starts a battle, and a stageid of 0 goes back to TeamStMake (solo: TeamStOne).
		if(st_info.is_solo == 0 && st_info.is_owner == 0)
		{
			TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_TEAM_START_SEARCH, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
		}
		else
		{
			if(st_info.stageid != 0)
			{
				if(st_info.is_solo == 0)
				{
					// Two server calls run in a chain, team battle show and then stage quest show.
					// A failure at either step deletes the managers created so far and goes home,
					// and only two successes reach SCENE_STAGE_START.
					TSingleton<TeamBtMgr>.instance.Initialize(TeamBtMgr.PLAY_MODE.ROOM_CREATE);
					TSingleton<TeamBtMgr>.instance.TeamBattleMultiShowSend(d => {
						if(d.res_code != (int)RESULT_CODE.SUCCESS) {
							TSingleton<TeamBtMgr>.delete();
							TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
						}
						else {
							// 召喚してステージパラメータを設定
							TSingleton<StageMgr>.instance.SetReturnParam(st_info);
							TSingleton<StageMgr>.instance.StageQuestShowSend(false, e => {
								if(e.res_code != (int)RESULT_CODE.SUCCESS) {
									TSingleton<TeamBtMgr>.delete();
									TSingleton<StageMgr>.delete();
									TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
								}
								else {
									TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_STAGE_START, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
								}
							});
						}});
				}
				else
				{
					// Same chain as the multi-player case, but TeamBtMgr starts in SOLO mode and
					// sends the solo show request instead.
					TSingleton<TeamBtMgr>.instance.Initialize(TeamBtMgr.PLAY_MODE.SOLO);
					TSingleton<TeamBtMgr>.instance.TeamBattleSoloShowSend(f => {
						if(f.res_code != (int)RESULT_CODE.SUCCESS) {
							TSingleton<TeamBtMgr>.delete();
							TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
						}
						else {
							// 召喚してステージパラメータを設定
							TSingleton<StageMgr>.instance.SetReturnParam(st_info);
							TSingleton<StageMgr>.instance.StageQuestShowSend(false, g => {
								if(g.res_code != (int)RESULT_CODE.SUCCESS) {
									TSingleton<TeamBtMgr>.delete();
									TSingleton<StageMgr>.delete();
									TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
								}
								else {
									TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_STAGE_START, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
								}
							});
						}});
				}
			}
			else
			{
				if(st_info.is_solo == 0)
				{
					// The boss id goes in the second scene argument, and voteEnd goes in the third
					// as 1 or 0.
					TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_TEAM_START_MAKE, st_info.bossid, voteEnd ? 1 : 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
				}
				else
				{
					//バトルへ
					if(st_info.tower_floor > 0) {
						// TowerId must be stored before the switch, because the battle scene
						// receives only the floor number (second argument), not the tower.
						TowerId = st_info.towerid;
						TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_BATTLE, st_info.tower_floor, voteEnd ? 1 : 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
					}
					else {
						TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_TEAM_START_ONE, st_info.bossid, voteEnd ? 1 : 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
					}
				}
			}
		}
	}

	public void OpenHowToGetError(HOW_TO_GET_CARD_TYPE how_to_Get_card_type)
	{
		// The text is picked by using the card type's value as the third index into the CARD_INFO
		// string table; the dialog just closes.
		string how_to_Get_card_str = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, (int)StrTable.CARD_SUB_INFO.HOW_TO_GET_STR, (int)how_to_Get_card_type);
		TSingleton<DialogMgr>.instance.openErrorDialogDefault(how_to_Get_card_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
	}


//	 クライアント側は制限にかからないようにもしくは、XXめだちますよみたいな表示

	public bool IsCardSizeCheck()
	{
		// The limits are checked in a fixed order (cards, spheres, buddies), and the first full
		// one opens its dialog and returns false, so at most one dialog appears. For example,
		// card_max 100 with card_num 100 shows the card dialog even if spheres are also full. User
		// must not be null.
		if (User.card_max <= User.card_num)
		{
			TSingleton<DialogMgr>.instance.openCardLimitErrorDialog();
			return(false);
		}
		if (User.sphr_max <= User.sphr_num)
		{
			TSingleton<DialogMgr>.instance.openSphrLimitErrorDialog();
			return(false);
		}
		if (User.buddy_max <= User.buddy_num)
		{
			TSingleton<DialogMgr>.instance.openBuddyLimitErrorDialog();
			return(false);
		}
		return true;
	}

	// 機能がアンロックされているかチェック
	public bool isUnlockFeature(FEATURE_TYPE type) {
		if (m_notification_info == null) {
			return false;
		}
		// The enum value is the bit number: a feature whose value is 3 tests 0x8. With no
		// notification received yet, every feature reads as locked.
		return ((m_notification_info.unlock_feature_flag & (1L << (int)type)) != 0);
	}

	// ホーム通知のフラグ(unlock_feature_flag、ビット番号は HomeNotificationNo)。通知未着なら 0
	public long notificationFlags {
		// Gives 0 before any notification arrives, so every bit reads as clear.
		get { return (m_notification_info != null) ? m_notification_info.unlock_feature_flag : 0L; }
	}

	// 協力イベント開催中か: ホームのイベントが有効でマルチ(協力)バトルが解放されている
	// (Menu_ItemMgr.SetEventObj がイベントボタンを出すのと同じ条件)
	public bool IsEventCoop() {
		// A missing EventPageMgr (looked up without creating one) means no coop event.
		EventPageMgr event_mgr = TSingleton<EventPageMgr>.instanceNoCreate;
		if (event_mgr == null) {
			return false;
		}
		return event_mgr.CurrentEventInfo.StillValid() && isUnlockFeature(FEATURE_TYPE.TEAMBATTLE_MULTI);
	}

	public bool isUnlockScene(SCENE_ID scene_id) {
		// Home is always open and any scene not listed is locked. Gacha and story menu open if
		// either of their two features is set, shop and card exchange share SHOP, and the event
		// page is gated by the same MISSION bit as the mission scene.
		switch (scene_id)
		{
		case SCENE_ID.SCENE_HOME:
			return true;
		case SCENE_ID.SCENE_GACHA:
			return (isUnlockFeature(FEATURE_TYPE.GACHA_FRIEND) || isUnlockFeature(FEATURE_TYPE.GACHA_BUY));
		case SCENE_ID.SCENE_AVATAR:
			return isUnlockFeature(FEATURE_TYPE.AVATAR_PARTS_SHOP);
		case SCENE_ID.SCENE_SHOP:
		case SCENE_ID.SCENE_CARD_EXCHANGE:
			return isUnlockFeature(FEATURE_TYPE.SHOP);
		case SCENE_ID.SCENE_ITEMINVENTORY:
			return isUnlockFeature(FEATURE_TYPE.ITEM);
		case SCENE_ID.SCENE_CARDSELL:
			return isUnlockFeature(FEATURE_TYPE.CARD_SELL);
		case SCENE_ID.SCENE_DECK:
			return isUnlockFeature(FEATURE_TYPE.CARD_DECK);
		case SCENE_ID.SCENE_CARDEXPFUSION:
			return isUnlockFeature(FEATURE_TYPE.CARD_FUSION);
		case SCENE_ID.SCENE_CARDEVOFUSION:
			return isUnlockFeature(FEATURE_TYPE.CARD_EVOLUTION);
		case SCENE_ID.SCENE_CARDCL:
			return isUnlockFeature(FEATURE_TYPE.STORY_COLLECTION);
		case SCENE_ID.SCENE_PROFILE_BG:
			return isUnlockFeature(FEATURE_TYPE.FRIEND_PROFILE);
		case SCENE_ID.SCENE_FRIEND:
			return isUnlockFeature(FEATURE_TYPE.FRIEND_FRIEND);
		case SCENE_ID.SCENE_PRESENT:
			return isUnlockFeature(FEATURE_TYPE.HOME_PRESENT);
		case SCENE_ID.SCENE_MISSION:
			return isUnlockFeature(FEATURE_TYPE.MISSION);
		case SCENE_ID.SCENE_STAGE:
			return isUnlockFeature(FEATURE_TYPE.EXPLORE);
		case SCENE_ID.SCENE_STORY_MENU:
			return (isUnlockFeature(FEATURE_TYPE.STORY_MAIN) || isUnlockFeature(FEATURE_TYPE.STORY_SUB));
		case SCENE_ID.SCENE_TEAM_START_ONE:
			return isUnlockFeature(FEATURE_TYPE.TEAMBATTLE_SOLO);
		case SCENE_ID.SCENE_TEAM_START_MAKE:
		case SCENE_ID.SCENE_TEAM_START_SEARCH:
			return isUnlockFeature(FEATURE_TYPE.TEAMBATTLE_MULTI);
		case SCENE_ID.SCENE_PVP_START_NPC:
			return isUnlockFeature(FEATURE_TYPE.PVP);
		case SCENE_ID.SCENE_TOWER_QUEST_ENTRY:
			return isUnlockFeature(FEATURE_TYPE.TOWER);
		case SCENE_ID.SCENE_EVENT_PAGE:
			return isUnlockFeature(FEATURE_TYPE.MISSION);
		default:
			break;
		}
		return false;
	}


	/// <summary>
	/// Always returns four entries in the fixed order mercenary, millionaire, thief, singer, each
	/// paired with whether its feature bit is set. Unlike isUnlockFeature, it reads
	/// m_notification_info directly, so a notification must already be stored.
	/// </summary>
	public List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> IsBurstArthurChecks()
	{
		// フィーチャー：アーサー・タイプ
		var arthur_features = new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>[] {
			new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.BURST_ARTHUR_MERCENARY,	ARTHUR_TYPE.MERCENARY),		// マーセナリー
			new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.BURST_ARTHUR_MILLIONAIRE,	ARTHUR_TYPE.MILLIONAIRE),	// ミリオネア
			new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.BURST_ARTHUR_THIEF,		ARTHUR_TYPE.THIEF),			// シーフ
			new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.BURST_ARTHUR_SINGER,		ARTHUR_TYPE.SINGER)			// 歌手
		};

		// 結果格納用リスト
		var resultList = new List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>>();

		// フィーチャー情報を元にアンロックされているバーストアーサー情報を生成してリストに登録
		foreach(var task in arthur_features.Select((x, i) => new { Feature = x, Index = i })) {
			var flags = 1L;
			var unlock_flags = m_notification_info.unlock_feature_flag;
			// The same bit test as isUnlockFeature: the feature's enum value shifts the 1 into
			// place before it is masked against the flags.
			var unlocked = ((flags << (int)task.Feature.item1) & unlock_flags) != 0;
			resultList.Add(new CSharpExtension.Tuple<ARTHUR_TYPE, bool>(task.Feature.item2, unlocked));
		}

		return resultList;
	}


	//--------------------------
	// アンロックされているアーサー制御
	//--------------------------

	public int GetUnlockBurstArthurNum() {
		// Counts the same four burst-arthur features as IsBurstArthurChecks, giving 0 to 4; unlike
		// that method, it returns 0 when no notification has been stored.
		int unlocked_num = 0;
		if (isUnlockFeature(FEATURE_TYPE.BURST_ARTHUR_MERCENARY)) {
			++unlocked_num;
		}
		if (isUnlockFeature(FEATURE_TYPE.BURST_ARTHUR_MILLIONAIRE)) {
			++unlocked_num;
		}
		if (isUnlockFeature(FEATURE_TYPE.BURST_ARTHUR_THIEF)) {
			++unlocked_num;
		}
		if (isUnlockFeature(FEATURE_TYPE.BURST_ARTHUR_SINGER)) {
			++unlocked_num;
		}
		return unlocked_num;
	}


//-------------------------------------------------------------------------

#region ネットワーク

	//--------------------------
	// 接続
	//--------------------------
	public void onConnect(ref ConnectReceiveData cnct, CommonReceiveData cmmn)
	{
		// On failure nothing from the reply is stored, and the error dialog's callback leads back
		// to the title.
		if(cmmn.res_code != (int)RESULT_CODE.SUCCESS)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmmn, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		// リビジョン保存
		m_revision = cmmn.revision;

		// プッシュオプション保存
		m_push_option = cnct.push_option;
		// ゲームオプション保存
		m_game_option = cnct.game_option;
		// ナビアンロック状態
		m_navi_unlock_flag = cnct.navi_unlock_flag;
		// CL行動ビヘイビアフラグ保存
		m_cl_behavior_flag = cnct.cl_behavior_flag;
		// マルチデバイス連動
		m_is_multidevice = (1 == cnct.is_multidevice_share);

		// ユーザーデータ登録フラグ無し
		if(cnct.is_user == 0)
		{
			// No user exists on the server yet, so the client goes through the intro tutorial
			// path.
			Dbg.Log("Don't created UserInfo!!");
			m_is_user_created = false;

			//-- ストーリーチュートリアル
			IntroMgr INTRO_MANAGER;
			// Both the key name and the stored step sit under an AES2-encrypted name; with no
			// stored value the step reads as NONE.
			int INTRO_STEP = PlayerPrefs.GetInt(AES2.EncryptRJ256("intro_main_step"), (int)IntroMgr.STEP.NONE);

			if (TSingleton<KPIMgr>.instance != null) {
				TSingleton<KPIMgr>.instance.TutorialProgressSend(TUTORIAL_PROGRESS.GAME_START);
			}

			// A stored step at INTRO_END or later (intro over, yet no user) is rewound: to
			// INTRO_USERCREATE if the first download finished, otherwise to the story INTRO_C0. INTRO_STEP still holds the value read before
			// this write, and the check below uses that old value.
			if ((int)IntroMgr.STEP.INTRO_END <= INTRO_STEP) {
				if (PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1) {
					PlayerPrefs.SetInt(AES2.EncryptRJ256("intro_main_step"), (int)IntroMgr.STEP.INTRO_USERCREATE);	// チュートリアルのキー入力開始はチームガチャ
				} else {
					PlayerPrefs.SetInt(AES2.EncryptRJ256("intro_main_step"), (int)IntroMgr.STEP.INTRO_C0);	// チュートリアルのキー入力開始はストーリー
				}
			}

			// Asset download starts only if assets are not complete and the old step lies between
			// INTRO_DOWNLOAD_C0 and INTRO_END inclusive.
			if ((App.INITASSETS_STATE.COMPLETE != TMonoBehaviourSingleton<App>.instance.INITASSTES_STATE) && ((int)IntroMgr.STEP.INTRO_DOWNLOAD_C0 <= INTRO_STEP) && (INTRO_STEP <= (int)IntroMgr.STEP.INTRO_END)) {
				TMonoBehaviourSingleton<App>.instance.initializeAssetsReq(new App.InitAssetsReqData()
				{
					req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE
				});
				TMonoBehaviourSingleton<App>.instance.is_reinit_assets = false;		// 画像のダウンロードを開始したのでフラグクリア
			}

			// Runs last in this branch, after the stored step may have been rewritten and asset
			// loading may have been started.
			INTRO_MANAGER = ServiceLocator<IntroMgr>.instance;
			INTRO_MANAGER.initialize();
			//-- ストーリーチュートリアル
		}
		// ユーザーデータ登録フラグ有り
		else
		{
			Dbg.Log("UserInfo created Already!!");
			m_is_user_created = true;

			// The bridge flag uses a plain key, while the download-complete flag uses the
			// encrypted key name also used in the no-user branch.
			bool isBridgeUser = (PlayerPrefs.GetInt("iniesta_bridge", 0) == 1) ? true : false;

			bool isTutorialKeep = (PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1) ? true : false;

			// ブリッジユーザーの場合は強制タイトル
			// KPI送信 失敗 チュートリアルを完了していないものはインストールカウント扱い
			if((isBridgeUser == true) || (isTutorialKeep == false)) {
				// Either a bridge user or an unfinished initial download sends the player to the
				// intro at BRIDGE_LOGIN. The step is set before initialize so that initialize sees
				// it.
				var INTRO_MANAGER = ServiceLocator<IntroMgr>.instance;
				INTRO_MANAGER.step = IntroMgr.STEP.BRIDGE_LOGIN;
				INTRO_MANAGER.initialize();
			} else {
				ResourceCheck();
			}
		}
	}

	//--------------------------
	// ホーム画面
	//--------------------------

	// 送信
	public void HomeShowSend(Action<HomeShowReceiveData> callback)
	{
		// Stores the callback, replacing any earlier one, before sending. onHomeShow never clears
		// it, so a later reply with no new send calls the same callback again.
		var protoMgr = proto_cl.ProtoMgr.instance;

		// 送信データ
		var data = new HomeShowSendData();

		// コールバック
		onHomeShowReceiveCallback = callback;
		
		// プロトコル
		protoMgr.HomeShowSend(data);
	}

	// 受信
	Action<HomeShowReceiveData> onHomeShowReceiveCallback;
	public void onHomeShow(ref HomeShowReceiveData hmwd, CommonReceiveData cmwd)
	{
		// A failed reply is dropped without a dialog, and the callback is not called.
		if(cmwd.res_code != (int)RESULT_CODE.SUCCESS) return;

		
		// ユーザー情報を保存
		setUserInfo(ref hmwd.user);	// ナビ情報とランク情報も一緒に

		// クリスタルボーナス情報を更新
		setPurchaseBonusTime(hmwd.purchase_bonus_end_time, hmwd.purchase_present_end_time);

		// ナビアンロック状態を同期
		if (hmwd.login_bonus_beginner != null) {
			// Only the first entry of each bonus list is used. day_num counts from 1, so day_num 3
			// takes reward[2].
			unlockNaviCharacter(hmwd.login_bonus_beginner[0].reward[hmwd.login_bonus_beginner[0].day_num - 1].reward);
		}
		if (hmwd.login_bonus_daily != null) {
			unlockNaviCharacter(hmwd.login_bonus_daily[0].reward.reward);
		}
		if (hmwd.login_bonus_total != null) {
			unlockNaviCharacter(hmwd.login_bonus_total[0].reward.reward);
		}

		// コールバック呼び出し
		if (onHomeShowReceiveCallback != null) {
			onHomeShowReceiveCallback(hmwd);
		}
	}

	/// <summary>
	/// Sends nothing to the server: the callback, if given, runs at once and synchronously.
	/// </summary>
	public void PurchaseInfoSyncSend(Action callback)
	{
		if (callback != null) {
			callback();
		}
	}

	
	//--------------------------
	// ナビキャラ選択送信
	//--------------------------

	// 送信
	public void NaviSelectSend(int navi_id)
	{
		// 送信データ
		var data = new NaviSelectSendData();
		// The navi id is narrowed to sbyte for the request.
		data.navi_type = (sbyte)navi_id;

		// プロトコル
		proto_cl.ProtoMgr.instance.NaviSelectSend(data);
	}

	// 受信
	public void onNaviSelect(NaviSelectReceiveData ntrd, CommonReceiveData cmnd)
	{
		// Works as a one-shot: after the reply, every subscriber is removed, so a listener must
		// subscribe again before each send. The push and game option handlers below behave the
		// same way.
		if (onNaviSelectReceiveCallback != null) {
			onNaviSelectReceiveCallback(cmnd);
		}
		onNaviSelectReceiveCallback = null;
	}


	//--------------------------
	// プッシュオプション変更通知
	//--------------------------

	// 送信
	public void PushOptionChangeSend(int enable_flag)
	{
		// 送信データ作成
		var data = new UpdPushOptionSendData();
		data.option.enable_flag = enable_flag;

		// プロトコル
		proto_cl.ProtoMgr.instance.UpdPushOptionSend(data);
	}

	// 受信
	public void onPushOptionChange(UpdPushOptionReceiveData pocr, CommonReceiveData cmnd)
	{
		if (onPushOptionChangeCallback != null) {
			onPushOptionChangeCallback(cmnd);
		}
		onPushOptionChangeCallback = null;
	}


	//--------------------------
	// ゲームオプション変更通知
	//--------------------------

	// 送信
	public void GameOptionChangeSend(int enable_flag)
	{
		// 送信データ作成
		var data = new UpdGameOptionSendData();
		data.game_option.enable_flag = enable_flag;

		// プロトコル
		proto_cl.ProtoMgr.instance.UpdGameOptionSend(data);
	}

	// 受信
	public void onGameOptionChange(UpdGameOptionReceiveData gocr, CommonReceiveData cmnd)
	{
		if (onGameOptionChangeCallback != null) {
			onGameOptionChangeCallback(cmnd);
		}
		onGameOptionChangeCallback = null;
	}

	public void OptionChangeSend(int pushOptionEnableFlag, int optionEnableFlag)
	{
		// Two independent requests go out back to back; each reply fires and then clears only its
		// own event.
		PushOptionChangeSend(pushOptionEnableFlag);
		GameOptionChangeSend(optionEnableFlag);
	}

	#region アセットバンドル整合性チェック

	public void ResourceCheck()
	{
		// The result arrives later, in OnResourceCheckCallback.
		TSingleton<ResourceVersionChecker>.instance.checkResource(OnResourceCheckCallback);
	}

	void OnResourceCheckCallback(bool isInstall, bool isCancel)
	{
		// A cancelled check leaves everything as it is; no scene change is requested.
		if (isCancel == true)
		{
			return;
		}

		// 本体に対して行っている処理を行う

		// キャッシュがなかった場合または、
		if ((TMonoBehaviourSingleton<App>.instance.INITASSTES_STATE != App.INITASSETS_STATE.COMPLETE) ||
			(TMonoBehaviourSingleton<App>.instance.is_reinit_assets == true)) {
			// Assets are requested when they are not complete or a reinit was flagged, and the
			// flag is then cleared so that the next check does not request them again.
			TMonoBehaviourSingleton<App>.instance.initializeAssetsReq(new App.InitAssetsReqData()
			{
				req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE
			});
			TMonoBehaviourSingleton<App>.instance.is_reinit_assets = false;
		}

		// 初回起動ならは処理を分ける
		if (isInstall == true) {

			// ストーリーデモへ
			TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_INTRO, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
			// A fresh install goes to the intro scene with IntroMgr at BRIDGE_LOGIN; otherwise the
			// player goes home through the save-data check as a re-login.
			ServiceLocator<IntroMgr>.instance.step = IntroMgr.STEP.BRIDGE_LOGIN;
			ServiceLocator<IntroMgr>.instance.initialize();
		} else {

			// Homeへ.	通常もって行きたいけど仮実装で再ログイン扱い
			gotoHomeFromStart(Home.NaviBehaviourID.ReLogin);
		}
	}

	#endregion

	//--------------------------
	// 押しに行くにゅー
	//--------------------------

	// 送信
	public void ShareCodePublish()
	{
		// プロトコル
		proto_cl.ProtoMgr.instance.ShareCodePublishSend(new ShareCodePublishSendData());
	}

	// 受信
	public void onShareCodePublish(ShareCodePublishReceiveData info, CommonReceiveData cmnd)
	{
		if (cmnd.res_code == (int)RESULT_CODE.SUCCESS) {
			// The server clock is set from the reply before the event fires. This event is not
			// cleared after use, unlike the option events. On failure, a dialog appears only when
			// res_str is not empty.
			TSingleton<SVTime>.instance.SetTime(info.now_time);
			// コールバック呼び出し
			if ( onShareCodePublishCallback != null )
			{
				onShareCodePublishCallback(info);
			}
		} else if(!string.IsNullOrEmpty(cmnd.res_str)) {
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(cmnd.res_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}
	}


	//--------------------------
	// 押しに来てにゅー
	//--------------------------

	// 送信
	public void ShareCodeQuit()
	{
		// プロトコル
		proto_cl.ProtoMgr.instance.ShareCodeQuitSend(new ShareCodeQuitSendData());
	}
	// 受信
	public void onShareCodeQuit(ShareCodeQuitReceiveData dummy, CommonReceiveData cmnd)
	{
		if (cmnd.res_code == (int)RESULT_CODE.SUCCESS)
		{
		}
	}

	#endregion


#region セーブデータ関連
	// セーブデータロードのエラーハンドリングは厄介やったので外部化
	public void onErrorLoadSaveData(GameObject dummy)
	{
		// ちょっと失敗するとリスタートさせたい気持ちをぬぐえない
		// とりあえずちゃんと行うのならば、通信でサーバにハッキングチェックを求める等
		// 考えられる手法とその負荷の割に大事なことではないような(´・ω・｀)

		TSingleton<SaveDataMgr>.instance.deleteSaveData();
		// Also used as the error dialog's callback from loadSaveData; the GameObject argument is
		// ignored. The scene change is requested first, and the popups are cleared after it.
		TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_HOME, 0, (int)Home.NaviBehaviourID.SaveDataError, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
		// Every popup kind from 0 up to sizeof_KIND - 1 is cleared.
		for (int i=0; i<(int)PopupUIMgr.KIND.sizeof_KIND; i++)
		{
			TSingleton<PopupUIMgr>.instance.clear( (PopupUIMgr.KIND)i );
		}
	}

	// セーブデータのロード NG等も含める
	public bool loadSaveData(out SaveDataMgr.LOAD_RESULT result)
	{
		bool ret = false;
		// Only the six S_ results count as a loadable save. Anything else, error codes included,
		// returns false, while result still carries the code.
		result = TSingleton<SaveDataMgr>.instance.load();
		switch (result)
		{
		case SaveDataMgr.LOAD_RESULT.S_EXPLORE:
		case SaveDataMgr.LOAD_RESULT.S_SOLOBATTLE:
		case SaveDataMgr.LOAD_RESULT.S_TEAMBATTLE:
		case SaveDataMgr.LOAD_RESULT.S_PVP:
		case SaveDataMgr.LOAD_RESULT.S_PVPONLINE:
		case SaveDataMgr.LOAD_RESULT.S_TEAMRACE:
			ret = true;
			break;
		default:
			break;
		}
		return ret;
	}
	public bool loadSaveData()
	{
		SaveDataMgr.LOAD_RESULT result;
		bool ret = loadSaveData(out result);
		// On success, the load result's int value goes to the comeback scene as its third
		// argument.
		if (ret)	// セーブデータロードシーンに飛ばす
		{
			TSingleton<SimpleSceneMgr>.instance.setNextSceneID(SCENE_ID.SCENE_COMEBACK, 0, (int)result, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
		}
		else
		{
			string error_message = string.Empty;
			switch (result)
			{
			case SaveDataMgr.LOAD_RESULT.E_VERSION:
				// E_VERSION selects message variant 1; every other failure selects variant 0.
				error_message = StaticStrTable.format(StaticStrTable.MAIN_ID.SAVEDATA, (int)StaticStrTable.SAVEDATA_SUB_ID.MES_DELETE, 1);
				break;
			default:
				error_message = StaticStrTable.format(StaticStrTable.MAIN_ID.SAVEDATA, (int)StaticStrTable.SAVEDATA_SUB_ID.MES_DELETE, 0);
				break;
			}
			// ダイアログ
			TSingleton<DialogMgr>.instance.openErrorDialog(
				error_message,
				onErrorLoadSaveData
				);
		}
		// On failure, the save is not deleted here: that happens in onErrorLoadSaveData when the
		// dialog calls it.
		return ret;
	}
#endregion


}

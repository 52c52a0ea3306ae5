/*
 * Runs one PvP battle-server session: requests go out through PvPsvClient, and the server's
 * replies come back through the Recv* and On* methods, which update room and member state and
 * notify battle and UI singletons. Each pending request is a bit in m_trans_flag, and every
 * flagCtrl call toggles that bit and raises or lowers the wait wall, so a request sets its bit and
 * the matching reply or exception clears it. Update must run every frame: it polls the client and,
 * if the connection drops mid-battle, starts the rejoin states EXEC, then WAIT, then READY.
 * Initialize must run first, because it creates the client and the member array.
 */
using System;
using UnityEngine;
using proto;
using scene;
using ui;
using battle;

public class PvPsvMgr : TSingleton<PvPsvMgr>
{
	// 部屋情報
	private PvPRoomMemberInfo[] m_member_info_list = null;
	/// <summary>
	/// Set only by a successful create or enter reply; RoomId reports 0 while it is null.
	/// </summary>
	private PvPRoomInfo m_room_info = null;
	private PvPsvMgr.COMEBACK_STATE m_comeback_state = PvPsvMgr.COMEBACK_STATE.NONE;
	// 接続
	private PvPsvClient m_pvpsv_client = null;
	/// <summary>
	/// Passed to the client on Connect; RecvPvpsvChange overwrites its host, ports, token and
	/// signature in place.
	/// </summary>
	private BattleSvInfo m_sv_info = null;
	/// <summary>
	/// Non-null marks a pending server switch; close() consumes it and reconnects instead of
	/// running the close callback.
	/// </summary>
	private PvPsvChange m_sv_change = null;
	// 別サーバー接続フラグ
	private int m_trans_flag = (int)TRANS_FLAG.NONE;
	// 選択
	private BATTLE5_MEMBER_TYPE m_select_member_type = BATTLE5_MEMBER_TYPE.NONE;
	private int m_limit_time = 0;
	/// <summary>
	/// Makes the disconnect handling in Update run once per lost connection; OnConnect and Reset
	/// clear it.
	/// </summary>
	private bool m_close_notify = false;
	/// <summary>
	/// Stored by Close(is_delete) so that close() calls Delete after the close callback.
	/// </summary>
	private bool m_is_delete = false;
	/// <summary>
	/// Set when the game ends or a rejoin is refused; while true, Update does not treat a closed
	/// connection as a mid-battle drop.
	/// </summary>
	private bool m_is_gameend = false;
	/// <summary>
	/// Set by OnDisconnect; Reset does not clear it, so after a server disconnect Update never
	/// starts a rejoin.
	/// </summary>
	private bool m_is_disconnected = false;
	/// <summary>
	/// True after a successful create and false after a successful enter; member-type and end-type
	/// conversion depend on it.
	/// </summary>
	private bool m_is_host = false;
	/// <summary>
	/// Set by SendRetire so that RecvGameClose also sends the online result.
	/// </summary>
	private bool m_is_retire = false;

	// 初期化か
	private bool m_is_init = false;
	// 接続コールバック
	private System.Action<bool> m_connect_cb = null;
	// クローズコールバック
	private System.Action m_close_cb = null;
	// 部屋入出コールバック
	private System.Action<int, string> m_entry_cb = null;
	// NPC部屋作成待ちで切断
	private bool m_is_npc_room_wait_disconnect = false;
	// NPC部屋削除フラグ
	private bool m_is_npc_room_delete = false;

	/// <summary>
	/// Rejoin progress: Update sets EXEC, RecvComebackResult sets WAIT, Update moves WAIT to READY,
	/// and OnClose or RecvRoomComeback returns it to NONE.
	/// </summary>
	public enum COMEBACK_STATE
	{
		NONE,
		EXEC,		// 再入室要求送信
		WAIT,		// 再入室結果待ち
		READY,		// 再入室準備完了
		FAILED,		// NPC戦：再入室失敗
	}
	public COMEBACK_STATE ComebackState
	{
		get { return m_comeback_state; }
		set { m_comeback_state = value; }
	}

	// 通信処理中か
	public bool IsInTrans
	{
		// True while any request bit is pending.
		get { return m_trans_flag > 0; }
	}

	public bool IsHost
	{
		get { return m_is_host; }
	}
	// NPC部屋作成待ちで切断
	public bool IsNpcRoomWaitDisconnect
	{
		get { return m_is_npc_room_wait_disconnect; }
		set { m_is_npc_room_wait_disconnect = value; }
	}
	// NPC部屋削除フラグ
	public bool IsNpcRoomDelete
	{
		get { return m_is_npc_room_delete; }
		set { m_is_npc_room_delete = value; }
	}

	public long RoomId
	{
		get { return (m_room_info == null? 0 : m_room_info.roomid); }
	}

	public BATTLE5_MEMBER_TYPE SelectMemberType
	{
		// Stored in the server's numbering and converted to the local view on each read.
		get { return convMemberType(m_select_member_type); }
	}

	public int LimitTime
	{
		get { return m_limit_time; }
	}

	// The opponent is a CPU (an NPC room).
	public bool isCPU()
	{
		PvPRoomMemberInfo info = getEnemyRoomMemberInfo();
		// Null-safe: with no matching enemy entry the result is false.
		return (info != null && info.is_cpu != 0);
	}

	// It is the user side's turn, so this player may act.
	public bool enable_turn
	{
		get { return TSingleton<BattleParamMgr>.instance != null && TSingleton<BattleParamMgr>.instance.turn_side == BATTLE_SIDE.USER; }
	}

	// 初期化
	public void Initialize()
	{
		// Repeat calls are ignored, so the client and member array are built once per instance.
		if(m_is_init) return;
		m_pvpsv_client = new PvPsvClient();
		// One slot per room member, filled by RecvRoomMember at the index of each converted member
		// type.
		m_member_info_list = new PvPRoomMemberInfo[(int)Const.PVP_ROOM_MEMBER_MAX];

		IsNpcRoomWaitDisconnect = false;
		IsNpcRoomDelete = false;

		m_is_init = true;
	}

	public void Delete()
	{
		m_pvpsv_client = null;
		m_sv_info = null;
		m_connect_cb = null;
		m_close_cb = null;
		m_entry_cb = null;
		TSingleton<PvPsvMgr>.delete();
	}

	/// <summary>
	/// Clears per-room state before create or enter; the room info, member slots, callbacks and
	/// m_is_disconnected are left as they are.
	/// </summary>
	public void Reset()
	{
		m_trans_flag = (int)TRANS_FLAG.NONE;
		m_select_member_type = BATTLE5_MEMBER_TYPE.NONE;
		m_limit_time = 0;
		m_close_notify = false;
		m_is_delete = false;
		ComebackState = COMEBACK_STATE.NONE;
		m_is_gameend = false;
		m_is_host = false;
		m_is_retire = false;
	}

	public void Update()
	{
		// Does nothing before Initialize or after Delete.
		if(m_pvpsv_client == null) return;
		m_pvpsv_client.Poll();

		if(IsConnected()){
			switch(ComebackState){
			// WAIT becomes READY only on a frame with no battle direction, result-command playback
			// or NPC event running, so the switch may take several frames.
			case COMEBACK_STATE.WAIT:
				if(TSingleton<BattleDirectionMgr>.instance.isDirect()) break;
				if(TSingleton<BattleResultCmdMgr>.instance.isDirect()) break;
				if(TSingleton<NPCEventMgr>.instance.isEvent()) break;
				ComebackState = COMEBACK_STATE.READY;
				TSingleton<BattleDirectionMgr>.instance.notifyReadyToComeback();
				break;
			}
		} else {
			// A drop counts only during a battle that has not ended and was not ended by a server
			// disconnect.
			if(!m_is_disconnected && !m_is_gameend && TSingleton<BattleMgr>.instance != null && TSingleton<BattleMgr>.instance.isBattle){
				if(m_close_notify) return;
				m_close_notify = true;
				// While a fade covers the FADE layer, no rejoin is tried: an error dialog sends
				// the player to the title scene.
				if(TSingleton<ScreenEffectMgr>.instance.isExistFade(Global.LAYER.FADE)){
					TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.getString(240, 20, 3), obj => {
							TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_TITLE);
							TSingleton<ScreenEffectMgr>.instance.fade(Color.black, Color.black, 0f, Global.LAYER.FADE, true, true);
					});
					return;
				}
				// Otherwise the rejoin starts in EXEC and battle direction is told about the drop.
				ComebackState = COMEBACK_STATE.EXEC;
				TSingleton<BattleDirectionMgr>.instance.notifyDisconnect();
			}
		}
	}

	public void SetConnectCb(System.Action<bool> cb)
	{
		// Holds one subscriber: a later Set is ignored until the current one is removed.
		if(m_connect_cb != null) return;
		m_connect_cb = cb;
	}

	public void RemoveConnectCb(System.Action<bool> cb)
	{
		if(m_connect_cb == null) return;
		// Removing a different delegate leaves the slot unchanged, so later SetConnectCb calls are
		// still ignored.
		m_connect_cb -= cb;
	}

	public void SetCloseCb(System.Action cb)
	{
		if(m_close_cb != null) return;
		m_close_cb = cb;
	}

	public void RemoveCloseCb(System.Action cb)
	{
		if(m_close_cb == null) return;
		m_close_cb -= cb;
	}

	public void SetEntryCb(System.Action<int, string> cb)
	{
		if(m_entry_cb != null) return;
		m_entry_cb = cb;
	}

	public void RemoveEntry(System.Action<int, string> cb)
	{
		if(m_entry_cb == null) return;
		m_entry_cb -= cb;
	}

	public void SetSvInfo(BattleSvInfo sv_info)
	{
		m_sv_info = sv_info;
	}

	public bool IsConnected()
	{
		return m_pvpsv_client.IsConnected();
	}

	public bool IsComeback()
	{
		// Every state other than NONE counts as a rejoin, FAILED included.
		return (ComebackState != COMEBACK_STATE.NONE ? true : false);
	}

	// 部屋参加状況確認
	public bool IsRoomMemberGathered()
	{
		int length = m_member_info_list.Length;
		for(int i = 0; i < length; i++){
			PvPRoomMemberInfo info = m_member_info_list[i];
			if(info == null) return false;
		}
		return true;
	}

	// メンバー登録情報取得
	public PvPRoomMemberInfo getRoomMemberInfo(BATTLE5_MEMBER_TYPE member_type)
	{
		int index = BattleDefs.getMemberTypeIndex(member_type);
		// A type with no valid index returns null instead of throwing.
		if(index < 0 || m_member_info_list.Length <= index) return null;
		return m_member_info_list[index];
	}

	public PvPRoomMemberInfo getEnemyRoomMemberInfo()
	{
		PvPRoomMemberInfo ret = null;
		int length = m_member_info_list.Length;
		for(int i = 0; i < length; i++){
			PvPRoomMemberInfo info = m_member_info_list[i];
			if(info == null) continue;
			if(BattleDefs.isUserMember(info.member_type)) continue;
			// Skips enemies whose arthur_type no longer equals init_arthur_type, so the result is
			// the first enemy still on its initial type, or null.
			if((int)info.init_arthur_type != info.arthur_type) continue;
			ret = info;
			break;
		}
		return ret;
	}

	// バトルゲーム内スピード取得
	public float GetBattleGameSpeed()
	{
		// The server sends speed in hundredths: 150 gives 1.5f. Throws if no room has been joined.
		return m_room_info.game_speed * 0.01f;
	}

	/// <summary>
	/// Toggles one bit and pairs it with the wall. Example: mask 0 with CONNECT (2) becomes 2 and
	/// raises the wall; a second call makes it 0 and clears the wall.
	/// </summary>
	private void flagCtrl(TRANS_FLAG flag)
	{
		if(isTrans(flag)){
			TSingleton<ScreenEffectMgr>.instance.clearWaitWall();
			m_trans_flag ^= (int)flag;
		} else {
			TSingleton<ScreenEffectMgr>.instance.waitWall();
			m_trans_flag |= (int)flag;
		}
	}

	private bool isTrans(TRANS_FLAG flag)
	{
		return ((m_trans_flag & (int)flag) > 0);
	}

	private void close()
	{
		// A pending server switch reconnects to the new server and skips the close callback,
		// Delete and the flag cleanup.
		if(m_sv_change != null){
			m_sv_change = null;
			Connect();
			return;
		}
		if(m_close_cb != null) m_close_cb();
		if(m_is_delete) Delete();
		// Clears every pending flag, lowering the wait wall for each one.
		foreach(TRANS_FLAG flag in Enum.GetValues(typeof(TRANS_FLAG))){
			// NONE is 0, so isTrans skips it and only real bits are cleared, each lowering its
			// wall.
			if(isTrans(flag)) flagCtrl(flag);
		}
		m_trans_flag = (int)TRANS_FLAG.NONE;
	}

	public BATTLE5_MEMBER_TYPE convMemberType(BATTLE5_MEMBER_TYPE member_type)
	{
		// Types that are neither user nor enemy map to NONE.
		BATTLE5_MEMBER_TYPE ret = BATTLE5_MEMBER_TYPE.NONE;
		if(BattleDefs.isUserMember(member_type)){
			ret = convMemberTypeUserToEnemy(member_type);
		} else if(BattleDefs.isEnemyMember(member_type)){
			ret = convMemberTypeEnemyToUser(member_type);
		}
		return ret;
	}

	private BATTLE5_MEMBER_TYPE convMemberTypeUserToEnemy(BATTLE5_MEMBER_TYPE member_type)
	{
		// サーバーはメンバータイプの並びを 味方→敵 で表している
		// 自分ホスト:	味方[0-4] 敵[5-9] 
		// 自分ゲスト:	味方[5-9] 敵[0-4]
		// そのため、ゲストの場合はサーバーに送る味方の番号は+5して、
		// 敵の番号は-4する
		if(m_is_host) return member_type;
		int index = BattleDefs.getUserMemberTypeIndex(member_type);
		return (BATTLE5_MEMBER_TYPE)(5 + index);
	}

	private BATTLE5_MEMBER_TYPE convMemberTypeEnemyToUser(BATTLE5_MEMBER_TYPE member_type)
	{
		if(m_is_host) return member_type;
		int index = BattleDefs.getEnemyMemberTypeIndex(member_type);
		// Example: as guest, enemy index 2 becomes member type value 3.
		return (BATTLE5_MEMBER_TYPE)(++index);
	}

	public BATTLE_END convBattleEndType(BATTLE_END end_type)
	{
		return convBattleEndTypeEnemyToUser(end_type);
	}

	private BATTLE_END convBattleEndTypeEnemyToUser(BATTLE_END end_type)
	{
		// A guest swaps USER_WIN and ENEMY_WIN; every other value passes through.
		if(m_is_host) return end_type;
		switch(end_type){
		case BATTLE_END.USER_WIN:	end_type = BATTLE_END.ENEMY_WIN;	break;
		case BATTLE_END.ENEMY_WIN:	end_type = BATTLE_END.USER_WIN;	break;
		}
		return end_type;
	}

	public void SendAdminCmd(string cmd)
	{
		m_pvpsv_client.SendAdminCmd(cmd);
	}

	// PvP鯖接続
	public void Connect()
	{
		// A second call while connecting is ignored.
		if(isTrans(TRANS_FLAG.CONNECT)) return;
		flagCtrl(TRANS_FLAG.CONNECT);
		// A -1 result completes at once through OnConnect; otherwise the CONNECT bit stays set
		// until OnConnect or OnException clears it.
		if(m_pvpsv_client.Connect(m_sv_info) != -1) return;
		OnConnect();
	}

	// PvP鯖切断
	public void Close(bool is_delete)
	{
		// Stored first so close() sees it on either path.
		m_is_delete = is_delete;
		if(IsConnected()){
			m_pvpsv_client.Close();
		} else {
			close();
		}
	}

	// 部屋作成
	public void RoomCreateSend()
	{
		if(isTrans(TRANS_FLAG.CREATE)) return;
		// Reset zeroes m_trans_flag, so it must run before the CREATE bit is set.
		Reset();
		flagCtrl(TRANS_FLAG.CREATE);
		GameMgr gameMgr = TSingleton<GameMgr>.instance;
		string passwd;
		// Rank battles never send a password; other rooms send it only when is_password is
		// non-zero.
		if(TSingleton<PvPMgr>.instance.battleType == PVP_BATTLE_TYPE.RANK) {
			passwd = String.Empty;
		} else {
			if(gameMgr.TeamSlStBattleRmData.is_password == 0) {
				passwd = String.Empty;
			} else {
				passwd = gameMgr.TeamSlStBattleRmData.password;
			}
		}

		PvPRankCsvData rank_data = TSingleton<PvPRankContainer>.instance.getRankDataByTotalPoint(TSingleton<PvPMgr>.instance.pvpShowData.pvp_point);
		
		// The token and signature come from m_sv_info, so SetSvInfo or a server switch must come
		// first.
		m_pvpsv_client.SendRoomCreateRequestPvP(gameMgr.user_info.userid, (int)TSingleton<PvPMgr>.instance.battleType, passwd, TSingleton<PvPMgr>.instance.selectArthurType, TSingleton<PvPMgr>.instance.pvpOnlineEntryData.fieldid, rank_data.rank, m_sv_info.auth_token, m_sv_info.signature);
	}

	// 入室
	public void RoomEnterSend()
	{
		if(isTrans(TRANS_FLAG.ENTER)) return;
		Reset();
		flagCtrl(TRANS_FLAG.ENTER);
		if(TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null){
			TSceneBaseBehaviourSingleton<TeamSlPl>.instance.updateMatchingProgress(StrTable.getString(StrTable.MAIN_ID.PVP, 0, 24));
		}
		GameMgr gameMgr = TSingleton<GameMgr>.instance;
		string passwd;
		if(TSingleton<PvPMgr>.instance.battleType == PVP_BATTLE_TYPE.RANK) {
			passwd = String.Empty;
		} else {
			if(gameMgr.TeamSlStBattleRmData.is_password == 0) {
				passwd = String.Empty;
			} else {
				passwd = gameMgr.TeamSlStBattleRmData.password;
			}
		}

		PvPRankCsvData rank_data = TSingleton<PvPRankContainer>.instance.getRankDataByTotalPoint(TSingleton<PvPMgr>.instance.pvpShowData.pvp_point);

		// The room id comes from entry data, which RecvPvpsvChange may rewrite.
		m_pvpsv_client.SendRoomEnterRequestPvP(gameMgr.user_info.userid, TSingleton<PvPMgr>.instance.pvpOnlineEntryData.roomid, passwd, TSingleton<PvPMgr>.instance.selectArthurType, rank_data.rank, m_sv_info.auth_token, m_sv_info.signature);
	}

	// ロード終了
	public void SendLoadingFinish()
	{
		// Sent only while a battle is running.
		if(!TSingleton<BattleMgr>.instance.isBattle) return;
		// A rejoin is a resume. The server already tracks the resume count, so no loading-finish
		// is sent.
		if(IsComeback()){
			// 続きから再開の数え上げはサーバーが管理しているのでコールしない
		} else {
			// Synchronized request
			m_pvpsv_client.SendLoadingFinish();
		}
	}

	// ゲームスタート演出終了
	public void SendGameStartFinish()
	{
		m_pvpsv_client.SendGameStartFinish();
	}

	// ターン演出冒頭シーケンス終了
	public void SendTurnPhaseFinish()
	{
		m_pvpsv_client.SendTurnPhaseFinish();
	}

	// 攻撃シーケンス終了
	public void SendUserAttackFinish()
	{
		// Opens the sync wait and ends the selection timer before telling the server the attack
		// finished.
		TSingleton<BattleDirectionMgr>.instance.notifyOpenSynchroWait();
		TSingleton<BattleDirectionMgr>.instance.notifySelectArthurTimerEnd();
		m_pvpsv_client.SendUserAttackFinish();
	}

	// 途中だった部屋への再入室
	public bool SendComeback()
	{
		UserInfo userInfo = TSingleton<GameMgr>.instance.user_info;
		// Needs room info from a create or enter reply; returns false without it.
		if(m_room_info == null){
			Dbg.LogBattle("SendComeback: error! room_info null", true);
			return false;
		}
		// Uses the stored rejoin token and the battle result push index; RecvRoomComeback replaces
		// the token afterwards.
		m_pvpsv_client.SendComeback(userInfo.userid, m_room_info.roomid, m_room_info.comeback_token, TSingleton<BattleMgr>.instance.battle_result_push_index);
		return true;
	}

	// バトルシーン復帰完了
	public void SendReadyToComeback()
	{
		m_pvpsv_client.SendReadyToComeback();
	}

	// カードプレイ送信
	public void SendCardPlay(BATTLE5_MEMBER_TYPE member_type)
	{
		MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
		// Nothing is sent if the member has no data.
		if(memberData == null || memberData.arthur == null){
			Dbg.LogBattle("SendCardPlay: error! hand_data null", true);
			return;
		}
		BATTLE5_CARD_TYPE[]		cards;
		BATTLE5_MEMBER_TYPE[]	targets;
		BATTLE5_SPHR_SLOT		spher;
		BATTLE5_MEMBER_TYPE		provoke;
		memberData.arthur.hands_data.getCardPlay(out cards, out targets, out spher, out provoke);
		// スフィアスロットは共有
		m_pvpsv_client.SendCardPlayPvP((int)convMemberType(member_type),
			(int)cards[0], (int)convMemberType(targets[0]),
			(int)cards[1], (int)convMemberType(targets[1]),
			(int)cards[2], (int)convMemberType(targets[2]),
			(int)cards[3], (int)convMemberType(targets[3]),
			(int)cards[4], (int)convMemberType(targets[4]),
			(int)spher, (int)convMemberType(provoke));
	}

	// カードプレイ送信(タイムアップ)
	public void SendCardPlayTimeup(BATTLE5_MEMBER_TYPE member_type)
	{
		MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
		if(memberData == null || memberData.arthur == null){
			Dbg.LogBattle("SendCardPlayTimeup: error! hand_data null", true);
			return;
		}
		BATTLE5_CARD_TYPE[]		cards;
		BATTLE5_MEMBER_TYPE[]	targets;
		BATTLE5_SPHR_SLOT		spher;
		BATTLE5_MEMBER_TYPE		provoke;
		memberData.arthur.hands_data.getCardPlay(out cards, out targets, out spher, out provoke);
		// スフィアスロットは共有
		m_pvpsv_client.SendCardPlayTimeupPvP((int)convMemberType(member_type),
			(int)cards[0], (int)convMemberType(targets[0]),
			(int)cards[1], (int)convMemberType(targets[1]),
			(int)cards[2], (int)convMemberType(targets[2]),
			(int)cards[3], (int)convMemberType(targets[3]),
			(int)cards[4], (int)convMemberType(targets[4]),
			(int)spher, (int)convMemberType(provoke));
	}

	// カードプランプレイ送信
	public bool SendCardPlayPlan(BATTLE5_MEMBER_TYPE member_type)
	{
		MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
		if(member_data == null || member_data.arthur == null){
			Dbg.LogBattle("SendCardPlayPlan: error! hand_data null", true);
			return false;
		}
		BATTLE5_CARD_TYPE[] cards;
		BATTLE5_MEMBER_TYPE[] targets;
		BATTLE5_SPHR_SLOT spher;
		BATTLE5_MEMBER_TYPE provoke;
		member_data.arthur.hands_data.getCardPlayPlan(out cards, out targets, out spher, out provoke);
		// A plan sends only the cards and sphere slot, without targets or provoke.
		m_pvpsv_client.SendCardPlayPlanPvP((int)convMemberType(member_type),
			(int)cards[0],
			(int)cards[1],
			(int)cards[2],
			(int)cards[3],
			(int)cards[4],
			(int)spher);
		return true;
	}

	// カードプレイタイムアップ（コマンドセット）
	public void SendCardPlayAuto(BATTLE5_MEMBER_TYPE member_type)
	{
		m_pvpsv_client.SendCardPlayAutoPvP((int)convMemberType(member_type));
	}

	// カードプレイ終了
	public void SendCardPlayFinish()
	{
		m_pvpsv_client.SendCardPlayFinishPvP();
	}

	public void SendRetire()
	{
		// Set before sending, because the game close that follows checks it.
		m_is_retire = true;
		m_pvpsv_client.SendRetire();
	}

	// 接続成功
	public void OnConnect()
	{
		// After the bit is cleared, a second call is ignored, so the connect callback runs once
		// per Connect.
		if(!isTrans(TRANS_FLAG.CONNECT)) return;
		flagCtrl(TRANS_FLAG.CONNECT);
		m_close_notify = false;
		// The callback receives the live connection state, which can be false.
		if(m_connect_cb != null) m_connect_cb(IsConnected());
	}

	// クローズ成功
	public void OnClose()
	{
		// Ends any rejoin before the shared close routine runs.
		ComebackState = COMEBACK_STATE.NONE;
		close();
	}

	//  例外発生
	public void OnException(string message, Exception exception)
	{
		// 部屋入出時にNPC部屋のクリアを行う
		if(m_trans_flag == (int)TRANS_FLAG.NONE) {
			// With no request pending, the NPC state object handles room deletion; if it does not
			// exist but an NPC room is awaited, deletion is flagged for later.
			if (TPvPStSingleton<PvPStNPC>.Instance != null) {
				TPvPStSingleton<PvPStNPC>.Instance.onRoomDelete();
			} else if (IsNpcRoomWaitDisconnect) {
				IsNpcRoomDelete = true;
			}
		}

		// Each pending bit is cleared, lowering the wall, and its owner is told: connect gets the
		// connection state, and create or enter get code -1 with the message.
		foreach(TRANS_FLAG arthurType in Enum.GetValues(typeof(TRANS_FLAG))){
			if(!isTrans(arthurType)) continue;
			flagCtrl(arthurType);
			switch(arthurType){
			case TRANS_FLAG.CONNECT:
				if(m_connect_cb != null) m_connect_cb(IsConnected());
				break;
			case TRANS_FLAG.CREATE:
			case TRANS_FLAG.ENTER:
				if(m_entry_cb != null) m_entry_cb(-1, String.Format("例外が発生しました\n{0}", message.ToString()));
				break;
			}
		}

		// バトル中の例外が蓄積した結果、バトル終了時に強制コールされた
		// Close処理を呼ぶ
		if(TSingleton<BattleMgr>.instance == null) Close(false);
	}

	// 部屋作成応答受信
	public void RecvRoomCreateRequestResult(string csv)
	{
		// A reply with no pending create is ignored.
		if(!isTrans(TRANS_FLAG.CREATE)) return;
		flagCtrl(TRANS_FLAG.CREATE);
		PvPRoomCreateRequestResult result = new PvPRoomCreateRequestResult();
		result.CsvParse(csv);
		// Host only on success; the entry callback always gets the code and text.
		if(result.res_code == 0){
			m_room_info = result.room_info;
			m_is_host = true;
		}
		if(m_entry_cb != null) m_entry_cb(result.res_code, result.res_str);
	}

	// 入室応答受信
	public void RecvRoomEnterRequestResult(string csv)
	{
		if(!isTrans(TRANS_FLAG.ENTER)) return;
		flagCtrl(TRANS_FLAG.ENTER);
		PvPRoomEnterRequestResult result = new PvPRoomEnterRequestResult();
		result.CsvParse(csv);
		// A failed enter keeps the previous room info.
		if(result.res_code == 0){
			m_room_info = result.room_info;
			m_is_host = false;
		}
		if(m_entry_cb != null) m_entry_cb(result.res_code, result.res_str);
	}

	// 室内メンバー情報受信
	public void RecvRoomMember(string csv)
	{
		PvPRoomMemberInfo info = new PvPRoomMemberInfo();
		info.CsvParse(csv);
		// 自身の情報かを取得するためマスタの情報を保持しておこうか
		BATTLE5_MEMBER_TYPE owner_member_type = info.member_type;
		info.member_type = convMemberType(info.member_type);
		int index = BattleDefs.getMemberTypeIndex(info.member_type);
		m_member_info_list[index] = info;
		// A user-side member whose arthur matches the selected one becomes this player's member
		// type.
		if(info.member_type <= BATTLE5_MEMBER_TYPE.USER4
		&& TSingleton<PvPMgr>.instance!= null
		&& info.arthur_type == TSingleton<PvPMgr>.instance.selectArthurType) {
			m_select_member_type = owner_member_type;
		}

		// Synchronized request
		if(IsRoomMemberGathered()){
			// Room loading is reported once every slot holds a member.
			m_pvpsv_client.SendRoomLoadingFinish();
		}
	}

	// 削除応答受信
	public void RecvRoomDelete(string csv)
	{

		if (TPvPStSingleton<PvPStNPC>.Instance != null) {
			TPvPStSingleton<PvPStNPC>.Instance.onRoomDelete();
		}
	}

	// カウントダウン終了応答受信
	public void RecvRoomCountdownFinish(string csv)
	{
		if (TPvPStSingleton<PvPStNPC>.Instance != null) {
			TPvPStSingleton<PvPStNPC>.Instance.onRoomCountdownFinish();
		}
	}

	// カウントダウン失敗応答受信
	public void RecvRoomCountdownFailed(string csv)
	{
		PvPRoomCountdownFailed result = new PvPRoomCountdownFailed();
		result.CsvParse(csv);
		if (TPvPStSingleton<PvPStNPC>.Instance != null) {
			TPvPStSingleton<PvPStNPC>.Instance.onRoomCountdownFailed(result.res_code, result.res_str);
		}
	}

	// バトル開始受信
	public void RecvApiGameStart(int value)
	{
		TSingleton<TeamBtMgr>.instance.m_game_direction = value;
		// A new game clears the end flag so drops are handled again.
		m_is_gameend = false;
	}

	// 行動移行制限時間受信
	public void RecvUserPhaseLimitTime(string csv)
	{
		LimitTime result = new LimitTime();
		result.CsvParse(csv);
		m_limit_time = result.time;
		TSingleton<BattleDirectionMgr>.instance.notifyLimitTime();
	}

	public void RecvGameClose(string csv)
	{
		GameEndResult result = new GameEndResult();
		result.CsvParse(csv);
		// Set before Close so that Update does not treat this close as a mid-battle drop.
		m_is_gameend = true;
		TSingleton<BattleDirectionMgr>.instance.notifyCloseSynchroWait();
		if(m_is_retire) TSingleton<ResultMgr>.instance.PvPOnlineResultSend();
		Close(false);
	}

	// 再入室結果受信
	public void RecvComebackResult(string csv)
	{
		// WAIT is set first; on success Update later moves it to READY.
		ComebackState = COMEBACK_STATE.WAIT;
		PvPComebackResult result = new PvPComebackResult();
		result.CsvParse(csv);
		// A refused rejoin ends the game, and the dialog closes the session and goes to the title
		// scene.
		if(result.res_code != 0){
			m_is_gameend = true;
			TSingleton<DialogMgr>.instance.openErrorDialog(result.res_str, (GameObject obj) => {
					Close(false);
					TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_TITLE);
			});
			return;
		}
		TSingleton<BattleDirectionMgr>.instance.notifyComebackResult();
	}

	// 再入室データ受信
	public void RecvRoomComeback(string csv)
	{
		// Restores battle index, progress and result commands from the rejoin data, and keeps the
		// new token for a later rejoin.
		ComebackState = COMEBACK_STATE.NONE;
		PvPRoomComeback result = new PvPRoomComeback();
		result.CsvParse(csv);
		m_room_info.comeback_token = result.comeback_token;
		TSingleton<BattleMgr>.instance.battleFunction.BattleIdx = result.battle_idx;
		TSingleton<BattleMgr>.instance.battleFunction.setProgress(result.progress);
		TSingleton<BattleResultCmdMgr>.instance.notifyRoomComeback();
		TSingleton<BattleResultCmdMgr>.instance.onRecvAdd("RecvRoomComeback", result.result_cmd, false, false, false);
		TSingleton<BattleDirectionMgr>.instance.notifyRoomComeback();
	}

	// 再入室データ受信失敗
	public void RecvRoomComebackFailed(string csv)
	{
		// FAILED still counts as a rejoin for IsComeback.
		ComebackState = COMEBACK_STATE.FAILED;
		PvPRoomComebackFailed result = new PvPRoomComebackFailed();
		result.CsvParse(csv);
		TSingleton<BattleDirectionMgr>.instance.notifyComebackFailed();
		TSingleton<DialogMgr>.instance.openErrorDialog(result.res_str, (GameObject obj) => {
				Close(false);
				TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_TITLE);
		});
	}

	// リタイア応答受信
	public void RecvRetireResult(string csv)
	{
		RetireResult result = new RetireResult();
		result.CsvParse(csv);
		// A negative code shows an error; otherwise the battle is cleared, rank battles are saved,
		// and only code 0 sends the result, so code 1 saves without sending.
		if(result.res_code < 0){
			TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 4), (GameObject obj) => {
					TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_TITLE);
			});
			return;
		}
		TSingleton<ResultMgr>.instance.setTempInfoBattle(false);
		if(TSingleton<PvPMgr>.instance.battleType == PVP_BATTLE_TYPE.RANK) {
			TSingleton<SaveDataMgr>.instance.savePvPOnline();
		}
		if(result.res_code == 0){
			TSingleton<ResultMgr>.instance.PvPOnlineResultSend();
		}
	}

	// マッチング進行状況受信
	public void RecvMatchingProgress(string csv)
	{
		MatchingProgress result = new MatchingProgress();
		result.CsvParse(csv);
		if(TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null) {
			TSceneBaseBehaviourSingleton<TeamSlPl>.instance.updateMatchingProgress(result.message);
		}
	}

	// 別サーバー誘導受信
	public void RecvPvpsvChange(string csv)
	{
		// Stored so that close(), reached through Close below, reconnects with the new host, token
		// and room instead of ending the session.
		m_sv_change = new PvPsvChange();
		m_sv_change.CsvParse(csv);
		m_sv_info.host = m_sv_change.host;
		m_sv_info.port = m_sv_change.port;
		m_sv_info.nginx_host = m_sv_change.nginx_host;
		m_sv_info.nginx_port = m_sv_change.nginx_port;
		m_sv_info.auth_token = m_sv_change.auth_token;
		m_sv_info.signature = m_sv_change.signature;
		TSingleton<PvPMgr>.instance.pvpOnlineEntryData.roomid = m_sv_change.roomid;
		TSingleton<PvPMgr>.instance.pvpOnlineEntryData.fieldid = m_sv_change.fieldid;
		Close(false);
	}

	// 切断受信
	public void OnDisconnect(string csv)
	{
		m_is_disconnected = true;
		TSingleton<DialogMgr>.instance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 10, 21), DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
	}

	/// <summary>
	/// Bits start at 2 (CONNECT 2, CREATE 4, ENTER 8); NONE is the empty mask.
	/// </summary>
	private enum TRANS_FLAG
	{
		NONE		= 0,
		CONNECT		= (1 << 1),
		CREATE		= (1 << 2),
		ENTER		= (1 << 3),
	}

}

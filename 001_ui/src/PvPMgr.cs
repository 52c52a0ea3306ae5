/*
 * Keeps the client's PvP session state: it sends the matching, start and online-entry requests
 * through ProtoMgr and stores what the server returns. Each send method first registers one
 * pending result callback. The matching on* handler stores the response and fires that callback
 * through socProtEndCallback, so only one request can be outstanding at a time. The send methods
 * also save the battle type, the partners and the chosen decks, which pvpEntrySendRetry reuses.
 * onPvpStart splits the server's command log into init, per-turn and end data, which PvPEnd hands
 * to ResultMgr and which PvPReplay requires before it loads the battle scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using proto;
using UnityEngine;
using proto_cl;

public class PvPMgr :TSingleton<PvPMgr> 
{
	/// <summary>
	/// Holds the one pending result callback. It is non-null while a request is in flight and is
	/// cleared once the response handler fires it.
	/// </summary>
	Action<CommonReceiveData>	m_soc_proto_callback = null;

	/// <summary>
	/// The received-data properties have private setters, so only the on* handlers in this class
	/// replace them.
	/// </summary>
	public proto.PvpShowReceiveData pvpShowData {
		get { return m_pvp_show_data; }
		private set { m_pvp_show_data = value; }
	}
	public proto.PvpStart2ReceiveData pvpStartData {
		get { return m_pvp_start_data; }
		private set { m_pvp_start_data = value; }
	}
	public proto.PvpOnlineEntryReceiveData pvpOnlineEntryData {
		get { return m_pvp_online_entry_data; }
		private set { m_pvp_online_entry_data = value; }
	}
	public PVP_BATTLE_TYPE battleType {
		get { return m_battle_type; }
		private set { m_battle_type = value; }
	}
	/// <summary>
	/// Rebuilt by setPartnaers on every start or entry send.
	/// </summary>
	public List<PartnerInfo> selectPartnerList {
		get { return m_select_partner_list; }
	}
	/// <summary>
	/// Filled by createPvPDeckInfo with the decks actually sent. pvpEntrySendRetry reads it back by
	/// arthur type.
	/// </summary>
	public List<DeckInfo> selectDeckList {
		get { return m_select_deck_list; }
	}
	public sbyte selectArthurType {
		get { return m_select_arthur_type; }
		private set { m_select_arthur_type = value; }
	}
	// The player's own party slot: the party holds one arthur per type, in type order, and the
	// player plays the selected type.
	public int vs_user_party {
		get { return m_select_arthur_type; }
	}
	public int pvpParam
	{
		get { return m_pvp_param; }
		set { m_pvp_param = value; }
	}
	public bool isBattleEnd			// 戦闘が終わっているかどうか
	{
		get { return m_is_battle_end; }
		set { m_is_battle_end = value; }
	}
	public bool isTmpPvPEnd
	{
		get { return tmpPvPEnd; }
		set { tmpPvPEnd = value; }
	}
	public bool pvpFlag
	{
		get { return m_pvp_flag; }
		set { m_pvp_flag = value; }
	}
	public bool pvpSubFlag
	{
		get { return m_pvp_sub_flag; }
		set { m_pvp_sub_flag = value; }
	}

	// pvpInit 
	// Set by the result screen when it leaves for a replay, cleared when a result screen starts.
	public bool replay { get; set; }
	// Set by the result screen when it leaves for a retry; the next result screen reads it.
	public bool beforeRetryPlayBack { get; set; }
	// NPC matching state; the PvP side buttons reset it to NONE when the schedule has not changed.
	public PvPStNPC.STATE_NUM npcState { get; set; }

	public PvPInitLogData pvpInitLogData = null;
	// pvpStart
	public List<PvPTurnLogData>	pvpTrunLogDataList = new List<PvPTurnLogData>();
	// pvpEnd
	public PvPEndData pvpEndData = null;

	// pvp received data
	proto.PvpShowReceiveData		m_pvp_show_data = null;
	proto.PvpStart2ReceiveData	m_pvp_start_data = null;
	proto.PvpOnlineEntryReceiveData	m_pvp_online_entry_data = null;
	// pvp save data
	PVP_BATTLE_TYPE	m_battle_type;
	List<proto.PartnerInfo>			m_select_partner_list = new List<proto.PartnerInfo>();
	List<proto.DeckInfo>			m_select_deck_list = new List<proto.DeckInfo>();
	// other
	sbyte		m_select_arthur_type = 0;
	int			m_pvp_param = 0;
	bool		m_is_battle_end = false;
	bool		tmpPvPEnd = false;
	bool		m_pvp_flag = false;
	bool		m_pvp_sub_flag = false;

									// callback
	static ui.common.EventCallBack.callback	s_event_callback = null;

	/** 
	 * リリース
	 */
	public void release()
	{
		// Deletes the singleton, so the next access gets fresh state with no pending callback.
		UnityEngine.Debug.Log("release");
		TSingleton<PvPMgr>.delete();
	}

	/** 
	 * マッチング画面表示要求
	 */
	public void pvpShow(Action<CommonReceiveData> res_callback)
	{
		// Reset before the callback check, so the flag is cleared even when the request is
		// refused.
		tmpPvPEnd = false;

		// false時は、callback設定できず終了
		if (!setSocProtEndCallback(res_callback)) return ;
		PvpShowSendData sendProtocol = new PvpShowSendData();

		// send
		ProtoMgr.instance.PvpShowSend( sendProtocol );
	}

	/**
	 * pvpStartSend
	 */
	public void pvpStartSend(PVP_BATTLE_TYPE type, ref TeamSlPl.PartnerData[] partners, Action<CommonReceiveData> res_callback)
	{
		// false時は、callback設定できず終了
		if (!setSocProtEndCallback(res_callback)) return ;

		// pvpStart() 後処理
		setPartnaers(ref partners);

		// Cleared before createPvPDeckInfo appends, so the list holds only this request's decks.
		m_select_deck_list.Clear();

		// 送信パラメーターセット
		PvpStart2SendData sendProtocol = new PvpStart2SendData();
		battleType = type;
		sendProtocol.type = (int)type ;

		CardMgr cardMgr = TSingleton<CardMgr>.instance;
		// 選択中デッキの保存
		sendProtocol.select_arthur_type = cardMgr.select_deck_arthur_type;
		// プレイヤーデッキのみ
		sendProtocol.pvp_my_deck = new PvpDeckInfo[Const.ARTHUR_TYPE_MAX];
		selectArthurType = cardMgr.select_deck_arthur_type;
		int idx = 0;
		// Covers arthur types 1 to 4 and fills slots 0 to 3 in order. The selected type uses the
		// deck index chosen in CardMgr, and every other type takes the deck of the partner with
		// that arthur type.
		for (sbyte arthur_type = 1; arthur_type < 5; ++arthur_type)
		{
			sbyte deck_idx = -1;
			// 選択中デッキに相当する部分は選択番号を利用
			if (selectArthurType == arthur_type)
				deck_idx = cardMgr.select_deck_arthur_type_idx;
			else
			{
				TeamSlPl.PartnerData partner =  Array.Find(partners, p => p.select_info.arthur_type == arthur_type);
				deck_idx = partner.select_info.deck_idx;
			}
			// Passing true also appends the matching DeckInfo to m_select_deck_list.
			sendProtocol.pvp_my_deck[idx] = createPvPDeckInfo(arthur_type, deck_idx, true);
			idx ++;
		}

		// send
		ProtoMgr.instance.PvpStart2Send(sendProtocol);
	}

	/**
	 * pvpEntrySend
	 */
	public void pvpEntrySend(PVP_BATTLE_TYPE type, ref TeamSlPl.PartnerData[] partners, Action<CommonReceiveData> res_callback)
	{
		// false時は、callback設定できず終了
		if (!setSocProtEndCallback(res_callback)) return ;

		// pvpStart() 後処理
		setPartnaers(ref partners);

		 CardMgr cardMgr = TSingleton<CardMgr>.instance;
		// 選択中デッキの保存
		m_select_deck_list.Clear();

		// 送信パラメーターセット
		battleType = type;
		selectArthurType = cardMgr.select_deck_arthur_type;
		TeamSlStBattleSetup.RoomData roomData = TSingleton<GameMgr>.instance.TeamSlStBattleRmData;
		PvpOnlineEntrySendData sendProtocol = new PvpOnlineEntrySendData();
		// Slot i of deck_idx below belongs to arthur type i+1. The selected type uses CardMgr's
		// index and the others search the partners.
		sendProtocol.type = (sbyte)type;
		sendProtocol.arthur_type = selectArthurType;
		// A password is sent only for FREE battles whose room has one; every other case sends an
		// empty string.
		if (type == PVP_BATTLE_TYPE.FREE)
			sendProtocol.pass = (roomData.is_password != 0) ? roomData.password : String.Empty;
		else
			sendProtocol.pass = String.Empty;

		sendProtocol.deck_idx = new sbyte[Const.ARTHUR_TYPE_MAX] ;
		for (int i = 0, max = sendProtocol.deck_idx.Length; i < max; ++i)
		{
			// 選択中デッキに相当する部分は選択番号を利用
			if (i+1 == selectArthurType)
			{
				sendProtocol.deck_idx[i] = cardMgr.select_deck_arthur_type_idx;
				// The returned PvpDeckInfo is discarded. The call is made only so that the deck is
				// stored in m_select_deck_list for a retry.
				createPvPDeckInfo(selectArthurType, sendProtocol.deck_idx[i], true);
			}
			else
			{
				// パートナー分から該当するデッキ番号取得
				foreach (TeamSlPl.PartnerData partner in partners)
				{
					if (partner.select_info.arthur_type == i+1)
					{
						sendProtocol.deck_idx[i] = partner.select_info.deck_idx;
						createPvPDeckInfo(partner.select_info.arthur_type, partner.select_info.deck_idx, true);
						// If no partner matches, the slot keeps its default of 0.
						break;
					}
				}
			}
		}

		// send
		ProtoMgr.instance.PvpOnlineEntrySend(sendProtocol);
	}

	/**
	 * pvpEntrySend() の再送信
	 */
	public void pvpEntrySendRetry(Action<CommonReceiveData> res_callback)
	{
		// false時は、callback設定できず終了
		if (!setSocProtEndCallback(res_callback)) return ;

		// Reuses the battle type and arthur type saved by the last pvpEntrySend. The password is
		// read again from the current room data.
		TeamSlStBattleSetup.RoomData roomData = TSingleton<GameMgr>.instance.TeamSlStBattleRmData;
		PvpOnlineEntrySendData sendProtocol = new PvpOnlineEntrySendData();
		sendProtocol.type = (sbyte)battleType;
		sendProtocol.arthur_type = selectArthurType;
		if (battleType == PVP_BATTLE_TYPE.FREE)
			sendProtocol.pass = (roomData.is_password != 0) ? roomData.password : String.Empty;
		else
			sendProtocol.pass = String.Empty;

		// 前回送信時のデッキ番号をセット
		sendProtocol.deck_idx = new sbyte[Const.ARTHUR_TYPE_MAX] ;
		for (int i = 0, max = sendProtocol.deck_idx.Length; i < max; ++i)
		{
			// Each stored deck is matched by its arthur type. A deck that was not found during
			// pvpEntrySend was never stored, so its slot stays 0.
			DeckInfo deck = m_select_deck_list.Find(d => d.arthur_type == i+1);
			if (deck != null) 
				 sendProtocol.deck_idx[i] = deck.idx;
		}
		// send
		ProtoMgr.instance.PvpOnlineEntrySend(sendProtocol);
	}

	/// <summary>
	/// The data is stored whatever the result code is, and then the pending callback fires.
	/// </summary>
	public void onPvpShow(PvpShowReceiveData partner_info, CommonReceiveData common)
	{
		// 状態保存
		pvpShowData = partner_info;

		// callback
		socProtEndCallback(common);
	}

	/// <summary>
	/// A null response or a negative res_code only fires the callback, so the previous start data
	/// and logs stay in place.
	/// </summary>
	public void onPvpStart(PvpStart2ReceiveData pvpStart, CommonReceiveData common)
	{
		if (common == null) {
			socProtEndCallback(common);
			return;
		}
		//　エラーの時は、参照しない
		if (common.res_code < 0) {
			socProtEndCallback(common);
			return ;
		}

		pvpStartData = pvpStart;

		//　pvp用保存変数初期化
		pvpTrunLogDataList = new List<PvPMgr.PvPTurnLogData>();

		// The turn being built. Each PVP_TURN_PHASE command pushes the previous turn and starts a
		// new one. User-phase, CPU-card and user-attack commands attach to the current turn and
		// are dropped if they come before the first turn phase.
		PvPTurnLogData pvpTurnLogData = null;

		foreach (PvpResultCmdInfo pvpResultCmdInfo in pvpStart.result_cmds) {
			if (pvpResultCmdInfo == null)
				continue;

			// Commands with any other input_api value are ignored.
			switch ((BATTLE_PROTO_API)pvpResultCmdInfo.input_api) {
			case BATTLE_PROTO_API.PVP_INIT:
				pvpInitLogData = new PvPInitLogData();
				pvpInitLogData.PvPStartCmd = pvpResultCmdInfo.result_cmd;
				break;
			case BATTLE_PROTO_API.PVP_TURN_PHASE:
				if (pvpTurnLogData != null)
					pvpTrunLogDataList.Add(pvpTurnLogData);

				pvpTurnLogData = new PvPTurnLogData();
				pvpTurnLogData.PvPTurnPhaseCmd = pvpResultCmdInfo.result_cmd;
				break;
			case BATTLE_PROTO_API.PVP_USER_PHASE:
				if (pvpTurnLogData == null)
					continue;

				pvpTurnLogData.PvPUserPhaseCmd = pvpResultCmdInfo.result_cmd;
				break;
			case BATTLE_PROTO_API.CPU_CARD_PLAY:
				if (pvpTurnLogData == null)
					continue;

				// The member position is the field after the first comma, and at most one
				// character of it is parsed. For "x,3,y", first is 1 and second is 3, so len is
				// min(1,1)=1 and Substring(2,1) gives 3.
				int first = pvpResultCmdInfo.result_cmd.IndexOf (',');
				int second = pvpResultCmdInfo.result_cmd.IndexOf (',', first + 1);
				int len = Math.Min ((second - first - 1), 1);
				int pos = Int32.Parse (pvpResultCmdInfo.result_cmd.Substring (first + 1, len));
				// Only the first CPU card play for each member in a turn is kept; later ones for
				// the same member are skipped.
				if (pvpTurnLogData.cpuCardPlayCmds.ContainsKey ((BATTLE5_MEMBER_TYPE)pos))
					continue;

				pvpTurnLogData.cpuCardPlayCmds.Add ((BATTLE5_MEMBER_TYPE)pos, pvpResultCmdInfo.result_cmd);
				break;
			case BATTLE_PROTO_API.PVP_USER_ATTACK:
				if (pvpTurnLogData == null)
					continue;

				pvpTurnLogData.PvPUserAttackCmd = pvpResultCmdInfo.result_cmd;
				break;
			}
		}
		// The last turn has no following turn phase to push it, so it is added here.
		if (pvpTurnLogData != null)
			pvpTrunLogDataList.Add(pvpTurnLogData);

		// The battle mode comes from battleType saved at send time. A win is any result above
		// zero.
		pvpEndData = new PvPEndData();
		pvpEndData.battle_mode = (int)battleType;
		pvpEndData.bf_pvp_point = pvpStart.bf_pvp_point;
		pvpEndData.af_pvp_point = pvpStart.af_pvp_point;
		pvpEndData.is_win = pvpStart.result > 0;

		// callback
		socProtEndCallback(common);
	}
	public void　PvPEnd()
	{
		// Without end data, which only a successful onPvpStart creates, the player goes straight
		// to the home scene.
		if(pvpEndData == null){
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, default(long), scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
			return;
		}

		// Stays 0 when CardMgr or its avatar list is missing.
		int iconId = 0;
		CardMgr cardMgr = TSingleton<CardMgr>.instance;
		if( cardMgr != null && cardMgr.cardshow_data.avatars != null ){
			int sel = cardMgr.select_deck_arthur_type;
			// The avatar list is indexed by arthur type minus one, using CardMgr's current
			// selection rather than the saved selectArthurType.
			iconId = (int)cardMgr.cardshow_data.avatars[sel-1].costumeid;
		}
		
		ResultMgr resultMgr = TSingleton<ResultMgr>.instance;
		resultMgr.onPvPEnd ( battleType, pvpEndData.af_pvp_point, pvpEndData.bf_pvp_point, iconId, pvpEndData.is_win );
	}
	public void　PvPSkip()
	{
		PvPEnd();
	}
	public void　PvPReplay()
	{
		// A replay needs the stored battle result. Without it an error dialog opens and no scene
		// change happens.
		if(pvpEndData == null){
			TSingleton<DialogMgr>.instance.openErrorDialog("戦闘データが見つからないため、回想できませんでした。", (UnityEngine.GameObject obj ) =>
				TSingleton<DialogMgr>.instance.onErrorDialogClose( obj ), null
			);
			return;
		}
		
		BATTLE5_MODE mode = BATTLE5_MODE.PVP;
		int param = 0;
		// Loads the battle scene in PVP mode with param 0.
		TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_BATTLE, (int)mode, param, scene.SimpleSceneMgr.RENDITION.ONEWAY, true, null, true, 0L);
	}

	public void onPvPOnlineEntry(PvpOnlineEntryReceiveData entry_data, CommonReceiveData common)
	{
		// Stored without checking the result code, as in onPvpShow.
		pvpOnlineEntryData = entry_data;
		socProtEndCallback(common);
	}

	/**
	 * デバッグモード用PvPStart
	 * @param	debug_pvpStart
	 */
	public void onDebugPvpStart(DebugPvpStartReceiveData debug_pvpStart, CommonReceiveData common)
	{
	}

	//------------------------------------
	//  Private
	//------------------------------------


	/**
	 * 通信終了時のcallback設定
	 * @param	res_callback 
	 * @return
	 */
	bool setSocProtEndCallback(Action<CommonReceiveData> res_callback) {
		// オブジェクト存在
		if (res_callback == null) 
			return false;

		// 処理間質にcallbackが呼ばれるのを防ぐ
		if (m_soc_proto_callback != null) {
			// While another request is pending, the new caller gets null at once and false is
			// returned, so its send is skipped. The callback already pending is left in place.
			res_callback(null);
			return false;
		}

		m_soc_proto_callback = res_callback;
		return true;
	}

	/**
	 * callback呼び出し
	 */
	void socProtEndCallback(CommonReceiveData data) 
	{
		// The callback runs before the field is cleared, so a callback that starts another request
		// from inside itself is refused with null.
		m_soc_proto_callback(data);
		m_soc_proto_callback = null;
	}

	void setPartnaers(ref TeamSlPl.PartnerData[] partners)
	{
		// userid, lv and comment come from the local user's info, not from each partner's data.
		UserInfo userinfo = TSingleton<GameMgr>.instance.user_info;

		m_select_partner_list.Clear();
		// Reads the first TEAMBATTLE_OTHER_MEMBER_MAX entries of partners, so the array must have
		// at least that many.
		for (int i = 0; i < Const.TEAMBATTLE_OTHER_MEMBER_MAX; ++i) {
			PartnerInfo info = new PartnerInfo();
			info.userid = userinfo.userid;
			info.name = partners[i].name;
			info.lv = userinfo.lv;
			info.arthur_type = partners[i].select_info.arthur_type;
			info.job_type = partners[i].job_type;
			info.hp = partners[i].hp;
			info.atkp = partners[i].atkp;
			info.intp = partners[i].intp;
			info.mndp = partners[i].mndp;
			info.deck_rank = partners[i].deck_rank;
			info.get_fp = 0;
			info.comment = userinfo.comment;
			info.friend_state = (int)FRIEND_STATE.SUPPORT;
			info.leader_card = new PartnerCardInfo();
			info.leader_card.cardid = partners[i].leader_card.cardid;
			info.leader_card.lv = partners[i].leader_card.lv;
			info.leader_card.skill_lv = partners[i].leader_card.skill_lv;
			info.leader_card.love = partners[i].leader_card.love;

			m_select_partner_list.Add(info);
		}
	}

	PvpDeckInfo createPvPDeckInfo(sbyte arthur, sbyte deck, bool _store)
	{
		PvpDeckInfo pvpDeck = new PvpDeckInfo();
		pvpDeck.arthur_type = arthur;
		// job_type is set equal to the arthur type.
		pvpDeck.job_type = arthur;
		pvpDeck.deck_idx = deck;

		DeckInfo deckInfo = TSingleton<CardMgr>.instance.GetDeckInfo(arthur, deck);
		// With no matching deck in CardMgr, the result carries only the type and index, and
		// nothing is stored.
		if (deckInfo != null) {
			pvpDeck.leader_card_idx = deckInfo.leader_card_idx;
			pvpDeck.card_uniqid = deckInfo.card_uniqid;
			pvpDeck.support_card_uniqid = deckInfo.support_card_uniqid;
			pvpDeck.sphr_uniqid = deckInfo.sphr_uniqid;
			pvpDeck.buddy_uniqid = deckInfo.buddy_uniqid;

			if(_store)
				m_select_deck_list.Add(deckInfo);
		}

		return pvpDeck;
	}

	// pvpInit
	public class PvPInitLogData
	{
		public string				PvPStartCmd = null;
		public SortedList<BATTLE5_MEMBER_TYPE, string>	userSetCmds = new SortedList<BATTLE5_MEMBER_TYPE, string>();
	};

	// pvpStart
	public class PvPTurnLogData
	{
		public string						PvPTurnPhaseCmd = null;
		public string						PvPUserPhaseCmd = null;
		public string						PvPUserAttackCmd = null;
		/// <summary>
		/// Keyed by member type, with one entry per member, and the SortedList keeps the entries in
		/// member order.
		/// </summary>
		public SortedList<BATTLE5_MEMBER_TYPE, string>	cpuCardPlayCmds = new SortedList<BATTLE5_MEMBER_TYPE, string>();
	};

	// pvpEnd
	public class PvPEndData
	{
		public int		battle_mode = 0;
		public int		bf_pvp_point = 0;
		public int		af_pvp_point = 0;
		public bool		is_win = false;
	};
}

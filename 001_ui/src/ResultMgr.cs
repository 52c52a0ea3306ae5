/*
 * Turns the server's reply at the end of an exploration, story, team battle, PvP match or team
 * race into a ResultData snapshot for the result screen, and sends the end-of-battle requests that
 * lead to those replies. While a battle is closing, setTempInfoBattle or setTempInfoExplore stores
 * its context in a TempInfo. The *Send methods build requests from that TempInfo. The on*
 * callbacks delete save data and open an error dialog when res_code is negative. Otherwise they
 * pick a set* method, which builds a ResultData subclass from the reply plus TempInfo values,
 * updates GameMgr and CardMgr, and then they choose the next scene. ResultData subclasses fill
 * their sections through shared protected helpers, and some of those helpers also register cards
 * and unlock flags as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;
using proto_cl;

/// <summary>
/// リザルト管理
/// </summary>
public class ResultMgr : TSingleton<ResultMgr>
{
	/// <summary>
	/// Stored in ResultData.kind. setUnlock and setFameBonus switch on it, so every initialize path
	/// sets kind before it calls them.
	/// </summary>
	public enum RESULT_KIND // v1.2 TeamBattleSolo→SoloBattleに名称変更
	{
		EXPLORE,
		SOLOBATTLE,
		TEAMBATTLE,
		STORY_MAIN,
		STORY_SUB,
		SOLO_STORY_TEAMBATTLE,
		STORY_TEAMBATTLE,
		PVP,
		TEAMRACE,
		PETIT_RAID,
	}

	/// <summary>
	/// The most recent snapshot built by a set* or onPvPEnd method, or null after clear. Consumers
	/// downcast it to the subclass that matches kind, as onPvPOnlineResult does.
	/// </summary>
	public ResultData res_data {
		get { return m_res_data; }
	}

	/// <summary>
	/// Battle context that setTempInfoBattle and setTempInfoExplore store and the *Send and set*
	/// methods read. It is null after clear until initialize or setTempInfoBattle runs.
	/// </summary>
	public TempInfo temp_info {
		get { return m_temp_info; }
	}

	/// <summary>
	/// Creates an empty TempInfo after clearing, so set* and *Send methods that read m_temp_info
	/// fields have an object to read before any battle has stored its context. Always returns true.
	/// </summary>
	public bool initialize()
	{
		clear();

		m_temp_info = new TempInfo();

		return true;
	}

	/// <summary>
	/// Nulls both fields before deleting the singleton, so no snapshot or TempInfo outlives the
	/// instance.
	/// </summary>
	public void release()
	{
		clear();

		TSingleton<ResultMgr>.delete();
	}

	/// <summary>
	/// After this, setTempInfoExplore and every method that reads m_temp_info fields need
	/// initialize or setTempInfoBattle to run first, or reading a field of the null TempInfo throws
	/// a NullReferenceException.
	/// </summary>
	public void clear()
	{
		m_res_data = null;
		m_temp_info = null;
	}

	/// <summary>
	/// バトル遷移時に保存するバトル情報をセット
	/// </summary>
	public void setTempInfoBattle(bool is_win)
	{
		// With no BattleMgr this returns before replacing m_temp_info, so the previous TempInfo
		// and its values stay in place.
		if(TSingleton<battle.BattleMgr>.instance == null) {
			return;
		}

		// The fresh TempInfo is created before the mode checks. A case that returns early
		// therefore leaves this default object (room_id -1, is_win true, empty boss_name) and
		// skips the costume lookup at the end.
		m_temp_info = new TempInfo();

		// A battle mode with no case here keeps the defaults but still reaches the costume lookup
		// below.
		switch(TSingleton<battle.BattleMgr>.instance.battleMode) {
			case BATTLE5_MODE.EXPLORE :
			case BATTLE5_MODE.STORY :
				{
					if( TSingleton<TeamBtMgr>.instance == null || TSingleton<TeamBtMgr>.instance.mbossGrpInfo == null
					 || TSingleton<TeamBtMgr>.instance.mbossInfo == null)
					{
						return;
					}

					TeamBattleBossGroupInfo	bossgrp = TSingleton<TeamBtMgr>.instance.mbossGrpInfo;
					TeamBattleBossInfo bossinfo = TSingleton<TeamBtMgr>.instance.mbossInfo;

					// Marks tower bosses. It changes the boss name below, and onTeamBattleSoloEnd
					// uses it to send a lost tower battle back to the tower entry scene.
					bool is_tower = TSingleton<TeamBtMgr>.instance.mbossType == TeamBtMgr.BOSS_TYPE.TOWER && true;

					temp_info.boss_name = bossgrp.name;
					// For a tower boss the stored name is the boss's difficulty string instead of
					// the group name, and that string is what the result screen receives as the
					// boss.
					if(is_tower) {
						temp_info.boss_name = bossinfo.difficulty;
					}
					temp_info.boss_id = bossinfo.bossid;
					// progress, input_cmds and enemy_dead_bits are kept so TeamBattleSoloEndSend
					// can put them into its request.
					temp_info.progress = TSingleton<battle.BattleMgr>.instance.battleFunction.Progress;
					temp_info.input_cmds = TSingleton<battle.BattleMgr>.instance.battleFunction.getInputCmds();
					temp_info.enemy_dead_bits = TSingleton<battle.BattleMgr>.instance.battleFunction.getEnemyDeadBits();
					temp_info.is_tower = is_tower;
					temp_info.is_win = is_win;
					// Kept so TeamBattleSoloEndSend can write a non-zero tower id back to GameMgr
					// when the result is sent.
					temp_info.tower_id = TSingleton<GameMgr>.instance.TowerId;

					break;
				}
			// Multiplayer team battle stores only the room id and boss name, so is_win keeps its
			// default of true.
			case BATTLE5_MODE.TEAMBATTLE :
				{
					if( TSingleton<TeamBtMgr>.instance == null || TSingleton<TeamBtMgr>.instance.mbossGrpInfo == null)
					{
						return;
					}

					TeamBattleBossGroupInfo	bossgrp = TSingleton<TeamBtMgr>.instance.mbossGrpInfo;

					// TeamBattleResultSend sends this room id. If this case returned early, the
					// default -1 is sent.
					temp_info.room_id = TSingleton<TeamBtMgr>.instance.m_btsv_room_id;
					temp_info.boss_name = bossgrp.name;
					break;
				}
			case BATTLE5_MODE.TEAMRACE :
				{
					if( TSingleton<TeamRaceMgr>.instance == null )
					{
						return;
					}

					// TeamRaceResultSend sends floor_id, and setTeamRaceData reads is_win from
					// here.
					temp_info.floor_id = TSingleton<TeamRaceMgr>.instance.FloorId;
					temp_info.room_id = TSingleton<TeamRaceMgr>.instance.RoomId;
					temp_info.is_win = is_win;
				}
				break;
			case BATTLE5_MODE.PVP_ONLINE :
				{
					// pvp_battle_mode is stored as an int and is cast back to PVP_BATTLE_TYPE in
					// onPvpEnd. The room id is what PvPOnlineResultSend sends.
					temp_info.room_id = TSingleton<PvPsvMgr>.instance.RoomId;
					temp_info.is_win = is_win;
					temp_info.input_cmds = TSingleton<battle.BattleMgr>.instance.battleFunction.getInputCmds();
					temp_info.pvp_battle_mode = (int)TSingleton<PvPMgr>.instance.battleType;
					break;
				}
		}

		// select_deck_arthur_type is 1-based, so the avatar entry is read at select_deck_arthur_type-1.
		if(TSingleton<CardMgr>.instance != null && TSingleton<CardMgr>.instance.cardshow_data.avatars != null) {
			// Example: with select_deck_arthur_type 3 the costume comes from avatars[2]. When
			// CardMgr or its avatar list is missing, costume_id stays 0.
			int arthur_type = TSingleton<CardMgr>.instance.select_deck_arthur_type;
			temp_info.costume_id = TSingleton<CardMgr>.instance.cardshow_data.avatars[arthur_type-1].costumeid;
		}
	}

	/// <summary>
	/// A null reply leaves m_temp_info untouched. Otherwise only is_retry survives the reset, so
	/// m_temp_info must already be non-null when this runs.
	/// </summary>
	public void setTempInfoExplore(ExploreStartReceiveData _data)
	{
		if(_data == null)
			return;

		bool is_retry = m_temp_info.is_retry;
		m_temp_info = new TempInfo();
		m_temp_info.costume_id = _data.avatar.costumeid;
		m_temp_info.is_retry = is_retry;
	}

	/// <summary>
	/// The order matters. Stack cards are registered first. Then the snapshot is built with
	/// before_user, read from GameMgr before setUserInfo runs, alongside _data.user as the new
	/// user. Only after that are user info, deck cards and new cards updated.
	/// </summary>
	public void setExploreEndData(ref ExploreEndReceiveData _data)
	{
		ExploreResultData new_data = new ExploreResultData();

		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		// 新規スタックカード情報設定
		card_mgr.addCardStackInfo(_data.new_stack_cards);

		// 結果情報を保存する
		new_data.initialize(ref _data, ref before_user, ref m_temp_info.costume_id);
		// Replaces any earlier snapshot. The result screen reads this through res_data.
		m_res_data = new_data;

		// ユーザー情報更新
		game_mgr.setUserInfo(ref _data.user);

		// デッキカード
		if (_data.deck_cards != null) {
			// A null deck_cards array skips the update. New cards are still added after it.
			for (int ii = 0; ii < _data.deck_cards.Length; ii++) {
				card_mgr.updateCardInfo(_data.deck_cards[ii]);
			}
		}

		// 新規カード
		card_mgr.addCardInfo(_data.new_cards);
	}

	/// <summary>
	/// Used for the solo team battle reply. The boss name and costume come from TempInfo. The
	/// rookie flag is passed into the parameter that the long TeamBattleResultData.initialize names
	/// is_win, and setFameBonus stores it as fame.is_rookie.
	/// </summary>
	public void setTeamBattleResultData(ref TeamBattleSoloEndReceiveData _data)
	{
		TeamBattleResultData new_data = new TeamBattleResultData();

		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		// 新規スタックカード情報設定
		card_mgr.addCardStackInfo(_data.new_stack_cards);

		// 結果情報を保存する
		new_data.initialize(
			ref _data
		  , ref before_user
		  , ref m_temp_info.boss_name
		  , ref m_temp_info.costume_id
		  , _data.is_rookie_bonus != 0
		);
		// Set before setUserInfo and the card updates, so the snapshot keeps the pre-update user
		// values that were read into before_user.
		m_res_data = new_data;

		// ユーザー情報更新
		game_mgr.setUserInfo(ref _data.user);

		// デッキカード
		if (_data.deck_cards != null) {
			for (int ii = 0; ii < _data.deck_cards.Length; ii++) {
				card_mgr.updateCardInfo(_data.deck_cards[ii]);
			}
		}

		// 新規カード
		card_mgr.addCardInfo(_data.new_cards);
	}

	/// <summary>
	/// Multiplayer counterpart of the overload above, with the same steps in the same order. The
	/// reply type selects the multiplayer TeamBattleResultData.initialize, which also passes host
	/// rewards and member online flags.
	/// </summary>
	public void setTeamBattleResultData(ref TeamBattleResultReceiveData _data)
	{
		TeamBattleResultData new_data = new TeamBattleResultData();

		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		// 新規スタックカード情報設定
		card_mgr.addCardStackInfo(_data.new_stack_cards);

		// 結果情報を保存する
		new_data.initialize(
			ref _data
		  , ref before_user
		  , ref m_temp_info.boss_name
		  , ref m_temp_info.costume_id
		  , _data.is_rookie_bonus != 0
		);
		m_res_data = new_data;

		// ユーザー情報更新
		game_mgr.setUserInfo(ref _data.user);

		// デッキカード
		if (_data.deck_cards != null) {
			for (int ii = 0; ii < _data.deck_cards.Length; ii++) {
				card_mgr.updateCardInfo(_data.deck_cards[ii]);
			}
		}

		// 新規カード
		card_mgr.addCardInfo(_data.new_cards);
	}

	/// <summary>
	/// A null clear_rewards array is replaced with an empty one before anything reads it. Because
	/// the field is assigned on the reply itself, the caller sees the empty array too. Story
	/// results update the user and cards but not deck cards.
	/// </summary>
	public void setStoryEndData(ref StoryMainEndReceiveData _data)
	{
		if(_data.clear_rewards==null) {
			_data.clear_rewards = new ResultRewardInfo[0];
		}

		StoryResultData new_data = new StoryResultData();

		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		// 新規スタックカード情報設定
		card_mgr.addCardStackInfo(_data.new_stack_cards);

		// 結果情報を保存する
		new_data.initialize(ref _data, ref before_user, ref m_temp_info.costume_id);
		// Stored before setUserInfo so the snapshot is built from the user info that was current
		// before this reply.
		m_res_data = new_data;

		// ユーザー情報更新
		game_mgr.setUserInfo(ref _data.user);

		// 新規カード
		card_mgr.addCardInfo(_data.new_cards);
	}

	/// <summary>
	/// Same as the main-story overload. The reply type makes StoryResultData record STORY_SUB as
	/// its kind.
	/// </summary>
	public void setStoryEndData(ref StorySubEndReceiveData _data)
	{
		if(_data.clear_rewards==null) {
			_data.clear_rewards = new ResultRewardInfo[0];
		}

		StoryResultData new_data = new StoryResultData();

		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		// 新規スタックカード情報設定
		card_mgr.addCardStackInfo(_data.new_stack_cards);

		// 結果情報を保存する
		new_data.initialize(ref _data, ref before_user, ref m_temp_info.costume_id);
		m_res_data = new_data;

		// ユーザー情報更新
		game_mgr.setUserInfo(ref _data.user);

		// 新規カード
		card_mgr.addCardInfo(_data.new_cards);
	}

	/// <summary>
	/// is_main_story chooses SOLO_STORY_TEAMBATTLE over STORY_TEAMBATTLE. A non-empty burst_unlock
	/// switches the drop section to buddy unlocks, which also registers new buddies and decks with
	/// CardMgr.
	/// </summary>
	public void setStoryEndData(ref StoryTeamBattleEndReceiveData _data, ref bool is_main_story)
	{
		if(_data.clear_rewards==null) {
			_data.clear_rewards = new ResultRewardInfo[0];
		}

		StoryResultData new_data = new StoryResultData();

		CardMgr card_mgr = TSingleton<CardMgr>.instance;
		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		// 新規スタックカード情報設定
		card_mgr.addCardStackInfo(_data.new_stack_cards);

		// 結果情報を保存する
		new_data.initialize(ref _data, ref before_user, ref m_temp_info.costume_id, ref is_main_story, ref _data.burst_unlock);
		m_res_data = new_data;

		// ユーザー情報更新
		game_mgr.setUserInfo(ref _data.user);

		// 新規カード
		card_mgr.addCardInfo(_data.new_cards);
	}

	/// <summary>
	/// PvP results only build a snapshot. User and card data are not touched, and the costume and
	/// battle mode come from TempInfo.
	/// </summary>
	public void setPvPData(ref PvpEndReceiveData _data)
	{
		PvPResultData new_data = new PvPResultData();
		// pvp_battle_mode must already be in TempInfo. Only the PVP_ONLINE case of
		// setTempInfoBattle stores it, otherwise it is 0.
		new_data.initialize(ref _data, ref m_temp_info.costume_id, ref m_temp_info.pvp_battle_mode);
		m_res_data = new_data;
	}

	public void setPvPData(ref PvpOnlineResultReceiveData _data)
	{
		PvPResultData new_data = new PvPResultData();
		new_data.initialize(ref _data, ref m_temp_info.costume_id, ref m_temp_info.pvp_battle_mode);
		m_res_data = new_data;
	}

	/// <summary>
	/// The win flag comes from TempInfo, filled by the TEAMRACE case of setTempInfoBattle, not from
	/// the reply.
	/// </summary>
	public void setTeamRaceData(ref TeamRaceResultReceiveData _data)
	{
		TeamRaceResultData data = new TeamRaceResultData();

		GameMgr game_mgr = TSingleton<GameMgr>.instance;
		UserInfo before_user = game_mgr.user_info;

		data.initialize(ref _data, ref before_user, ref m_temp_info.costume_id, ref m_temp_info.is_win);

		m_res_data = data;
	}

	// リザルト送信 //

	public void TeamBattleSoloEndSend(bool is_win)
	{
		// Sends the solo end request from values setTempInfoBattle stored for an explore or story
		// battle.
		ProtoMgr proto_mgr = ProtoMgr.instance;

		TeamBattleSoloEndSendData send_data = new TeamBattleSoloEndSendData();
		send_data.progress = m_temp_info.progress;
		send_data.is_clear = Convert.ToSByte(is_win);

		// The is_clear value sent is the one recorded in TempInfo, which replaces the value
		// converted from the is_win argument just above.
		send_data.is_clear = (sbyte)( m_temp_info.is_win ? 1 : 0 );
		send_data.input_cmd = m_temp_info.input_cmds;
		send_data.enemy_dead_bit = m_temp_info.enemy_dead_bits;
		send_data.bossid = m_temp_info.boss_id;

		// A tower id of 0 leaves GameMgr.TowerId unchanged.
		if(m_temp_info.tower_id != 0) {
			TSingleton<GameMgr>.instance.TowerId = m_temp_info.tower_id;
		}

		proto_mgr.TeamBattleSoloEndSend(send_data);
	}

	/// <summary>
	/// Save data and the extension enemy, enemy-levelup and skill CSV data are cleared before
	/// res_code is checked, so they are gone even when the request failed.
	/// </summary>
	public void onTeamBattleSoloEnd(ref TeamBattleSoloEndReceiveData _data, CommonReceiveData _common)
	{
		TSingleton<SaveDataMgr>.instance.deleteSaveData();
		TSingleton<EnemyDataContainer>.instance.ClearExtentionEnemyCsvData();
		TSingleton<EnemyLevelupDataContainer>.instance.ClearExtentionEnemyLevelupCsvData();
		TSingleton<SkillDataContainer>.instance.ClearExtentionSkillCsvData();

		// A negative res_code opens the error dialog, which is given the GOTO_TITLE callback, and
		// no snapshot is built.
		if( _common.res_code < 0 ) {
			// リクエストNG
			DialogMgr.instance.openErrorDialogDefault(ref _common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		} else {
			// リクエストOK ///

			if( _data.score!=null && 0<_data.score.Length ) {
				// 「ペチットレイド」 //

				this.setTeamBattleResultData(ref _data);
				// A non-empty score marks a petit raid. It gets a snapshot and goes to the result
				// scene before the win flag is looked at.
				scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);

			} else if(!m_temp_info.is_win) {
				// Battle5.BATTLE_END_STATUS.LOSE & BATTLE_NEXT_SELECT_CALL_LOSE_PROC
				if(m_temp_info.is_tower){
					// A lost battle builds no snapshot. Tower battles return to the tower quest
					// entry, all others go home.
					scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY);
				} else {
					scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
				}
			} else if(_data.is_clear==1) {

				// 「ペチットワールド」dummy結果情報設定 //

				this.setTeamBattleResultData(ref _data);
				// A won battle reaches the result scene only when the server reports is_clear 1.
				// Otherwise no next scene is set here.
				scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
			}
		}
	}

	/// <summary>
	/// Sends the room id stored by the TEAMBATTLE case of setTempInfoBattle, or -1 if that case did
	/// not store one.
	/// </summary>
	public void TeamBattleResultSend()
	{
		ProtoMgr proto_mgr = ProtoMgr.instance;

		TeamBattleResultSendData send_data = new TeamBattleResultSendData();
		send_data.roomid = m_temp_info.room_id;

		proto_mgr.TeamBattleResultSend(send_data);
	}

	/// <summary>
	/// On success this always builds a team battle snapshot and moves to the result scene, with no
	/// win or loss branch.
	/// </summary>
	public void onTeamBattleResult(ref TeamBattleResultReceiveData _data, CommonReceiveData _common)
	{
		TSingleton<SaveDataMgr>.instance.deleteSaveData();

		if( _common.res_code < 0 ) {
			// リクエストNG
			DialogMgr.instance.openErrorDialogDefault(ref _common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		} else {
			// リクエストOK ///

			this.setTeamBattleResultData(ref _data);
			scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
		}
	}

	/// <summary>
	/// Example: is_win true and is_pvp_retire false send is_win 1 and is_retire 0. With the
	/// TempInfo default of is_pvp_retire true, is_win is sent as 0 and is_retire as 1.
	/// </summary>
	public void PvPEndSend()
	{
		PvpEndSendData send = new PvpEndSendData();
		send.btluid = m_temp_info.battle_id;
		send.is_win = (sbyte)( ( m_temp_info.is_win&&!m_temp_info.is_pvp_retire ) ? 1 : 0 );
		send.is_retire = (sbyte)(m_temp_info.is_pvp_retire ? 1 : 0);
		send.input_cmd = m_temp_info.input_cmds;
		ProtoMgr.instance.PvpEndSend(send);
	}

	/// <summary>
	/// On success the snapshot is built twice. setPvPData stores one, and onPvPEnd replaces it with
	/// one built from the same reply values.
	/// </summary>
	public void onPvpEnd(ref PvpEndReceiveData _proto, CommonReceiveData _common)
	{
		TSingleton<SaveDataMgr>.instance.deleteSaveData();

		if (_common.res_code < 0) {
			// リクエストNG
			DialogMgr.instance.openErrorDialogDefault(ref _common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		} else {
			// リクエストOK
			setPvPData(ref _proto);
			// The battle mode from TempInfo decides the next scene. A result greater than 0 counts
			// as a win.
			onPvPEnd((PVP_BATTLE_TYPE)m_temp_info.pvp_battle_mode, _proto.af_pvp_point, _proto.bf_pvp_point, m_temp_info.costume_id, _proto.result > 0);
		}
	}

	/// <summary>
	/// Builds the snapshot from plain values. RANK and FREE both go to the result scene, and any
	/// other type leaves the next scene unset.
	/// </summary>
	public void onPvPEnd(PVP_BATTLE_TYPE battle_type, int af_point, int bf_point, int costume_id, bool is_win)
	{
		PvPResultData t = new PvPResultData();
		t.initialize((int)battle_type, af_point, bf_point, costume_id, is_win);
		m_res_data = t;

		// リザルト画面へ
		switch (battle_type) {
		case PVP_BATTLE_TYPE.RANK:
			scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
			break;
		case PVP_BATTLE_TYPE.FREE:
			scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
			break;
		}
	}

	/// <summary>
	/// Sends the room id stored by the PVP_ONLINE case of setTempInfoBattle.
	/// </summary>
	public void PvPOnlineResultSend()
	{
		PvpOnlineResultSendData send_data = new PvpOnlineResultSendData() {
			roomid = m_temp_info.room_id
		};
		ProtoMgr.instance.PvpOnlineResultSend(send_data);
	}

	public void onPvPOnlineResult(ref PvpOnlineResultReceiveData _proto, CommonReceiveData _common)
	{
		TSingleton<SaveDataMgr>.instance.deleteSaveData();

		if (_common.res_code < 0) {
			// リクエストNG
			DialogMgr.instance.openErrorDialogDefault(ref _common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		} else {
			// リクエストOK
			setPvPData(ref _proto);

			// The cast holds because setPvPData has just stored a PvPResultData.
			ResultMgr.PvPResultData rm_data = (ResultMgr.PvPResultData)res_data;
			switch ((PVP_BATTLE_TYPE)rm_data.pvp.battle_mode) {
			case PVP_BATTLE_TYPE.RANK:
				scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
				break;
			case PVP_BATTLE_TYPE.FREE:
				// Unlike onPvPEnd, a FREE online match goes straight home without showing the
				// result scene.
				scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
				break;
			}
		}
	}

	public void TeamRaceResultSend()
	{
		ProtoMgr proto_mgr = ProtoMgr.instance;

		TeamRaceResultSendData send_data = new TeamRaceResultSendData();
		// Only the floor id is sent. The room id stored alongside it is not part of this request.
		send_data.floorid = m_temp_info.floor_id;

		proto_mgr.TeamRaceResultSend(send_data);
	}
	
	/// <summary>
	/// On success the team race snapshot is built and the result scene follows, with the same
	/// save-data deletion and error handling as the other callbacks.
	/// </summary>
	public void onTeamRaceResult(ref TeamRaceResultReceiveData _data, CommonReceiveData _common)
	{
		TSingleton<SaveDataMgr>.instance.deleteSaveData();

		if( _common.res_code < 0 ) {
			// リクエストNG
			DialogMgr.instance.openErrorDialogDefault(ref _common, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		} else {
			// リクエストOK ///

			this.setTeamRaceData(ref _data);
			scene.SimpleSceneMgr.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
		}
	}

	/// <summary>
	/// リザルト変数
	/// </summary>
	public class ResultData
	{
		/// <summary>
		/// Must be set before setUnlock runs, because the unlock message for battles depends on it.
		/// </summary>
		public RESULT_KIND kind;

		/// <summary>
		/// Each section stays null until its setter runs. Which setters run depends on the
		/// subclass, so for example a team race snapshot has no money or exp section.
		/// </summary>
		public BONUS bonus;
		public MONEY money;
		public BP bp;
		public EXP exp;
		public DROP drop;
		public ARTHUR arthur;
		public FRIEND friend;

		public UNLOCK unlock;
		public CHALLENGE challenge;

		/// <summary>
		/// Only the team battle path sets message. For multiplayer replies it is null.
		/// </summary>
		public string message;

		/// <summary>
		/// Set only by setBuddyUnlockDrop. It lists the arthur type of every unlock info, including
		/// ones that gave no BUDDY reward.
		/// </summary>
		public ARTHUR_TYPE[] unlock_buddy_arthur_types;

		public class BONUS
		{
			public ResultRewardInfo[] rewards;
			/// <summary>
			/// The present-box flag, converted from the reply's sbyte field as non-zero means true.
			/// </summary>
			public bool is_send_present;
		}

		public class MONEY
		{
			public int get_money;
			public VALUE old;
			public VALUE now;

			/// <summary>
			/// A struct, so old and now exist as soon as MONEY is created, and setMoney only
			/// assigns their fields.
			/// </summary>
			public struct VALUE
			{
				public int money;
			}
		}

		public class BP
		{
			public int get_bp;
		}

		public class EXP
		{
			public int get_exp;
			public VALUE old;
			public VALUE now;

			/// <summary>
			/// expper is the progress through the current level, clamped to 0..1 by setExp. bp and
			/// friend hold the user's bp_max and friend_max.
			/// </summary>
			public struct VALUE
			{
				public int lv;
				public int nextlv_exp;
				public int lv_exp;
				public float expper;
				public int hp;
				public int bp;
				public int friend;
			}
		}

		public class DROP
		{
			public ResultRewardInfo[] rewards;
			public bool[] is_opens;   // スタックのみ有効
			public bool[] is_news;	  // 全て有効
			/// <summary>
			/// Parallel to rewards. The setters always create is_opens, is_news and arthur_types
			/// with the same length as rewards.
			/// </summary>
			public ARTHUR_TYPE[] arthur_types;

			/// <summary>
			/// True if any drop used auto fusion. With an empty array it returns false. rewards
			/// must be non-null, which both drop setters ensure.
			/// </summary>
			public bool HasUsedAutoFusion()
			{
				foreach(var drop in rewards) {
					if(drop.auto_fusion_used != 0) {
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Same scan as HasUsedAutoFusion, for the auto_loveup_used counter.
			/// </summary>
			public bool HasUsedAutoLoveup()
			{
				foreach(var drop in rewards) {
					if(drop.auto_loveup_used != 0) {
						return true;
					}
				}
				return false;
			}
		}

		public class ARTHUR
		{
			public ARTHUR_TYPE select_arthur_type;
			/// <summary>
			/// Filled by subclass overrides of setArthur. The base version leaves it 0.
			/// </summary>
			public int costume_id;
		}

		public class FRIEND
		{
			public FriendUserInfo[] members;
			/// <summary>
			/// Total of the FP rewards, computed by setFriend.
			/// </summary>
			public int fp;
		}

		public class UNLOCK
		{
			public enum TYPE
			{
				NONE,
				BATTLE,
				STORY,
				TEAMBATTLE_STORY
			}

			public struct INFO
			{
				public TYPE type;
				public int id;
				public string msg;
				/// <summary>
				/// Battle entries copy the server's start rule. Story and team battle story entries
				/// always use NORMAL.
				/// </summary>
				public TEAMBATTLE_START_RULE start_rule;
			}
			/// <summary>
			/// Entries are added per notification in a fixed order: battles, then team battle
			/// stories, then main stories.
			/// </summary>
			public List<INFO> info_list = new List<INFO>();
		}

		public class CHALLENGE
		{
			public ChallengeResultRewardInfo[] rewards;
			public ChallengeResultInfo[] results;
		}

		/// <summary>
		/// Stores the array as given, so a null array is kept as null.
		/// </summary>
		protected void setBonus(ResultRewardInfo[] _rewards, bool _is_send_present)
		{
			bonus = new BONUS();
			bonus.rewards = _rewards;
			bonus.is_send_present = _is_send_present;
		}

		/// <summary>
		/// Sums only the GOLD rewards and computes the new balance locally. Example: GOLD 100, EXP
		/// 50 and GOLD 30 with a before balance of 1000 give get_money 130, old 1000 and now 1130.
		/// </summary>
		protected void setMoney(ResultRewardInfo[] _rewards, int _before_money)
		{
			money = new MONEY();

			int get_money = 0;
			if (_rewards != null) {
				for (int ii = 0; ii < _rewards.Length; ii++) {
					ResultRewardInfo data = _rewards[ii];
					if (data.reward.type != (int)REWARD_TYPE.GOLD) {
						continue;
					}
					get_money += data.reward.num;
				}
			}
			money.get_money = get_money;
			money.old.money = _before_money;
			money.now.money = money.old.money + money.get_money;
		}

		/// <summary>
		/// Sums the BP rewards. A null array gives 0, and so does an array with no BP entries,
		/// because get_bp starts at 0.
		/// </summary>
		protected void setBP(ResultRewardInfo[] _rewards)
		{
			bp = new BP();
			if( _rewards == null ) {
				bp.get_bp = 0;
				return;
			}

			var bp_rewards = _rewards.Where(r=>r.reward.type == (int)REWARD_TYPE.BP);
			foreach( var reward in bp_rewards ) {
				bp.get_bp += reward.reward.num;
			}
		}

		/// <summary>
		/// Sums EXP rewards and records level data before and after. lv_exp is the level's total,
		/// now_lv_exp plus next_lv_exp, and expper is 1 minus next/total. Example: now_lv_exp 300
		/// and next_lv_exp 200 give lv_exp 500 and expper 1 - 200/500 = 0.6.
		/// </summary>
		protected void setExp(ResultRewardInfo[] _rewards, ref UserInfo _before_user, ref UserInfo _now_user)
		{
			exp = new EXP();

			int get_exp = 0;
			if (_rewards != null) {
				for (int ii = 0; ii < _rewards.Length; ii++) {
					ResultRewardInfo data = _rewards[ii];
					if (data.reward.type != (int)REWARD_TYPE.EXP) {
						continue;
					}
					get_exp += data.reward.num;
				}
			}
			exp.get_exp = get_exp;
			exp.old.lv = _before_user.lv;
			exp.old.nextlv_exp = _before_user.next_lv_exp;
			exp.old.lv_exp = _before_user.now_lv_exp + _before_user.next_lv_exp;
			exp.old.expper = 1.0f;
			// A zero total keeps expper at 1.0 instead of dividing by zero.
			if(exp.old.lv_exp != 0) {
				exp.old.expper = Mathf.Clamp(1.0f - ((float)exp.old.nextlv_exp / (float)exp.old.lv_exp), 0.0f, 1.0f);
			}
			exp.old.bp = _before_user.bp_max;
			exp.old.friend = _before_user.friend_max;

			exp.now.lv = _now_user.lv;
			exp.now.nextlv_exp = _now_user.next_lv_exp;
			exp.now.lv_exp = _now_user.now_lv_exp + _now_user.next_lv_exp;
			exp.now.expper = 1.0f;
			if(exp.now.lv_exp != 0) {
				exp.now.expper = Mathf.Clamp(1.0f - ((float)exp.now.nextlv_exp / (float)exp.now.lv_exp), 0.0f, 1.0f);
			}
			exp.now.bp = _now_user.bp_max;
			exp.now.friend = _now_user.friend_max;
		}

		/// <summary>
		/// Builds the drop list from BUDDY rewards in burst unlock infos. It also sets notification
		/// flags and registers new buddies and decks with CardMgr. Each info's rewards, new_buddys
		/// and decks are read through Length with no null check, so each must be non-null.
		/// </summary>
		protected void setBuddyUnlockDrop(BurstUnlockResultInfo[] _unlock_infos)
		{
			drop = new DROP();
			List<ResultRewardInfo> rewards = new List<ResultRewardInfo>();
			List<ARTHUR_TYPE> arthur_types = new List<ARTHUR_TYPE>();
			List<ARTHUR_TYPE> reward_arthur_types = new List<ARTHUR_TYPE>();
			if (_unlock_infos != null) {

				for (int ii = 0; ii < _unlock_infos.Length; ii++) {
					for (int jj = 0; jj < _unlock_infos[ii].rewards.Length; jj++) {
						ResultRewardInfo data = _unlock_infos[ii].rewards[jj];
						if (data.reward.type != (int)REWARD_TYPE.BUDDY) {
							continue;
						}
						// rewards and reward_arthur_types grow together, one entry per BUDDY
						// reward, which keeps their indexes aligned for the loop below.
						rewards.Add(data);
						reward_arthur_types.Add(_unlock_infos[ii].arthur_type);
					}

					// Recorded for every unlock info, even one with no BUDDY reward, and kept
					// whole in unlock_buddy_arthur_types.
					arthur_types.Add(_unlock_infos[ii].arthur_type);

					//個別開放のバディライブ
					if(TSingleton<GameMgr>.instance != null &&
						TSingleton<GameMgr>.instance.NotificationInfo != null) {
						// ORs a fixed per-type constant into GameMgr's unlock_feature_flag. Other
						// arthur types change no flag.
						switch(_unlock_infos[ii].arthur_type) {
							case ARTHUR_TYPE.MERCENARY:
								TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag |= 4294967296L;
								break;
							case ARTHUR_TYPE.MILLIONAIRE:
								TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag |= 8589934592L;
								break;
							case ARTHUR_TYPE.THIEF:
								TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag |= 17179869184L;
								break;
							case ARTHUR_TYPE.SINGER:
								TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag |= 34359738368L;
								break;
						}
					}

					// Without CardMgr the buddies and decks are not registered, but the rewards
					// and types are still collected.
					if( TSingleton<CardMgr>.instance != null ) {
						for(int jj=0;jj<_unlock_infos[ii].new_buddys.Length;jj++)
						{
							TSingleton<CardMgr>.instance.addBuddyInfo( _unlock_infos[ii].new_buddys[jj] );
						}
						for(int jj=0;jj<_unlock_infos[ii].decks.Length;jj++)
						{
							TSingleton<CardMgr>.instance.SetDeckInfo( _unlock_infos[ii].decks[jj] );
						}
					}
				}
			}

			// The parallel arrays are sized to the collected BUDDY rewards. An empty or null input
			// gives empty arrays, not null ones.
			drop.rewards = rewards.ToArray();
			drop.is_opens = new bool[drop.rewards.Length];
			drop.is_news = new bool[drop.rewards.Length];
			drop.arthur_types = new ARTHUR_TYPE[drop.rewards.Length];
			for (int ii = 0; ii < drop.rewards.Length; ii++) {
				ResultRewardInfo data = drop.rewards[ii];
				drop.is_opens[ii] = false;
				drop.is_news[ii] = false;
				drop.arthur_types[ii] = ARTHUR_TYPE.NULL;

				// reward_arthur_types is filled alongside rewards, one entry per BUDDY reward, so each
				// reward gets the arthur type of the unlock info it came from.
				drop.arthur_types[ii] = reward_arthur_types[ii];

				// Only BUDDY rewards reach this point, so is_news follows each reward's is_new
				// flag. is_opens stays false.
				REWARD_TYPE reward_type = (REWARD_TYPE)data.reward.type;
				switch (reward_type) {
				case REWARD_TYPE.BUDDY:
					if (data.is_new != 0) {
						drop.is_news[ii] = true;
					}
					break;
				}
			}
			// Converted after the loop, so it is empty when _unlock_infos is null.
			unlock_buddy_arthur_types = arthur_types.ToArray();
		}

		/// <summary>
		/// Keeps six reward types and skips the rest, such as GOLD, EXP, BP and FP. Duplicates of a
		/// stack card are merged. Example: two CARD_STACK rewards with the same typeid and num 2
		/// and 3 become one entry with num 5.
		/// </summary>
		protected void setDrop(ResultRewardInfo[] _rewards)
		{
			drop = new DROP();
			List<ResultRewardInfo> rewards = new List<ResultRewardInfo>();
			if (_rewards != null) {
				for (int ii = 0; ii < _rewards.Length; ii++) {
					ResultRewardInfo reward = _rewards[ii];
					if ( reward.reward.type != (int)REWARD_TYPE.CARD_STACK
						 && reward.reward.type != (int)REWARD_TYPE.SPHR
						 && reward.reward.type != (int)REWARD_TYPE.BUDDY
						 && reward.reward.type != (int)REWARD_TYPE.CARD
						 && reward.reward.type != (int)REWARD_TYPE.ITEM
						 && reward.reward.type != (int)REWARD_TYPE.COMPLETE_ITEM
					) {
						continue;
					}

					// Matches any earlier kept reward with the same reward_typeid, whatever its
					// type.
					ResultRewardInfo already_data = rewards.Find((ResultRewardInfo data)=>{
						return data.reward.reward_typeid == reward.reward.reward_typeid;
					});
					// isStackCard is evaluated only when a match exists, so CardMgr is needed only
					// for repeated typeids. A repeated non-stack reward is added as a separate
					// entry.
					if(already_data != null && TSingleton<CardMgr>.instance.isStackCard(reward.reward.reward_typeid)) {
						// スタックカードで、既に配列に格納されていた場合、
						// 個数を加算する
						already_data.reward.num += reward.reward.num;
						already_data.auto_fusion_used += reward.auto_fusion_used;
					} else {
						// 配列に格納する
						rewards.Add(reward);
					}
				}
			}
			drop.rewards = rewards.ToArray();
			drop.is_opens = new bool[drop.rewards.Length];
			drop.is_news = new bool[drop.rewards.Length];
			drop.arthur_types = new ARTHUR_TYPE[drop.rewards.Length];
			// is_news can become true only for CARD_STACK, SPHR, BUDDY and CARD. ITEM and
			// COMPLETE_ITEM entries always stay false, and arthur_types stays NULL for all.
			for (int ii = 0; ii < drop.rewards.Length; ii++) {
				ResultRewardInfo data = drop.rewards[ii];
				drop.is_opens[ii] = false;
				drop.is_news[ii] = false;
				drop.arthur_types[ii] = ARTHUR_TYPE.NULL;

				REWARD_TYPE reward_type = (REWARD_TYPE)data.reward.type;
				switch (reward_type) {
				case REWARD_TYPE.CARD_STACK:
				case REWARD_TYPE.SPHR:
				case REWARD_TYPE.BUDDY:
				case REWARD_TYPE.CARD:
					if (data.is_new != 0) {
						drop.is_news[ii] = true;
					}
					break;
				}
			}
		}

		/// <summary>
		/// The base version ignores the costume and leaves an empty ARTHUR. Every subclass shown
		/// overrides it to fill the type and costume.
		/// </summary>
		protected virtual void setArthur(int _costume_id)
		{
			arthur = new ARTHUR();
		}

		/// <summary>
		/// Sums FP rewards into fp and stores members as given. A null reward array, as team race
		/// passes, gives fp 0.
		/// </summary>
		protected void setFriend(ResultRewardInfo[] _rewards, FriendUserInfo[] _members)
		{
			friend = new FRIEND();
			int friend_point = 0;
			if (_rewards != null) {
				for (int ii = 0; ii < _rewards.Length; ii++) {
					ResultRewardInfo data = _rewards[ii];
					if (data.reward.type != (int)REWARD_TYPE.FP) {
						continue;
					}
					friend_point += data.reward.num;
				}
			}
			friend.members = _members;
			friend.fp = friend_point;
		}

		/// <summary>
		/// Turns the server's unlock notifications into display entries with formatted messages.
		/// The battle message depends on kind, which must already be set.
		/// </summary>
		protected void setUnlock(UnlockNotificationInfo[] _unlock_infos)
		{
			unlock = new UNLOCK();
			if (_unlock_infos != null) {
				foreach (UnlockNotificationInfo data in _unlock_infos) {
					// バトル
					if (data.battle != null) {
						foreach (UnlockBattleNotificationInfo battle in data.battle) {
							UNLOCK.INFO info = new UNLOCK.INFO();

							// チームバトルのモード設定に制限されているか、制限されていればそのモードのシーンIDを格納
							bool change_page_flag = false;
							TEAMBATTLE_START_RULE rule = (TEAMBATTLE_START_RULE)battle.start_rule;
							// change_page_flag is true for team battle kinds when the rule is
							// MULTI_ONLY or NORMAL, and for solo kinds only when it is MULTI_ONLY.
							// Any other kind leaves it false.
							switch (kind) {
							case RESULT_KIND.TEAMBATTLE:
							case RESULT_KIND.STORY_TEAMBATTLE:
								change_page_flag = rule == TEAMBATTLE_START_RULE.MULTI_ONLY || rule == TEAMBATTLE_START_RULE.NORMAL;
								break;
							case RESULT_KIND.SOLOBATTLE:
							case RESULT_KIND.SOLO_STORY_TEAMBATTLE:
								change_page_flag = rule == TEAMBATTLE_START_RULE.MULTI_ONLY;
								break;
							}

							info.type = UNLOCK.TYPE.BATTLE;
							info.id = battle.bossid;
							// The flag selects string entry 5 instead of 4 in the RESULT table,
							// formatted with the boss name and difficulty.
							info.msg = StrTable.format(
										StrTable.MAIN_ID.RESULT,
										1,
										change_page_flag ? 5 : 4,
										battle.name,
										battle.difficulty);
							info.start_rule = battle.start_rule;

							unlock.info_list.Add(info);
						}
					}
					// ストーリー_チームバトル
					if (data.teambattle_story != null) {
						foreach (UnlockTeamBattleStoryNotificationInfo teambattle_story in data.teambattle_story) {
							UNLOCK.INFO info = new UNLOCK.INFO();

							info.type = UNLOCK.TYPE.TEAMBATTLE_STORY;
							info.id = teambattle_story.story_teambattleid;

							// Team battle stories use the same string entry 4 as battles without
							// the page change flag, formatted with the story name and title.
							info.msg = StrTable.format(
										StrTable.MAIN_ID.RESULT,
										1,
										4,
										teambattle_story.name,
										teambattle_story.title);

							info.start_rule = TEAMBATTLE_START_RULE.NORMAL;

							unlock.info_list.Add(info);
						}
					}
					// ストーリー
					if (data.story != null) {
						foreach (UnlockStoryNotificationInfo story in data.story) {
							// Splits story_mainid into digits. Example: 10203 gives chapter (10203
							// / 100) % 100 = 2 and section 10203 % 100 = 3.
							int chapter = (story.story_mainid / 100) % 100;
							int section = story.story_mainid % 100;

							UNLOCK.INFO info = new UNLOCK.INFO();

							info.type = UNLOCK.TYPE.STORY;
							info.id = story.story_mainid;

							info.msg = StrTable.format(
										StrTable.MAIN_ID.RESULT,
										1,
										2,
										chapter,
										section,
										story.title);

							info.start_rule = TEAMBATTLE_START_RULE.NORMAL;

							unlock.info_list.Add(info);

						}
					}
				}
			}
		}

		/// <summary>
		/// When both arrays are null, challenge keeps its earlier value, null on a new snapshot. If
		/// either is non-null, both are stored as given, nulls included.
		/// </summary>
		protected void setChallenge(ChallengeResultRewardInfo[] _challenge_rewards, ChallengeResultInfo[] _challenge_results)
		{
			if(_challenge_rewards == null && _challenge_results == null) {
				return;
			}

			challenge = new CHALLENGE();
			challenge.rewards = _challenge_rewards;
			challenge.results = _challenge_results;
		}
	}
	//--------------------------------
	/// <summary>
	/// エクスプロールの情報
	/// </summary>
	//--------------------------------
	public class ExploreResultData : ResultData
	{
		/// <summary>
		/// Stage and floor names copied from the ExploreMgr execution data when the snapshot is
		/// built.
		/// </summary>
		public EXPLORE explore;

		public class EXPLORE
		{
			public string stage = string.Empty;
			public string floor = string.Empty;
		}

		/// <summary>
		/// Reads ExploreMgr through ServiceLocator, so it needs that service and its ExecData.
		/// result_rewards must be non-null because the LINQ Where below throws on a null source,
		/// even though the other setters accept null.
		/// </summary>
		public bool initialize(ref ExploreEndReceiveData _data, ref UserInfo _before_user, ref int _costume_id)
		{
			// Set first so setUnlock, called last, sees EXPLORE and leaves the battle page change
			// flag false.
			kind = RESULT_KIND.EXPLORE;

			ExploreMgr exp_mgr = ServiceLocator<ExploreMgr>.instance;
			ExploreMgr.ExploreExecuteData exp_data = exp_mgr.ExecData;
			explore = new EXPLORE();
			explore.stage = exp_data.StageName;
			explore.floor = exp_data.FloorName;

			setMoney(_data.result_rewards, _before_user.gold);
			setBP(_data.result_rewards);
			setExp(_data.result_rewards, ref _before_user, ref _data.user);
			setDrop(_data.result_rewards);
			// Exploration bonuses are the BONUS rewards from result_rewards and are always marked
			// as sent to the present box.
			ResultRewardInfo[] _bonus = _data.result_rewards.Where(
				data => data.reward.type == (int)REWARD_TYPE.BONUS
				).ToArray();
			setBonus(_bonus, true);

			setArthur(_costume_id);
			setUnlock(_data.unlock_notice);

			return true;
		}

		/// <summary>
		/// The arthur type comes from the exploration's enter data, not from the deck selection
		/// used by other result types.
		/// </summary>
		protected override void setArthur(int _costume_id)
		{
			arthur = new ARTHUR();
			arthur.select_arthur_type = (ARTHUR_TYPE)ServiceLocator<ExploreMgr>.instance.ExecData.enter_data.arthur_type;
			arthur.costume_id = _costume_id;
		}
	}
	//--------------------------------
	/// <summary>
	/// チーム死闘の情報
	/// </summary>
	//--------------------------------
	public class TeamBattleResultData : ResultData
	{
		public TEAM_BATTLE team_battle;
		public FAME fame;
		public STAGE stage;
		public EX_BONUS ex_bonus;
		public AUTO_FUSION auto_fusion;
		public AUTO_LOVEUP auto_loveup;
		public SCENE_TRANSITION scene_transition;
		public BATTLE_SCORE_INFO battle_score_info;

		public class TEAM_BATTLE
		{
			public string boss = string.Empty;
		}

		public class FAME
		{
			public ExResultRewardInfo[] rewards;
			public int bonus_fame_num;
			/// <summary>
			/// Indexed by arthur type minus one. setFameBonus fills it, and true marks a slot as an
			/// NPC.
			/// </summary>
			public bool[] npc_flags = new bool[Const.ARTHUR_TYPE_MAX];
			public bool is_rookie;

			/// <summary>
			/// Scans the fame rewards' inner result_reward. rewards comes straight from the reply,
			/// so it must be non-null before this is called.
			/// </summary>
			public bool HasUsedAutoFusion()
			{
				foreach(var data in rewards) {
					if(data.result_reward.auto_fusion_used != 0) {
						return true;
					}
				}
				return false;
			}

			public bool HasUsedAutoLoveup()
			{
				foreach(var data in rewards) {
					if(data.result_reward.auto_loveup_used != 0) {
						return true;
					}
				}
				return false;
			}
		}

		public class STAGE
		{
			public StageQuestResultInfo quest_reward;
			public bool is_send_present;
		}

		public class EX_BONUS
		{
			public ExResultRewardInfo[] host_rewards;

			/// <summary>
			/// Solo results pass null host_rewards, so these methods can be used only when
			/// host_rewards is non-null.
			/// </summary>
			public bool HasUsedAutoFusion()
			{
				foreach(var data in host_rewards) {
					if(data.result_reward.auto_fusion_used != 0) {
						return true;
					}
				}
				return false;
			}

			public bool HasUsedAutoLoveup()
			{
				foreach(var data in host_rewards) {
					if(data.result_reward.auto_loveup_used != 0) {
						return true;
					}
				}
				return false;
			}
		}

		public class AUTO_FUSION
		{
			public AutoFusionResultInfo[] auto_fusion_results;
		}

		public class AUTO_LOVEUP
		{
			public AutoLoveupResultInfo[] auto_loveup_results;
		}

		public class SCENE_TRANSITION
		{
			public TeamBattleSceneTransitionInfo info;
			/// <summary>
			/// Holds the post-battle user passed as _now_user, next to the server's scene
			/// transition info.
			/// </summary>
			public UserInfo user_info;
		}

		public class BATTLE_SCORE_INFO
		{
			public TeamBattleScoreInfo info;
		}
		/// <summary>
		/// Shared body of both team battle overloads. They set kind first, because setFameBonus and
		/// setUnlock read it. The is_win argument is what setFameBonus stores as is_rookie. Money,
		/// BP, exp, drop and friend points all come from _rewards.
		/// </summary>
		public bool initialize(ref ResultRewardInfo[] _clear_rewards, sbyte _is_clear_present, ref ResultRewardInfo[] _rewards, sbyte _is_present
                             , ref ExResultRewardInfo[] _fame_rewards, sbyte _is_fame_present
							 , ref ChallengeResultRewardInfo[] _challenge_rewards, ref ChallengeResultInfo[] _challenge_results
							 , StageQuestResultInfo _stage_quest, sbyte _is_stage_quest_present
							 , ExResultRewardInfo[] _host_rewards
							 , AutoFusionResultInfo[] _auto_fusion_results
							 , AutoLoveupResultInfo[] _auto_loveup_results
							 , ref FriendUserInfo[] _members
							 , ref UnlockNotificationInfo[] _unlock_notice
							 , TeamBattleSceneTransitionInfo _scene_transition
							 , ref UserInfo _before_user, ref UserInfo _now_user, ref string _boss_name, ref CardInfo[] _deck_cards, ref int _costume_id, bool is_win
							 , sbyte[] is_online
							 , int bonus_fame_add
							 , TeamBattleScoreInfo battle_score_info_
							 , string battle_message
							)
		{
			team_battle = new TEAM_BATTLE();
			team_battle.boss = _boss_name;
			// The bonus section holds the clear rewards, with a non-zero present flag meaning they
			// went to the present box.
			setBonus(_clear_rewards, (_is_clear_present != 0) && true);
			setMoney(_rewards, _before_user.gold);
			setBP(_rewards);
			setExp(_rewards, ref _before_user, ref _now_user);
			setDrop(_rewards);
			setFameBonus(_fame_rewards, bonus_fame_add, _members, is_online, is_win);
			setArthur(_costume_id);
			setFriend(_rewards, _members);
			setUnlock(_unlock_notice);
			setChallenge(_challenge_rewards, _challenge_results);
			scene_transition = new SCENE_TRANSITION();
			scene_transition.user_info = _now_user;
			scene_transition.info = _scene_transition;
			// The stage section is created only when a stage quest is present, otherwise it is set
			// to null.
			SetStageBonus(_stage_quest, _is_stage_quest_present != 0);
			setExBonus(_host_rewards);
			setAutoFusionResult(_auto_fusion_results);
			setAutoLoveupResult(_auto_loveup_results);
			// battle_score_info is created only for a non-null score, which only happens when the
			// reply carries scores.
			setBattleScoreInfo( battle_score_info_ );
			message = battle_message;

			return true;
		}

		/// <summary>
		/// For a solo reply, a non-empty score makes it a petit raid. Then result_rewards and
		/// score_rewards are merged, result first, and the score present flag is used. Only the
		/// first element of stage_quest, scene_transition and score is kept.
		/// </summary>
		public bool initialize(ref TeamBattleSoloEndReceiveData _data, ref UserInfo _before_user, ref string _boss_name, ref int _costume_id, bool _is_rookie)
		{
			if(_data.score!=null && 0<_data.score.Length)
			{
				this.kind = RESULT_KIND.PETIT_RAID;

				ResultRewardInfo[] results = null;
				{
					List<ResultRewardInfo> _results = new List<ResultRewardInfo>();
					if(_data.result_rewards != null) {
						_results.AddRange(_data.result_rewards);
					}
					if(_data.score_rewards != null) {
						_results.AddRange(_data.score_rewards);
					}
					// Example: 2 result rewards and 1 score reward give 3 entries that feed money,
					// exp, drops and friend points together.
					results = _results.ToArray();
				}
				initialize(
						ref _data.clear_rewards, _data.is_clear_reward_in_present_box
					  , ref results         , _data.is_score_reward_in_present_box
					  , ref _data.fame_rewards, _data.is_fame_reward_in_present_box
					  , ref _data.challenge_rewards, ref _data.challenge_results
					  , _data.stage_quest!=null ? _data.stage_quest[0] : null, _data.is_stage_reward_in_present_box
					  , null
					  , _data.auto_fusion_result
					  , _data.auto_loveup_result
					  , ref _data.partners
					  , ref _data.unlock_notice
					  , _data.scene_transition !=null ? _data.scene_transition[0] : null
					  , ref _before_user
					  , ref _data.user
					  , ref _boss_name
					  , ref _data.deck_cards
					  , ref _costume_id
					  , _is_rookie
					  , null
					  , (int)_data.bonus_fame_add
					  , _data.score != null ? _data.score[0] : null
					  , _data.message
				);
			} else {
				// Solo battles pass no host rewards and no online flags, so every fame slot except
				// the player's stays marked as an NPC.
				this.kind = RESULT_KIND.SOLOBATTLE;
				initialize(
						ref _data.clear_rewards    , _data.is_clear_reward_in_present_box
					  , ref _data.result_rewards   , _data.is_result_reward_in_present_box
					  , ref _data.fame_rewards     , _data.is_fame_reward_in_present_box
					  , ref _data.challenge_rewards, ref _data.challenge_results
					  , _data.stage_quest!=null ? _data.stage_quest[0] : null, _data.is_stage_reward_in_present_box
					  , null
					  , _data.auto_fusion_result
					  , _data.auto_loveup_result
					  , ref _data.partners
					  , ref _data.unlock_notice
					  , _data.scene_transition !=null ? _data.scene_transition[0] : null
					  , ref _before_user
					  , ref _data.user
					  , ref _boss_name
					  , ref _data.deck_cards
					  , ref _costume_id
					  , _is_rookie
					  , null
					  , (int)_data.bonus_fame_add
					  , _data.score != null ? _data.score[0] : null
					  , _data.message
				);
			}

			return true;
		}

		/// <summary>
		/// The multiplayer overload has the same branching but also passes host_rewards and
		/// members_is_online, and gives no message.
		/// </summary>
		public bool initialize(ref TeamBattleResultReceiveData _data, ref UserInfo _before_user, ref string _boss_name, ref int _costume_id, bool _is_rookie)
		{
			if(_data.score!=null && 0<_data.score.Length)
			{
				this.kind = RESULT_KIND.PETIT_RAID;

				ResultRewardInfo[] results = null;
				{
					List<ResultRewardInfo> _results = new List<ResultRewardInfo>();
					if(_data.result_rewards != null) {
						_results.AddRange(_data.result_rewards);
					}
					if(_data.score_rewards != null) {
						_results.AddRange(_data.score_rewards);
					}
					results = _results.ToArray();
				}
				initialize(
						ref _data.clear_rewards, _data.is_clear_reward_in_present_box
					  , ref results         , _data.is_score_reward_in_present_box
					  , ref _data.fame_rewards, _data.is_fame_reward_in_present_box
					  , ref _data.challenge_rewards, ref _data.challenge_results
					  , _data.stage_quest!=null ? _data.stage_quest[0] : null, _data.is_stage_reward_in_present_box
					  , _data.host_rewards
					  , _data.auto_fusion_result
					  , _data.auto_loveup_result
					  , ref _data.members
					  , ref _data.unlock_notice
					  , _data.scene_transition !=null ? _data.scene_transition[0] : null
					  , ref _before_user
					  , ref _data.user
					  , ref _boss_name
					  , ref _data.deck_cards
					  , ref _costume_id
					  , _is_rookie
					  , _data.members_is_online
					  , (int)_data.bonus_fame_add
					  , _data.score != null ? _data.score[0] : null
					  , null
				);
			} else {
				// Only this kind lets setFameBonus apply the members' online flags. A petit raid
				// from this overload keeps the default flags.
				this.kind = RESULT_KIND.TEAMBATTLE;
				initialize(
						ref _data.clear_rewards    , _data.is_clear_reward_in_present_box
					  , ref _data.result_rewards   , _data.is_result_reward_in_present_box
					  , ref _data.fame_rewards     , _data.is_fame_reward_in_present_box
					  , ref _data.challenge_rewards, ref _data.challenge_results
					  , _data.stage_quest!=null ? _data.stage_quest[0] : null, _data.is_stage_reward_in_present_box
					  , _data.host_rewards
					  , _data.auto_fusion_result
					  , _data.auto_loveup_result
					  , ref _data.members
					  , ref _data.unlock_notice
					  , _data.scene_transition !=null ? _data.scene_transition[0] : null
					  , ref _before_user
					  , ref _data.user
					  , ref _boss_name
					  , ref _data.deck_cards
					  , ref _costume_id
					  , _is_rookie
					  , _data.members_is_online
					  , (int)_data.bonus_fame_add
					  , _data.score != null ? _data.score[0] : null
					  , null
				);
			}

			return true;
		}

		/// <summary>
		/// Marks every slot as an NPC, clears the player's own slot, and for TEAMBATTLE clears the
		/// slot of each online member. members and is_online are read by the same index, so
		/// is_online needs at least as many entries as members.
		/// </summary>
		void setFameBonus(ExResultRewardInfo[] _rewards, int _fame_add, FriendUserInfo[] members, sbyte[] is_online, bool is_rookie)
		{
			fame = new FAME();
			fame.rewards = _rewards;
			fame.bonus_fame_num = _fame_add;
			fame.is_rookie = is_rookie;

			for (int ii = 0; ii < fame.npc_flags.Length; ii++) {
				fame.npc_flags[ii] = true;
			}
			// select_deck_arthur_type is 1-based, so the player's own type maps to index select_deck_arthur_type-1.
			// The player's slot is cleared because that character is not an NPC.
			fame.npc_flags[TSingleton<CardMgr>.instance.select_deck_arthur_type-1] = false; // プレイヤー参戦時は除外

			//----

			switch(kind) {
				case RESULT_KIND.TEAMBATTLE : //『ペチットワールド』
				// Example: a member with arthur_type 2 and is_online 1 sets npc_flags[1] to false.
				// An offline member leaves it true.
				if(is_online != null) {
					for (int ii = 0; ii < members.Length; ii++) {
						// is_online is parallel to members by index. A member's slot becomes false
						// when is_online is non-zero for that member. arthur_type is 1-based like
						// select_deck_arthur_type.
						fame.npc_flags[members[ii].arthur_type-1] = (is_online[ii]==0);
					}
				}
				break;
			}
		}

		void setExBonus(ExResultRewardInfo[] _host_rewards)
		{
			// Always creates the section, even when host_rewards is null.
			this.ex_bonus = new EX_BONUS();
			this.ex_bonus.host_rewards = _host_rewards;
		}

		void setAutoFusionResult(AutoFusionResultInfo[] _auto_fusion_results)
		{
			this.auto_fusion = new AUTO_FUSION();
			this.auto_fusion.auto_fusion_results = _auto_fusion_results;
		}

		void setAutoLoveupResult(AutoLoveupResultInfo[] _auto_loveup_results)
		{
			this.auto_loveup = new AUTO_LOVEUP();
			this.auto_loveup.auto_loveup_results = _auto_loveup_results;
		}

		void setBattleScoreInfo( TeamBattleScoreInfo Info )
		{
			if( Info != null )
			{
				battle_score_info = new BATTLE_SCORE_INFO();
				battle_score_info.info = Info;
			}
		}

		protected override void setArthur(int _costume_id)
		{
			arthur = new ARTHUR();
			// The arthur type follows the selected deck. The costume is the one stored in
			// TempInfo.
			arthur.select_arthur_type = (ARTHUR_TYPE)TSingleton<CardMgr>.instance.select_deck_arthur_type;
			arthur.costume_id = _costume_id;
		}

		/// <summary>
		/// Clears any earlier stage section first, so a missing quest leaves it null.
		/// </summary>
		void SetStageBonus( StageQuestResultInfo _stage_quest , bool _stage_reward_is_present_box)
		{
			if(this.stage != null)
			   this.stage = null;

			if (_stage_quest != null) {
				this.stage = new STAGE();
				this.stage.quest_reward = _stage_quest;
				this.stage.is_send_present = _stage_reward_is_present_box;
			}
		}
	}
	//--------------------------------
	/// <summary>
	/// ストーリーの情報
	/// </summary>
	//--------------------------------
	public class StoryResultData : ResultData
	{
		/// <summary>
		/// Shared body of the story overloads. It has no friend, challenge or fame sections, and a
		/// non-empty burst unlock list replaces the normal drop list with buddy unlocks.
		/// </summary>
		public bool initialize(ref ResultRewardInfo[] _rewards, sbyte _is_present, ref UnlockNotificationInfo[] _unlock_infos, ref UserInfo _before_user, ref UserInfo _now_user, ref int _costume_id, BurstUnlockResultInfo[] _bl_unlock_infos)
		{
			// Only FP and BONUS rewards go to the bonus list. Item rewards are shown
			// through drop instead.
			setBonus(getBonusRewards(_rewards), (_is_present != 0) && true);
			setMoney(_rewards, _before_user.gold);
			setBP(_rewards);
			setExp(_rewards, ref _before_user, ref _now_user);
			// An empty array counts the same as null and falls back to setDrop.
			if(_bl_unlock_infos != null && _bl_unlock_infos.Length != 0) {
				setBuddyUnlockDrop(_bl_unlock_infos);
			} else {
				setDrop(_rewards);
			}
			setArthur(_costume_id);
			setUnlock(_unlock_infos);

			return true;
		}

		/// <summary>
		/// Main and sub stories pass no burst unlock info, so they always use setDrop.
		/// </summary>
		public bool initialize(ref StoryMainEndReceiveData _data, ref UserInfo _before_user, ref int _costume_id)
		{
			kind = RESULT_KIND.STORY_MAIN;
			return initialize(ref _data.clear_rewards, _data.is_clear_reward_in_present_box, ref _data.unlock_notice, ref _before_user, ref _data.user, ref _costume_id, null);
		}

		public bool initialize(ref StorySubEndReceiveData _data, ref UserInfo _before_user, ref int _costume_id)
		{
			kind = RESULT_KIND.STORY_SUB;
			return initialize(ref _data.clear_rewards, _data.is_clear_reward_in_present_box, ref _data.unlock_notice, ref _before_user, ref _data.user, ref _costume_id, null);
		}

		public bool initialize(ref StoryTeamBattleEndReceiveData _data, ref UserInfo _before_user, ref int _costume_id, ref bool _is_main_story, ref BurstUnlockResultInfo[] _bl_unlock_infos)
		{
			// _is_main_story chooses between the two story team battle kinds, which setUnlock
			// treats as the solo and team variants.
			kind = _is_main_story ? RESULT_KIND.SOLO_STORY_TEAMBATTLE : RESULT_KIND.STORY_TEAMBATTLE;
			return initialize(ref _data.clear_rewards, _data.is_clear_reward_in_present_box, ref _data.unlock_notice, ref _before_user, ref _data.user, ref _costume_id, _bl_unlock_infos);
		}

		/// <summary>
		/// クリア報酬の内アイテム以外を返す
		/// </summary>
		/// <returns></returns>
		protected ResultRewardInfo[] getBonusRewards(ResultRewardInfo[] rewards)
		{
			List<ResultRewardInfo> ret = new List<ResultRewardInfo>();
			if (rewards != null) {
				for (int ii = 0; ii < rewards.Length; ii++) {
					ResultRewardInfo data = rewards[ii];
					if(data.reward.type != (int)REWARD_TYPE.FP
						&& data.reward.type != (int)REWARD_TYPE.BONUS) {
						continue;
					}
					ret.Add(data);
				}
			}
			return ret.ToArray();
		}

		protected override void setArthur(int _costume_id)
		{
			arthur = new ARTHUR();
			arthur.select_arthur_type = (ARTHUR_TYPE)TSingleton<CardMgr>.instance.select_deck_arthur_type;
			// The costume passed in is ignored. The costume is read from the selected avatar's
			// current data, with select_deck_arthur_type 1-based.
			arthur.costume_id = TSingleton<CardMgr>.instance.cardshow_data.avatars[(int)arthur.select_arthur_type-1].costumeid;
		}
	}
	//--------------------------------
	/// <summary>
	/// PvPの情報
	/// </summary>
	//--------------------------------
	public class PvPResultData : ResultData
	{
		/// <summary>
		/// Created with the object, so every initialize overload can assign its fields directly.
		/// </summary>
		public PVP pvp = new PVP();

		public class PVP
		{
			public int battle_mode;
			public int bf_pvp_point;
			public int af_pvp_point;
			public bool is_win;
		}

		public bool initialize(ref PvpEndReceiveData _data, ref int _costume_id,  ref int pvp_battle_mode)
		{
			kind = RESULT_KIND.PVP;

			pvp.battle_mode = pvp_battle_mode;
			pvp.af_pvp_point = _data.af_pvp_point;
			pvp.bf_pvp_point = _data.bf_pvp_point;
			// A result greater than 0 counts as a win, matching the check in onPvpEnd.
			pvp.is_win = _data.result > 0;

			setArthur(_costume_id);

			return true;
		}

		public bool initialize(ref PvpOnlineResultReceiveData _data, ref int _costume_id, ref int pvp_battle_mode)
		{
			kind = RESULT_KIND.PVP;

			pvp.battle_mode = pvp_battle_mode;
			pvp.af_pvp_point = _data.af_pvp_point;
			pvp.bf_pvp_point = _data.bf_pvp_point;
			pvp.is_win = _data.result > 0;

			setArthur(_costume_id);

			return true;
		}

		/// <summary>
		/// Used by onPvPEnd to build the snapshot from plain values rather than a reply object.
		/// </summary>
		public bool initialize(int battle_type ,int af_pvp_point ,int bf_pvp_point, int costume_id, bool is_win)
		{
			kind = RESULT_KIND.PVP;

			pvp.battle_mode = battle_type;
			pvp.af_pvp_point = af_pvp_point;
			pvp.bf_pvp_point = bf_pvp_point;
			pvp.is_win = is_win;

			setArthur(costume_id);

			return true;
		}

		protected override void setArthur(int _costume_id)
		{
			arthur = new ARTHUR();
			// Every PvP snapshot uses the selected deck's arthur type with the costume it was
			// given.
			arthur.select_arthur_type = (ARTHUR_TYPE)TSingleton<CardMgr>.instance.select_deck_arthur_type;
			arthur.costume_id = _costume_id;
		}
	};
	//--------------------------------
	/// <summary>
	/// チームレースの情報
	/// </summary>
	//--------------------------------
	public class TeamRaceResultData : ResultData
	{
		public bool m_is_win = false;
		public RankInfo m_rank_info = null;
		/// <summary>
		/// Holds the server's reward array as given.
		/// </summary>
		public TeamRaceRewardInfo[] m_point_info_list = null;

		public class RankInfo
		{
			public int m_before_rank = 0;
			public int m_after_rank = 0;
		}
		public class PointInfo
		{
			public int m_type = 0;
			public int m_point = 0;
		}

		/// <summary>
		/// Only rank, points, arthur and friend data are filled, so the money, exp, drop, bonus and
		/// unlock sections stay null.
		/// </summary>
		public bool initialize(ref TeamRaceResultReceiveData _data, ref UserInfo _before_user, ref int _costume_id, ref bool is_win)
		{
			kind = RESULT_KIND.TEAMRACE;

			m_is_win = is_win;

			// old_rating and new_rating become the before and after rank.
			setRankInfo( _data.old_rating, _data.new_rating );

			m_point_info_list = _data.rewards;

			setArthur(_costume_id);
			// Passing null rewards gives fp 0 and keeps the race members for display.
			setFriend(null, _data.members);

			return true;
		}

		protected override void setArthur(int _costume_id)
		{
			arthur = new ARTHUR();
			arthur.select_arthur_type = (ARTHUR_TYPE)TSingleton<CardMgr>.instance.select_deck_arthur_type;
			arthur.costume_id = _costume_id;
		}

		protected void setRankInfo(int _before_rank, int _after_rank)
		{
			m_rank_info = new RankInfo();
			m_rank_info.m_before_rank = _before_rank;
			m_rank_info.m_after_rank = _after_rank;
		}
	}

	/// <summary>
	/// 一次記録用情報
	/// </summary>
	public class TempInfo
	{
		///-----------------------------------------------
		/// 主にバトル情報を保存しておく

		// TEAMBATTLE_SOLO
		public int boss_id = 0;
		/// <summary>
		/// Set by setTempInfoBattle for explore and story battles and sent by
		/// TeamBattleSoloEndSend.
		/// </summary>
		public int progress;
		public string[] input_cmds;
		public int[] enemy_dead_bits;
		// others
		public bool is_retry = false;

		// バトル用情報
		public int battle_id = 0;

		/// <summary>
		/// Read by every set* method for the result's costume. It stays 0 when no avatar data was
		/// available.
		/// </summary>
		public int costume_id = 0;
		public int pvp_battle_mode;	// 対人戦バトルの種類
		public bool is_tower = false; // 塔か否か
		public int tower_id = 0;
		/// <summary>
		/// -1 means no room was recorded, and it is sent as -1 in that case.
		/// </summary>
		public long room_id = -1L;
		public string boss_name = string.Empty;
		/// <summary>
		/// Defaults to true, so modes that never set it are treated as wins by onTeamBattleSoloEnd.
		/// </summary>
		public bool is_win = true;
		/// <summary>
		/// Defaults to true, which makes PvPEndSend report a retirement unless this is cleared.
		/// </summary>
		public bool is_pvp_retire = true;
		/// <summary>
		/// -1 until the TEAMRACE case of setTempInfoBattle stores a floor.
		/// </summary>
		public long floor_id = -1L;
	}

	/// <summary>
	/// Replaced by each set* method and by onPvPEnd, and nulled by clear.
	/// </summary>
	ResultData	m_res_data;
	/// <summary>
	/// Replaced by initialize, setTempInfoBattle and setTempInfoExplore, and nulled by clear.
	/// </summary>
	TempInfo	m_temp_info;
}

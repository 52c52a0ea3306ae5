/*
 * Handles signals fired from battle direction scripts and drives the battle's lifecycle steps. The
 * signal handlers read named variables from the calling scriptor, look up the matching result
 * command entry, act on it, and write an index or other values back for the script to read. The
 * lifecycle methods record the current step in m_step and then notify HandSlotSet, ArthurPanelSet
 * and EnemySet, and an extended direction when one is set. battleEnd can hold back the end
 * direction in _battleEnd until an NPC script finishes. The helpers load scriptors from head
 * paths, merge BUFF_RELEASE arguments within a group, and publish result commands and buff message
 * values as scriptor variables.
 */
using UnityEngine;
using System.Collections.Generic;
using ui.cmn;
using ui.battle;
using battle;

public abstract partial class BattleDirectionBase
{
	//-----------------------------------------------------
	/// <summary>
	/// SignalFunc: DIRECT_RESULTCMD_IDX_VALUE_NAME生成
	/// </summary>
	public void notifySignalExecResultCmd(ScriptorBase cbase)
	{
		// Any of these three variables can be missing. The first two are required; the role index
		// is optional.
		var target_idx = cbase.getValue<ScriptorVariableInt>(DIRECT_TARGET_IDX_VALUE_NAME);
		var target_resultCmd = cbase.getValue<ScriptorVariableString>(DIRECT_TARGET_RESULTCMD_VALUE_NAME);
		var target_role_idx = cbase.getValue<ScriptorVariableInt>(DIRECT_TARGET_ROLE_IDX_VALUE_NAME);

		// The do/while(false) lets each failed check break to the shared reset at the end. That
		// reset writes -1 to both the result-command index and the target index, so the script
		// sees that nothing matched.
		do
		{
			if (target_idx == null || target_resultCmd == null)
			{
				break;
			}

			int member_idx = target_idx.getInt();
			if (member_idx < 0)
			{
				break;
			}

			// A string that does not parse falls back to ERR.
			BATTLE5_RESULT_CMD resultCmd = Global.parseEnum(target_resultCmd.getString(), BATTLE5_RESULT_CMD.ERR);

			int idx = -1;

			bool group_child = BattleDefs.isResultCmdGroupChild(resultCmd);
			bool group_grandson = BattleDefs.isResultCmdGroupGrandson(resultCmd);

			// Only commands in the child or grandson group go on; every other command takes the
			// reset path.
			if (!group_child && !group_grandson)
			{
				break;
			}

			// A missing role variable is treated as -1.
			int role_idx = target_role_idx != null ? target_role_idx.getInt() : -1;

			// Finds the scriptor variable holding the matching result command and writes its
			// position into idx through ref. That idx is what gets published on success.
			var res_cmd_val = getScriptorVaribleResultCmd(ref idx, cbase, resultCmd, member_idx, role_idx);

			if (res_cmd_val == null)
			{
				break;
			}

			var res_cmd = res_cmd_val.getResultCmd();

			// For a child-group command, only the kinds listed below are executed. Any other kind
			// is not executed but still counts as a success, so idx is still published.
			if (group_child) // 子にResultCmdが実行したいカードのresultCmdが含まれている
			{
				switch (res_cmd.cmd)
				{
					case BATTLE5_RESULT_CMD.DMG:
					case BATTLE5_RESULT_CMD.HEAL:
					case BATTLE5_RESULT_CMD.BUFF:
					case BATTLE5_RESULT_CMD.HP_CUT:
					case BATTLE5_RESULT_CMD.DEBUFF_FAILED:
					case BATTLE5_RESULT_CMD.BUFF_RELEASE:
					case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED:
					case BATTLE5_RESULT_CMD.SKILL_REVIVE:
					case BATTLE5_RESULT_CMD.BUFF_VALUE_UP:
					case BATTLE5_RESULT_CMD.BUFF_VALUE_UP_FAILED:
					case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD:
					case BATTLE5_RESULT_CMD.OVER_HEAT_TURN_ADD_FAILED:
					case BATTLE5_RESULT_CMD.TRANCE_GAUGE_ADD:
					case BATTLE5_RESULT_CMD.APPEND_CARD_TURN_ADD:
					case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE:
					case BATTLE5_RESULT_CMD.PARTS_BREAK:
					case BATTLE5_RESULT_CMD.ENEMY_BREAK:
					case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE:
					case BATTLE5_RESULT_CMD.HOLD_SET:
					case BATTLE5_RESULT_CMD.HOLD_RELEASE:
					case BATTLE5_RESULT_CMD.CARD_BUFF:
					case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE:
						execResultCmdChild(cbase, res_cmd, res_cmd_val.getResultCmdChild());
						break;
				}
			}
			else if (group_grandson) // 孫にResultCmdが実行したいカードのresultCmdが含まれている
			{
				execResultCmdGrandson(cbase, null, res_cmd);
			}

			// On success only the result-command index is written; the target index keeps its
			// value.
			cbase.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
			return;
		} while (false);

		cbase.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		cbase.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
	}

	/// <summary>
	/// SignalFunc: DIRECT_RESULTCMD_IDX_VALUE_NAME生成
	/// </summary>
	public void notifySignalExecResultCmdGrandson(ScriptorBase cbase)
	{
		// Reads slot 0 of the formatted result-command variables, which setResultCmdValue fills
		// from the split group.
		var resultCmd_val = cbase.getValue<ScriptorVariableResultCmd>(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 0));

		if (resultCmd_val == null)
		{
			return;
		}

		execResultCmdGrandson(cbase, resultCmd_val.getResultCmd(), resultCmd_val.getResultCmdChild());
	}

	/// <summary>
	/// SignalFunc: 呪術士の呪詛にてバフ付与処理
	/// </summary>
	public void notifySignalApplyBuff(ScriptorBase cbase)
	{
		var resultCmd_val = cbase.getValue<ScriptorVariableResultCmd>(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, 0));

		if (resultCmd_val == null)
		{
			return;
		}

		var resultCmd = resultCmd_val.getResultCmd();

		// Only BUFF_RELEASE, PASSIVE_BUFF and BUFF reach applyBuff; any other command is ignored
		// without writing anything back.
		switch (resultCmd.cmd)
		{
			case BATTLE5_RESULT_CMD.BUFF_RELEASE:
			case BATTLE5_RESULT_CMD.PASSIVE_BUFF:
			case BATTLE5_RESULT_CMD.BUFF:
				applyBuff(cbase, resultCmd, resultCmd_val.getResultCmdChild());
				break;
		}
	}

	/// <summary>
	/// SignalFunc: BattleMessageセットの関数。上中央に100, 110, 999などのメッセージ表示
	/// </summary>
	public void notifySignalDispTopdownMessage(ScriptorBase cbase)
	{
		// Each missing piece (message instance, owner type, message text, member data) returns
		// early without showing anything.
		if (BattleMessage.instance == null)
		{
			return;
		}

		// メッセージを追加
		var owner_member_type = cbase.getValue<ScriptorVariableInt>(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME);
		if (owner_member_type == null)
		{
			return;
		}

		var sysmsg_val = cbase.getValue<ScriptorVariableString>(DIRECT_SYSMSG_VALUE_NAME);
		if (sysmsg_val == null)
		{
			return;
		}

		var member_type = (BATTLE5_MEMBER_TYPE)owner_member_type.getInt();

		MemberData member_data = BattleParamMgr.instance.getMemberData(member_type);
		if (member_data == null)
		{
			return;
		}

		// The message is tagged with the owner's arthur type and a flag saying whether that
		// member's burst gauge state is BURST.
		BattleMessage.instance.AddMessage(
			sysmsg_val.getString(),
			member_data.arthur.user_data.arthur_type,
			member_data.arthur.burst_state == USER_BURST_GAUGE_STATE.BURST);

		BattleMessage.instance.Play();
	}

	/// <summary>
	/// SignalFunc: バーストカットイン時に使用するプレイヤーの情報をセットする
	/// </summary>
	public void notifySignalBurstCutin(ScriptorBase cbase)
	{
		// Uses the same lookup and the same reset on failure as notifySignalExecResultCmd, but
		// fixes the role index at -1 and executes nothing. It only fills burst cut-in variables.
		var target_idx = cbase.getValue<ScriptorVariableInt>(DIRECT_TARGET_IDX_VALUE_NAME);
		var target_resultCmd = cbase.getValue<ScriptorVariableString>(DIRECT_TARGET_RESULTCMD_VALUE_NAME);

		do
		{
			if (target_idx == null || target_resultCmd == null)
			{
				break;
			}

			int member_idx = target_idx.getInt();
			if (member_idx < 0)
			{
				break;
			}

			BATTLE5_RESULT_CMD resultCmd = Global.parseEnum(target_resultCmd.getString(), BATTLE5_RESULT_CMD.ERR);

			int idx = -1;
			ScriptorVariableResultCmd res_cmd_val = null;
			if (BattleDefs.isResultCmdGroupChild(resultCmd) || BattleDefs.isResultCmdGroupGrandson(resultCmd))
			{
				res_cmd_val = getScriptorVaribleResultCmd(ref idx, cbase, resultCmd, member_idx, -1);

				if (res_cmd_val == null)
				{
					break;
				}
			}
			else
			{
				break;
			}

			var res_cmd = res_cmd_val.getResultCmd();

			// Argument 0 of the result command is converted into the member type whose data
			// supplies the cut-in.
			BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvMemberType(res_cmd[0]);

			MemberData member_data = BattleParamMgr.instance.getMemberData(member_type);
			if (member_data == null)
			{
				break;
			}

			if (member_data.arthur == null)
			{
				break;
			}

			cbase.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
			// Publishes the buddy ids from deck slots 0 to 4, which assumes buddybattle_datas has
			// at least five entries.
			cbase.setValue(DIRECT_BURST_DECK_LEADER_ID_VALUE_NAME, new ScriptorVariableInt(member_data.arthur.deck_data.buddybattle_datas[0].data.buddyid));
			cbase.setValue(DIRECT_BURST_DECK_SUB_ID_1_VALUE_NAME, new ScriptorVariableInt(member_data.arthur.deck_data.buddybattle_datas[1].data.buddyid));
			cbase.setValue(DIRECT_BURST_DECK_SUB_ID_2_VALUE_NAME, new ScriptorVariableInt(member_data.arthur.deck_data.buddybattle_datas[2].data.buddyid));
			cbase.setValue(DIRECT_BURST_DECK_SUB_ID_3_VALUE_NAME, new ScriptorVariableInt(member_data.arthur.deck_data.buddybattle_datas[3].data.buddyid));
			cbase.setValue(DIRECT_BURST_DECK_SUB_ID_4_VALUE_NAME, new ScriptorVariableInt(member_data.arthur.deck_data.buddybattle_datas[4].data.buddyid));

			cbase.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
			return;
		}
		while (false);

		cbase.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		cbase.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
	}

	/// <summary>
	/// Lets the script know whether the burst member's model should change, and which costume to
	/// use. It uses the same lookup and failure reset as notifySignalBurstCutin.
	/// </summary>
	public void notifySignalBurstChangeModel(ScriptorBase cbase)
	{
		var target_idx = cbase.getValue<ScriptorVariableInt>(DIRECT_TARGET_IDX_VALUE_NAME);
		var target_resultCmd = cbase.getValue<ScriptorVariableString>(DIRECT_TARGET_RESULTCMD_VALUE_NAME);

		do
		{
			if (target_idx == null || target_resultCmd == null)
			{
				break;
			}

			int member_idx = target_idx.getInt();
			if (member_idx < 0)
			{
				break;
			}

			BATTLE5_RESULT_CMD resultCmd = Global.parseEnum(target_resultCmd.getString(), BATTLE5_RESULT_CMD.ERR);

			int idx = -1;
			ScriptorVariableResultCmd res_cmd_val = null;
			if (BattleDefs.isResultCmdGroupChild(resultCmd) || BattleDefs.isResultCmdGroupGrandson(resultCmd))
			{
				res_cmd_val = getScriptorVaribleResultCmd(ref idx, cbase, resultCmd, member_idx, -1);

				if (res_cmd_val == null)
				{
					break;
				}
			}
			else
			{
				break;
			}

			var res_cmd = res_cmd_val.getResultCmd();

			BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvMemberType(res_cmd[0]);
			// Argument 1 of the result command carries the burst gauge state to display.
			USER_BURST_GAUGE_STATE state = (USER_BURST_GAUGE_STATE)(res_cmd[1]);

			MemberData member_data = BattleParamMgr.instance.getMemberData(member_type);
			int costume_id = 0;
			if (member_data == null)
			{
				break;
			}

			if (member_data.arthur == null)
			{
				break;
			}

			// costume_id stays 0 when the model does not change on burst. Otherwise a BURST state
			// selects the buddy model id, and any other state selects the user's own costume.
			bool is_burst_change_model = member_data.arthur.isBurstChangeModel();
			if (is_burst_change_model)
			{
				if (state == USER_BURST_GAUGE_STATE.BURST)
				{
					costume_id = member_data.arthur.buddymodel_csvdata.id;
				}
				else
				{
					costume_id = member_data.arthur.user_data.costume_id;
				}
			}

			cbase.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
			// The bool is passed to the script as 1 or 0.
			cbase.setValue(DIRECT_IS_BURST_CHANGE_MODEL_VALUE_NAME, new ScriptorVariableInt(is_burst_change_model ? 1 : 0));
			cbase.setValue(DIRECT_BURST_COSTUME_ID_VALUE_NAME, new ScriptorVariableInt(costume_id));

			cbase.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
			return;
		}
		while (false);

		cbase.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		cbase.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
	}

	/// <summary>
	/// notifyBtlDebugCmdのうち共通の処理
	/// </summary>
	public virtual void notifyBtlDebugCmd()
	{
		// Each panel set is notified only if its singleton currently exists.
		if (HandSlotSet.instance != null)
		{
			HandSlotSet.instance.notifyBtlDbgCmd();
		}

		if (EnemySet.instance != null)
		{
			EnemySet.instance.notifyBtlDbgCmd();
		}

		if (ArthurPanelSet.instance != null)
		{
			ArthurPanelSet.instance.notifyBtlDbgCmd();
		}
	}

	/// <summary>
	/// SignalFunc: バディUIクローズ時にボタンの表示切替を行う
	/// </summary>
	public void notifySignalBuddyUIClose(ScriptorBase cbase)
	{
		BuddyBtn.instance.notifyChangeDisplay();
	}

	//-----------
	// virtual
	/// <summary>
	/// バトル開始
	/// </summary>
	virtual protected void battleStart()
	{
		// turnphase later checks for BATTLESTART_END, so the step value must be kept accurate
		// here.
		m_step = STEP.BATTLESTART;

		// スキップ処理
		m_is_directskip = false;

		if (m_battle_ui == null)
		{
			// The BattleUI object is looked up by name only once and then reused from the field.
			m_battle_ui = GameObject.Find("BattleUI");
		}
		m_battle_ui.SetActive(true);
		if (RetireBtn.instance != null)
		{
			RetireBtn.instance.setLock(false);
		}
		CostSet.instance.initialize();

		// BGM変更
		var next_enemy_party = TSingleton<EnemyPartyDataContainer>.instance.getEnemyPartyCsvData(BattleMgr.instance.battleFunction.getEnemyPartyID());

		// Modes not listed here leave m_bgm_id at whatever value it already held.
		switch (BattleMgr.instance.battleMode)
		{
			case BATTLE5_MODE.EXPLORE:
				m_bgm_id = 10200;
				break;
			case BATTLE5_MODE.STORY:
				m_bgm_id = 10250;
				break;
			case BATTLE5_MODE.TEAMBATTLE:
			case BATTLE5_MODE.TEAMRACE:
				m_bgm_id = 10200;
				break;

			case BATTLE5_MODE.PVP:
				PvPFieldCsvData pvp_offline_setting = TSingleton<PvPFieldContainer>.instance.getData(TSingleton<PvPMgr>.instance.pvpStartData.fieldid);
				// PvP modes take the field's BGM and fall back to 10200 when no field data exists
				// for the field id.
				m_bgm_id = pvp_offline_setting != null ? pvp_offline_setting.bgm_id : 10200;
				break;

			case BATTLE5_MODE.PVP_ONLINE:
				PvPFieldCsvData pvp_online_setting = TSingleton<PvPFieldContainer>.instance.getData(TSingleton<PvPMgr>.instance.pvpOnlineEntryData.fieldid);
				m_bgm_id = pvp_online_setting != null ? pvp_online_setting.bgm_id : 10200;
				break;
		}

		if (next_enemy_party != null && next_enemy_party.bgm_id != -1)
		{
			m_bgm_id = next_enemy_party.bgm_id;
		}

		Sound.changeBGM(m_bgm_id, 2.0f);

		// battle_init stays true until turnphase clears it, and turnphase skips clearing it when
		// the step is BATTLESTART_END at that point.
		BattleParamMgr.instance.battle_init = true;

		// 拡張番組がある場合は尚もnotifyBattleStart相当処理を実行
		if (m_extend_direction != null)
		{
			m_extend_direction.battleStart();
		}
	}

	/// <summary>
	/// バトルスタート番組が終わった時
	/// </summary>
	virtual protected void battleStartEnd()
	{
		m_step = STEP.BATTLESTART_END;

		// 拡張番組がある場合は尚もnotifyBattleStartEnd相当処理を実行
		if (m_extend_direction != null)
		{
			m_extend_direction.battleStartEnd();
		}
	}

	/// <summary>
	/// バトル終了
	/// </summary>
	virtual protected void battleEnd()
	{
		// The step is set and any continue screen closed before the windows and rewards are
		// handled.
		m_step = STEP.BATTLEEND;

		// スキップ処理
		m_is_directskip = false;
		closeContinue();

		// リタイア画面、ポーズボタンを非表示にする
		if (CmnWindowRetire.instance != null && CmnWindowRetire.instance.IsOpened)
		{
			CmnWindowRetire.instance.Close();
		}
		if (CmnWindowPause.instance != null && CmnWindowPause.instance.IsOpened)
		{
			CmnWindowPause.instance.Close();
		}
		//ポーズ画面からリタイアの場合はアイコン透過（ポーズ画面を閉じてから)
		if (SphrSelectWindow.instance != null)
		{
			SphrSelectWindow.instance.CloseReservedIcon();
			SphrSelectWindow.instance.Close();
		}

		if (RetireBtn.instance != null)
		{
			RetireBtn.instance.setLock(true);
		}
		// ゲットされるアイテムリストの取得
		switch (BattleParamMgr.instance.battle_end_type)
		{
			case BATTLE_END_TYPE.USER_WIN:
			case BATTLE_END_TYPE.AWAKE:
				// バトル終了時にゲットする
				{
					List<proto.RewardInfo> res = new List<proto.RewardInfo>(BattleParamMgr.instance.getDropRewardInfos(false));
					foreach (var temp in res)
					{
						proto.RewardInfo info = new proto.RewardInfo();
						info.type = temp.type;
						info.reward_typeid = temp.reward_typeid;
						info.num = temp.num;
						TSingleton<RewardMgr>.instance.addRewardInfo(info);
					}
				}
				break;
		}

		// The next battle index is calculated before any end direction starts.
		BattleMgr.instance.battleFunction.calcNextBattleIndex();
		// 戦闘終了時のディレクションが無い場合はそのまま終わる
		// 拡張ディレクションがあったらそっち優先
		if (m_extend_direction != null)
		{
			m_extend_direction.battleEnd();

			// If the extended direction provides an NPC script, _battleEnd runs only from that
			// script's finish callback. The early return stops it from also running immediately.
			Scriptor script = m_extend_direction.loadNPCEventScriptor();
			if (script != null)
			{
				script.start(false, (cbase) =>
				{
					// NPCのシナリオ終了後にバトル終了演出を起動する
					_battleEnd();
				});
				return;
			}
		}
		// デフォルトの終了演出を起動
		_battleEnd();
	}

	/// <summary>
	/// 戦闘終了演出の実際を発火
	/// </summary>
	virtual protected void _battleEnd()
	{
		// バトル終了演出スクリプト読み込み
		string file_name = string.Empty;
		Scriptor directScript = null;

		// End types not listed leave file_name empty. If loading fails for any reason,
		// cbBattleEndDirectEnd is called with null, so the battle end still completes without a
		// direction.
		switch (BattleParamMgr.instance.battle_end_type)
		{
			case BATTLE_END_TYPE.USER_WIN:
				// In raid battles, a win, a loss and a draw all play the finish direction.
				file_name = BattleDefs.isRaidBattle() ? DIRECT_FINISH_FILE_PATH : DIRECT_WIN_FILE_PATH;
				break;
			case BATTLE_END_TYPE.ENEMY_WIN:
				file_name = BattleDefs.isRaidBattle() ? DIRECT_FINISH_FILE_PATH : DIRECT_LOSE_FILE_PATH;
				break;
			case BATTLE_END_TYPE.EVENT_END:
				file_name = DIRECT_EVENT_END_FILE_PATH;
				break;
			case BATTLE_END_TYPE.DRAW:
				file_name = BattleDefs.isRaidBattle() ? DIRECT_FINISH_FILE_PATH : DIRECT_LOSE_FILE_PATH;
				break;
			case BATTLE_END_TYPE.AWAKE:
				file_name = DIRECT_AWAKE_FILE_PATH;
				break;
			case BATTLE_END_TYPE.ESCAPE:
				file_name = DIRECT_ESCAPE_FILE_PATH;
				break;
		}
		if (loadScriptor(out directScript, file_name))
		{
			var player_data = BattleParamMgr.instance.getMemberData(BattleDefs.getPlayerMemberType());

			// ステータスUI終了時の処理
			directScript.AddSignalFunc("OutUI", notifySignalOutUI);

			directScript.setValue(DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject(m_battle_ui, false));

			// アーサー種別
			directScript.setValue(DIRECT_PLAYER_ARTHUR_TYPE_NAME, new ScriptorVariableInt(player_data != null ? (int)player_data.arthur.user_data.arthur_type : (int)ARTHUR_TYPE.NULL));

			// 衣装ID
			int costume_id = 0;
			if (player_data != null)
			{
				// While bursting the buddy model id is used; otherwise the user's costume id is
				// used. Without player data the value stays 0.
				costume_id = (player_data.arthur.isBurst()) ? player_data.arthur.buddymodel_csvdata.id : player_data.arthur.user_data.costume_id;
			}

			directScript.setValue(DIRECT_COSTUME_ID_NAME, new ScriptorVariableInt(costume_id));

			// バトル終了時のメッセージセットをオーバーライドを使用して行う
			setBattleEndMsg(directScript);

			// The script is added to m_direct_list before it starts, so it is tracked while it
			// runs.
			m_direct_list.Add(directScript);
			directScript.start(true, cbBattleEndDirectEnd);
		}
		else
		{
			cbBattleEndDirectEnd(null);
		}
	}
	/// <summary>
	/// Empty hook that subclasses override to set end messages on the end scriptor before it
	/// starts.
	/// </summary>
	virtual protected void setBattleEndMsg(ScriptorBase battle_end_scriptor) { }

	/// <summary>
	/// ターン開始
	/// </summary>
	virtual protected void turnphase()
	{
		// battle_init is cleared on every turn except one that directly follows battleStartEnd, so
		// it stays true through the first turn.
		if (m_step != STEP.BATTLESTART_END)
		{
			BattleParamMgr.instance.battle_init = false;
		}
		m_step = STEP.TURN_PHASE_START;

		// 開始フェードが続く場合は、閉じる
		closeContinue();

		HandSlotSet.instance.notifyTurnPhase();
		ArthurPanelSet.instance.notifyTurnPhase();
		BattleMgr.instance.setupPlayer = false;
	}

	/// <summary>
	/// 入力フェーズ開始
	/// </summary>
	virtual protected void inputStart()
	{
		m_step = STEP.USER_PHASE_INPUTSTART;

		HandSlotSet.instance.notifyInputStart();
		ArthurPanelSet.instance.notifyInputStart();
		EnemySet.instance.notifyInputStart();

		// 拡張用ディレクションがあったら呼び出し
		if (m_extend_direction != null)
		{
			m_extend_direction.inputStart();
		}
	}

	/// <summary>
	/// 入力待ち
	/// </summary>
	virtual protected void input()
	{
		// Repeated calls while already in input return early, so the input notifications fire once
		// each time this step is entered.
		if (m_step == STEP.USER_PHASE_INPUT)
		{
			return;
		}
		m_step = STEP.USER_PHASE_INPUT;

		HandSlotSet.instance.notifyInput();
		ArthurPanelSet.instance.notifyInput();
	}

	/// <summary>
	/// 入力フェーズ終了
	/// </summary>
	virtual protected void inputEnd()
	{
		m_step = STEP.USER_PHASE_INPUTEND;

		HandSlotSet.instance.notifyInputEnd();
		ArthurPanelSet.instance.notifyInputEnd();
		EnemySet.instance.notifyInputEnd();
		// 拡張用ディレクションがあったら呼び出し
		if (m_extend_direction != null)
		{
			m_extend_direction.inputEnd();
		}
	}

	/// <summary>
	/// ターン終了
	/// </summary>
	virtual protected void turnEnd()
	{
		// The parameter manager is notified before the panels, enemies and sphere window.
		BattleParamMgr.instance.notifyTurnEnd();

		ArthurPanelSet.instance.notifyTurnEnd();
		EnemySet.instance.notifyTurnEnd();

		SphrSelectWindow.instance.notifyTurnEnd();
	}

	//---------------------------------------------
	protected void createDummyScriptor(out Scriptor result_scriptor, string name)
	{
		// シナリオを取得
		ScriptorMgr scriptor_mgr = TSingleton<ScriptorMgr>.instance;
		// Creates a scriptor with a fixed one-character script and loads no file.
		result_scriptor = scriptor_mgr.createScriptor<BattleScriptor>(name);

		result_scriptor.setScript("#");
	}

	protected bool loadScriptor(out Scriptor result_scriptor, string scriptName, ScriptorBase.LoadEndFunc cb_function = null)
	{
		result_scriptor = null;

		// シナリオを取得
		ScriptorMgr scriptor_mgr = TSingleton<ScriptorMgr>.instance;

		List<string> headpath_list = new List<string>();

		// The scriptor is created even when the name is empty; in that case the head path list
		// stays empty.
		result_scriptor = scriptor_mgr.createScriptor<BattleScriptor>(scriptName);
		if (!string.IsNullOrEmpty(scriptName))
		{
			// 戦闘演出ファイルの場合は読み込みパスがファイル名で決まっているため、先頭パスとくっつけてヘッダーパスに登録
			for (int i = 0; i < m_head_path_list.Count; ++i)
			{
				// Each head path prefix is joined with the file name. For example, prefixes "a/"
				// and "b/" with "x" give the paths "a/x" and "b/x".
				headpath_list.Add(m_head_path_list[i] + scriptName);
			}
		}
		// The load counts as a success while an async load is pending or once the scriptor is
		// valid. Otherwise the scriptor is removed from the manager, the out value is set to null,
		// the error is logged, and false is returned.
		if (result_scriptor.loadCSV(headpath_list.ToArray(), cb_function))
		{
			// 読込中
			if (result_scriptor.isWaitAsyncLoad()) { return true; }
			// 読込成功
			if (result_scriptor.isValid()) { return true; }
		}
		scriptor_mgr.removeScriptor(result_scriptor);
		result_scriptor = null;
		Dbg.LogBattle("■loadScriptor: load err! file_name=" + scriptName, true);
		return false;
	}

	protected bool loadSkillScriptor(out Scriptor result_scriptor, string skill_file_name, ResultCmdGroup res_cmd_grp)
	{
		// A named skill file goes through loadScriptor with a callback. When is_error is false,
		// that callback executes the group's child commands and hands the scriptor to
		// cbActionDirectEnd if m_direct_list holds it.
		if (!string.IsNullOrEmpty(skill_file_name))
		{
			// スキルスプライトを読込む
			if (!loadScriptor(out result_scriptor, skill_file_name, (scriptor_base, is_error) =>
			{
				// スキル系のdirect読込エラー時は即座にresCmdを全実行する
				if (!is_error)
				{
					execResultCmdChild(null, res_cmd_grp);
					if (m_direct_list.Contains(scriptor_base))
					{
						cbActionDirectEnd(scriptor_base);         // もしm_direct_listの中に突っ込まれていたら回収
					}
				}
			}))
			{
				return false;
			}
		}
		else
		{
			// ファイル指定が無いものはずっと終わらないのでエラー終了する
			execResultCmdChild(null, res_cmd_grp);
			result_scriptor = null;
			Dbg.LogBattle("■loadSkillScriptor: load err! file_name Empty!", true);
			return false;
		}
		return true;
	}

	/// <summary>
	/// ResultCmdGroupのバフ系値をディレクション内解釈で合成する
	/// （カードスキルのBUFF_RELEASEの対象が異なっている2個以上あるケースではこの処理)
	/// </summary>
	/// <param name="res_cmd_grp"></param>
	protected void procActionDirectValue(ResultCmdGroup res_cmd_grp)
	{
		// Returns without changes unless the group and its command exist and the command is a
		// group command.
		if (res_cmd_grp == null) { return; }
		if (res_cmd_grp.cmd == null) { return; }
		if (!BattleDefs.isResultCmdGroup(res_cmd_grp.cmd.cmd)) { return; }

		// Each BUFF_RELEASE entry takes buff kinds from arguments 2 to 4, and debuff kinds from
		// arguments 5 to 7, of every other BUFF_RELEASE entry with the same argument 1. A kind is
		// added only if it is missing, and it goes into the first slot that holds 0. Later entries
		// also gather from earlier merged ones. Kinds that find no free slot are dropped.
		for (int i = 0; i < res_cmd_grp.res_cmd_list.Count; ++i)
		{
			var dest_res_cmd = res_cmd_grp.res_cmd_list[i];
			if (dest_res_cmd == null) { continue; }

			// コマンド毎に合成処理
			switch (dest_res_cmd.cmd)
			{
				case BATTLE5_RESULT_CMD.BUFF_RELEASE:
					{
						// 同じコマンドのres_cmdの引数情報を移す
						List<ResultCmd> srcResCmds = new List<ResultCmd>();
						for (int j = 0; j < res_cmd_grp.res_cmd_list.Count; ++j)
						{
							if (i == j) { continue; }
							var res_cmd = res_cmd_grp.res_cmd_list[j];
							if (res_cmd != null && res_cmd.cmd == dest_res_cmd.cmd && res_cmd[1] == dest_res_cmd[1])
							{
								srcResCmds.Add(res_cmd);
							}
						}

						for (int j = 0; j < srcResCmds.Count; ++j)
						{
							var srcResCmd = srcResCmds[j];

							// Example: destination buff slots [A, 0, 0] and a source with [B, A,
							// NONE]. B is missing, so it fills slot 3 to give [A, B, 0]; A is
							// already present and NONE is skipped.
							for (int k = 2; k < 5; ++k)
							{
								var buff = (SKILL_ROLE_KIND_BUFF)srcResCmd[k];
								if (buff == SKILL_ROLE_KIND_BUFF.NONE) { continue; }  // 無い場合はスルー

								// 含まれていたらスルー
								bool is_contain = false;
								for (int m = 2; m < 5; ++m)
								{
									if (dest_res_cmd[m] == (int)buff)
									{
										is_contain = true;
										break;
									}
								}
								if (is_contain) { continue; }

								for (int m = 2; m < 5; ++m)
								{
									if (dest_res_cmd[m] == 0)
									{
										dest_res_cmd.args[m] = (int)buff;

										break;  // 先に入れた方を選択
									}
								}
							}

							for (int k = 5; k < 8; ++k)
							{
								var buff = (SKILL_ROLE_KIND_DEBUFF)srcResCmd[k];
								// The debuff slots follow the same rule but use NULL as the skip
								// marker.
								if (buff == SKILL_ROLE_KIND_DEBUFF.NULL) { continue; }  // 無い場合はスルー

								// 含まれていたらスルー
								bool is_contain = false;
								for (int m = 5; m < 8; ++m)
								{
									if (dest_res_cmd[m] == (int)buff)
									{
										is_contain = true;
										break;
									}
								}
								if (is_contain) { continue; }

								for (int m = 5; m < 8; m++)
								{
									if (dest_res_cmd[m] == 0)
									{
										dest_res_cmd.args[m] = (int)buff;
										break;
									}
								}
							}
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// ResultCmdVal設定
	/// notifySignal(DIRECT_RESULTCMD_VALUE_NAME_FMT)
	/// </summary>
	protected void setResultCmdValue(ref Scriptor cur_scriptor, ResultCmdGroup res_cmd_grp)
	{
		// Each part from split(1) is stored under the format name with its index. Slot 0 is what
		// the grandson and apply-buff signals read.
		var res_cmd_grps = res_cmd_grp.split(1);
		for (int i = 0; i < res_cmd_grps.Count; ++i)
		{
			cur_scriptor.setValue(string.Format(DIRECT_RESULTCMD_VALUE_NAME_FMT, i), new ScriptorVariableResultCmd(res_cmd_grps[i]));
		}
	}

	/// <summary>
	/// バフ時のメッセージ値をスクリプター用にセットする
	/// </summary>
	protected void setBuffMsgValue(ref Scriptor cur_scriptor, BATTLE_BUFF buff_type, BATTLE_BUFF_KIND buff_kind, int status_flags, int attr_flags, params int[] args)
	{
		// Buff types not handled in the switch leave the message index at 0.
		int disp_msg_idx = 0;

		// 統合表記用
		// 状態
		cur_scriptor.setValue(DIRECT_BUFF_STATUS_FLAGS_VALUE_NAME, new ScriptorVariableInt(status_flags));
		cur_scriptor.setValue(DIRECT_BUFF_STATUS_MSG_VALUE_NAME, new ScriptorVariableString(getParamMsg(status_flags)));
		// 属性
		cur_scriptor.setValue(DIRECT_BUFF_ATTR_FLAGS_VALUE_NAME, new ScriptorVariableInt(attr_flags));
		cur_scriptor.setValue(DIRECT_BUFF_ATTR_MSG_VALUE_NAME, new ScriptorVariableString(getAttrMsg(attr_flags)));

		// 個別表記用
		switch (buff_type)
		{
			case BATTLE_BUFF.CARD_SEAL:
				// 一つのバフで複数種類の封印が行われているか判定
				int card_seal_type_cnt = 0;
				// For CARD_SEAL, args 0 to 2 each hold a seal value or -1, and only non -1 entries
				// are counted. With exactly one, the message index comes from args[3] and three
				// parameter messages are set; otherwise the index is 2. Example: args [-1, 5, -1,
				// 1] count as one, giving index 1.
				for (int i = 0; i < 3; ++i)
				{
					if (args[i] != -1)
					{
						++card_seal_type_cnt;
					}
				}
				if (card_seal_type_cnt == 1)
				{
					disp_msg_idx = args[3];

					cur_scriptor.setValue(string.Format(DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0), new ScriptorVariableString(getSkillKindMsg(args[0])));
					cur_scriptor.setValue(string.Format(DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 1), new ScriptorVariableString(getAttrMsg(args[1])));
					cur_scriptor.setValue(string.Format(DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 2), new ScriptorVariableString(getCostMsg(args[2])));
				}
				else
				{
					disp_msg_idx = 2;
				}
				break;
			case BATTLE_BUFF.ATTACK_BARRIER:
			case BATTLE_BUFF.REFLECTION:
			case BATTLE_BUFF.ATTR_CUT_ATTACK:
			case BATTLE_BUFF.ATTR_DRAIN_ATTACK:
				cur_scriptor.setValue(string.Format(DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0), new ScriptorVariableString(StrTable.getString(StrTable.MAIN_ID.COMMON, 1005, args[0])));

				// An attribute flag value of 0 or 1 selects message index 0; anything larger
				// selects 1.
				if (attr_flags <= 1)
				{
					disp_msg_idx = 0;
				}
				else
				{
					disp_msg_idx = 1;
				}
				break;
			case BATTLE_BUFF.ATTR_CUT_DOT:
			case BATTLE_BUFF.ATTR_DRAIN_DOT:
				// The DOT variants use args[1] rather than args[0] for their message and keep the
				// index at 0.
				cur_scriptor.setValue(string.Format(DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT, 0), new ScriptorVariableString(StrTable.getString(StrTable.MAIN_ID.COMMON, 1007, args[1])));
				break;
		}
		cur_scriptor.setValue(DIRECT_BUFF_MSG_IDX_VALUE_NAME, new ScriptorVariableInt(disp_msg_idx));

		// 元々の引数値も渡しておく
		for (int i = 0; i < args.Length; ++i)
		{
			cur_scriptor.setValue(string.Format(DIRECT_BUFF_PARAM_VALUE_NAME_FMT, i), new ScriptorVariableInt(args[i]));
		}
	}
}

/*
 * Adds battle-specific commands to the script interpreter. execFunctionCommand runs named commands
 * that pop their arguments from the script. Some start asynchronous work (object or player loads,
 * comeback) whose callbacks reset a shared busy flag. The Wait* commands set a wait flag and
 * return BRANCH_EVENT_WAIT, and isWait is then polled to clear each flag once its condition holds.
 * A Load or Comeback command must therefore run before its matching Wait command, and results
 * reach the script through the is_gameend and battle_end_type variables.
 */
using UnityEngine;

using battle;

public class BattleScriptor : Scriptor
{
	/// <summary>
	/// Wait flags set by the Wait* commands. isWait clears each one once the battle direction
	/// manager or battle state reports the matching event.
	/// </summary>
	protected bool		m_wait_entrysetup = false;
	protected bool		m_wait_entryend = false;
	protected bool		m_wait_chargesetup = false;
	protected bool		m_wait_chargeend = false;
	protected bool		m_wait_btlend = false;

	/// <summary>
	/// True while a load started by LoadBtlObj, LoadBtlPlayer or LoadBtlPvPEnemy is pending; the
	/// load callbacks reset it, which is what releases WaitLoadBtlObj.
	/// </summary>
	protected bool		m_loadbtlobj = false;
	protected bool		m_wait_loadbtlobj = false;

	/// <summary>
	/// Number of trance animations that have started but not ended: cbStartAnimation adds one only
	/// when is_exec is true, and cbEndAnimation subtracts one.
	/// </summary>
	protected int		m_play_buddy_num = 0;
	protected bool		m_wait_play_buddy = false;


	/// <summary>
	/// True from the Comeback command until its callback runs; WaitComeback waits for it to drop.
	/// </summary>
	protected bool		m_comeback = false;
	protected bool		m_wait_comeback = false;


	/// <summary>
	/// Script variable names: is_gameend is written when WaitBtlEnd is released in a battle,
	/// battle_end_type by the Comeback callback.
	/// </summary>
	protected static readonly string DIRECT_IS_GAMEEND_VALUE_NAME = "is_gameend";
	protected static readonly string DIRECT_BATTLE_END_TYPE_VALUE_NAME = "battle_end_type";

	/// <summary>
	/// A base-class wait takes precedence. Otherwise each call rechecks every flag, clears those
	/// whose condition now holds, and reports waiting while any flag is still set.
	/// </summary>
	public override bool isWait()
	{
		if (base.isWait()) return true;

		// These four waits clear only while a battle is running and the direction manager's
		// matching event flag is set.
		if (m_wait_entrysetup && isBattleStart() && TSingleton<BattleDirectionMgr>.instance.battle_direction_event_name_flag.entry_setup) m_wait_entrysetup = false;
		if (m_wait_entryend && isBattleStart() && TSingleton<BattleDirectionMgr>.instance.battle_direction_event_name_flag.entry_end) m_wait_entryend = false;

		if (m_wait_chargesetup && isBattleStart() && TSingleton<BattleDirectionMgr>.instance.battle_direction_event_name_flag.charge_setup) m_wait_chargesetup = false;
		if (m_wait_chargeend && isBattleStart() && TSingleton<BattleDirectionMgr>.instance.battle_direction_event_name_flag.charge_end) m_wait_chargeend = false;

		// Outside a battle the end wait is dropped at once without writing is_gameend; inside one,
		// the release condition depends on the battle mode.
		if (m_wait_btlend)
		{
			if (isBattleStart())
			{
				switch (TSingleton<BattleMgr>.instance.battleMode)
				{
				// Team battle also releases on a lost battle-server connection or an active
				// comeback. A missing BattlesvMgr counts as disconnected, and is_gameend comes
				// from BattleMgr.isGameEnd.
				case BATTLE5_MODE.TEAMBATTLE:
				{
						bool is_connect = TSingleton<BattlesvMgr>.instance != null && TSingleton<BattlesvMgr>.instance.IsConnected();
						bool is_comback = TSingleton<BattlesvMgr>.instance != null && TSingleton<BattlesvMgr>.instance.IsComeback();
						if (isGameEnd() || isGameNextStart() || !is_connect || is_comback)
						{
							m_wait_btlend = false;
							setValue(DIRECT_IS_GAMEEND_VALUE_NAME, new ScriptorVariableInt(TSingleton< BattleMgr>.instance.isGameEnd() ? 1 : 0));
						}
					}
					break;
				// Team race uses the same checks plus the battle server's timer-end flag.
				case BATTLE5_MODE.TEAMRACE:
					{
						bool is_connect = TSingleton<BattlesvMgr>.instance != null && TSingleton<BattlesvMgr>.instance.IsConnected();
						bool is_comback = TSingleton<BattlesvMgr>.instance != null && TSingleton<BattlesvMgr>.instance.IsComeback();
						bool is_timer_end = TSingleton<BattlesvMgr>.instance != null && TSingleton<BattlesvMgr>.instance.is_timer_end;
						if (isGameEnd() || isGameNextStart() || !is_connect || is_comback || is_timer_end)
						{
							m_wait_btlend = false;
							setValue(DIRECT_IS_GAMEEND_VALUE_NAME, new ScriptorVariableInt(TSingleton<BattleMgr>.instance.isGameEnd() ? 1 : 0));
						}
					}
					break;
				// Online PvP checks PvPsvMgr instead, and is_gameend is derived from win counts:
				// now 2 of max 2 gives 1, now 1 of max 2 gives 0.
				case BATTLE5_MODE.PVP_ONLINE:
					{
						bool is_connect = TSingleton<PvPsvMgr>.instance != null && TSingleton<PvPsvMgr>.instance.IsConnected();
						bool is_comback = TSingleton<PvPsvMgr>.instance != null && TSingleton<PvPsvMgr>.instance.IsComeback();
						if (isGameEnd() || isGameNextStart() || !is_connect || is_comback)
						{
							m_wait_btlend = false;
							setValue(DIRECT_IS_GAMEEND_VALUE_NAME, new ScriptorVariableInt(TSingleton<BattleMgr>.instance.now_member_win_num >= TSingleton<BattleMgr>.instance.max_member_win_num ? 1 : 0));
						}
					}
					break;
				// Other modes release only on game end or next-game start, with no connection
				// checks.
				default:
					if(isGameEnd()|| isGameNextStart())
					{
						m_wait_btlend = false;
						setValue(DIRECT_IS_GAMEEND_VALUE_NAME, new ScriptorVariableInt(TSingleton<BattleMgr>.instance.now_member_win_num >= TSingleton<BattleMgr>.instance.max_member_win_num ? 1 : 0));
					}
					break;
				}
			}
			else
			{
				m_wait_btlend = false;
			}
		}


		// Clears as soon as no load is pending, so a WaitLoadBtlObj with no load in flight does
		// not block.
		if (m_wait_loadbtlobj && !m_loadbtlobj)			m_wait_loadbtlobj = false;


		// Uses <= 0, so if no animation reported is_exec true, the wait releases on the first
		// check.
		if (m_wait_play_buddy && m_play_buddy_num <= 0) m_wait_play_buddy = false;

		if (m_wait_comeback && !m_comeback) m_wait_comeback = false;

		return m_wait_entrysetup || m_wait_entryend || m_wait_chargesetup || m_wait_chargeend || m_wait_btlend || m_wait_loadbtlobj || m_wait_play_buddy || m_wait_comeback;
	}
	
	/// <summary>
	/// Returns false when no parameter is left, the type is unknown, or a step fails. Base types
	/// are tried first. A battle type pops a variable name and then, if another parameter follows,
	/// a command string that runs on the new variable.
	/// </summary>
	protected override bool createScriptValue(System.Type t)
	{
		if(m_script.isParamEnd()) {
			return false;
		}

		if(base.createScriptValue(t)) {
			return true;
		}

		ScriptorVariableBase variable = null;
		if(t == typeof(ScriptorVariableSkillInfo)) {
			variable = new ScriptorVariableSkillInfo(null);
		}
		if(t == typeof(ScriptorVariableBurstCutin)) {
			variable = new ScriptorVariableBurstCutin(null);
		}

		if(variable == null) {
			return false;
		}

		if(!setValue(m_script.popString(""), variable)) {
			return false;
		}

		if(!m_script.isParamEnd()) {
			if(!variable.execCommand(this, m_script.popString(""))) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// "BattleMode" yields the battle mode enum name as a string, or null when there is no
	/// BattleMgr; other names go to the base class.
	/// </summary>
	protected override ScriptorVariableBase getProgramValue(string str)
	{
		if(str.CompareTo("BattleMode") == 0)
		{
			if( TSingleton<BattleMgr>.instance == null )
			{
				return null;
			}
			return new ScriptorVariableString(TSingleton<BattleMgr>.instance.battleMode.ToString());
		}
		return base.getProgramValue(str);
	}


	/// <summary>
	/// Return codes: CONTINUE_EXEC_NEXT moves on, BRANCH_EVENT_WAIT pauses the script until isWait
	/// returns false, and BRANCH_ERROR reports missing arguments or managers. Unmatched names fall
	/// through to the base class.
	/// </summary>
	protected override int execFunctionCommand(string str)
	{
		// Pops drop type, member type, count and level in that order, and casts the first two to
		// their enums before applying the drop to the member's enemy.
		if(str.CompareTo("EndDropDirect") == 0)
		{
			var drop_type = this.popScriptValue<ScriptorVariableNumber>();
			var member_type = this.popScriptValue<ScriptorVariableNumber>();
			var count = this.popScriptValue<ScriptorVariableNumber>();
			var level = this.popScriptValue<ScriptorVariableNumber>();
			if (drop_type == null || member_type == null || count == null || level == null) return Scriptor.BRANCH_ERROR;

			var md = TSingleton<BattleParamMgr>.instance.getMemberData((BATTLE5_MEMBER_TYPE)member_type.getInt());
			if (md == null || md.enemy == null) return Scriptor.BRANCH_ERROR;

			md.enemy.endDropDataDirect((REWARD_TYPE)drop_type.getInt(), count.getInt(), level.getInt());


			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// Every Wait* battle command refuses to run outside a battle, so a wait flag is never set
		// while no battle exists.
		if(str.CompareTo("WaitEntrySetup") == 0)
		{
			if(!isBattleStart()) return Scriptor.BRANCH_ERROR;
			m_wait_entrysetup = true;

			return Scriptor.BRANCH_EVENT_WAIT;
		}
		if(str.CompareTo("WaitEntryEnd") == 0)
		{
			if(!isBattleStart()) return Scriptor.BRANCH_ERROR;
			m_wait_entryend = true;

			return Scriptor.BRANCH_EVENT_WAIT;
		}


		if(str.CompareTo("WaitChargeSetup") == 0)
		{
			if(!isBattleStart()) return Scriptor.BRANCH_ERROR;
			m_wait_chargesetup = true;

			return Scriptor.BRANCH_EVENT_WAIT;
		}
		if(str.CompareTo("WaitChargeEnd") == 0)
		{
			if(!isBattleStart()) return Scriptor.BRANCH_ERROR;
			m_wait_chargeend = true;

			return Scriptor.BRANCH_EVENT_WAIT;
		}


		if(str.CompareTo("WaitBtlEnd") == 0)
		{
			if(!isBattleStart()) return Scriptor.BRANCH_ERROR;
			m_wait_btlend = true;

			return Scriptor.BRANCH_EVENT_WAIT;
		}

		// Synchro-wait and comeback open/close commands take no arguments and only notify the
		// direction manager.
		if(str.CompareTo("OpenSynchroWait") == 0)
		{
			TSingleton<BattleDirectionMgr>.instance.notifyOpenSynchroWait();

			return Scriptor.CONTINUE_EXEC_NEXT;
		}
		if(str.CompareTo("CloseSynchroWait") == 0)
		{
			TSingleton<BattleDirectionMgr>.instance.notifyCloseSynchroWait();

			return Scriptor.CONTINUE_EXEC_NEXT;
		}
		if(str.CompareTo("ClearMemory") == 0)
		{
			TSingleton<BattleMgr>.instance.clearMemory();
			
			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// The command name is matched exactly as spelled here. It pops a member type index and
		// deletes that model.
		if(str.CompareTo("DeletBtlObj") == 0)
		{
			var idx = this.popScriptValue<ScriptorVariableNumber>();
			if (idx == null || BattleModelManage.instance == null) return Scriptor.BRANCH_ERROR;

			var mtype = (BATTLE5_MEMBER_TYPE)idx.getInt();
			BattleModelManage.instance.DeleteModel(mtype);
			
			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// Does not wait by itself; follow it with WaitLoadBtlObj. A call made while a load is
		// still pending is ignored rather than starting a second load.
		if(str.CompareTo("LoadBtlObj") == 0)
		{
			if(TSingleton<BattleMgr>.instance == null) {
				return Scriptor.BRANCH_ERROR;
			}
			if (TSingleton<BattleMgr>.instance.battleFunction == null)
			{
				return Scriptor.BRANCH_ERROR;
			}

			if(!m_loadbtlobj) {
				m_loadbtlobj = true;

				TSingleton<BattleMgr>.instance.battleFunction.createBattleObject(delegate() {
					m_loadbtlobj = false;
				});
			}

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// Pops position, then costume id. It fills a part-id array indexed by ArthurParts from the
		// member's avatar_parts0 to avatar_parts6 ids and loads the player into slot 0. The
		// callback applies the costume to the member's panel, logs a warning if loading failed,
		// and clears the busy flag.
		if(str.CompareTo("LoadBtlPlayer") == 0)
		{
			var pos = this.popScriptValue<ScriptorVariableNumber>();
			var costume_id = this.popScriptValue<ScriptorVariableNumber>();
			if (pos == null || costume_id == null || BattleFieldSetter.instance == null || TSingleton<BattleParamMgr>.instance == null) return Scriptor.BRANCH_ERROR;

			var member_type = (BATTLE5_MEMBER_TYPE)pos.getInt();
			var member_data = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
			int[] parts_id = new int[(int)BattleDefine.ArthurParts.NUM];
			int costumeID = costume_id.getInt();
			parts_id[(int)BattleDefine.ArthurParts.BODY] = member_data.arthur.user_data.avatar_parts0_id;
			parts_id[(int)BattleDefine.ArthurParts.FACE] = member_data.arthur.user_data.avatar_parts1_id;
			parts_id[(int)BattleDefine.ArthurParts.HAIR] = member_data.arthur.user_data.avatar_parts2_id;
			parts_id[(int)BattleDefine.ArthurParts.ARM_R] = member_data.arthur.user_data.avatar_parts3_id;
			parts_id[(int)BattleDefine.ArthurParts.ARM_L] = member_data.arthur.user_data.avatar_parts4_id;
			parts_id[(int)BattleDefine.ArthurParts.LEG_R] = member_data.arthur.user_data.avatar_parts5_id;
			parts_id[(int)BattleDefine.ArthurParts.LEG_L] = member_data.arthur.user_data.avatar_parts6_id;
			m_loadbtlobj = true;
			BattleFieldSetter.instance.SettingPlayer(0, member_type, member_data.arthur.user_data.arthur_type, costumeID, parts_id, false, delegate(bool is_loaded)
			{
				ui.battle.ArthurPanelBase arthur_panel = ui.battle.ArthurPanelSet.instance.getArthurPanel(member_type);
				if (arthur_panel != null)
				{
					arthur_panel.setCostume(costumeID);
				}
				if(!is_loaded) {
					int cost_id = member_data.arthur.user_data.costume_id;
					Dbg.LogWarning(string.Format("error!!! SettingPlayer CostumeID[{0:D}]", cost_id));
				}
				m_loadbtlobj = false;
			});

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// Only sets the panel costume; no model loads and the busy flag is untouched, so
		// WaitLoadBtlObj is not needed.
		if(str.CompareTo("LoadBtlPlayer2D") == 0)
		{
			var pos = this.popScriptValue<ScriptorVariableNumber>();
			var costume_id = this.popScriptValue<ScriptorVariableNumber>();
			if (pos == null || costume_id == null) return Scriptor.BRANCH_ERROR;

			var member_type = (BATTLE5_MEMBER_TYPE)pos.getInt();
			int cos_id = costume_id.getInt();

			ui.battle.ArthurPanelBase arthur_panel = ui.battle.ArthurPanelSet.instance.getArthurPanel(member_type);
			if (arthur_panel != null)
			{
				arthur_panel.setCostume(cos_id);
			}


			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// Builds the PvP enemy model through PvPModelMgr. The callback clears the busy flag and
		// points the enemy panel at the member's target transform, or at null when it has none.
		if(str.CompareTo("LoadBtlPvPEnemy") == 0)
		{
			var pos = this.popScriptValue<ScriptorVariableNumber>();
			var costume_id = this.popScriptValue<ScriptorVariableNumber>();
			if (pos == null || costume_id == null) return Scriptor.BRANCH_ERROR;

			// The flag is set only when a load starts, so a position above 8 leaves no
			// WaitLoadBtlObj waiting for a callback that never comes.
			if(pos.getInt() <= 8) 
			{
				m_loadbtlobj = true;
				var member_type = (BATTLE5_MEMBER_TYPE)pos.getInt();
				var member_data = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
				ARTHUR_TYPE arthur_type = member_data.arthur.user_data.arthur_type;
				int cos_id = costume_id.getInt();
				int[] parts_id = new int[(int)BattleDefine.ArthurParts.NUM];
				parts_id[(int)BattleDefine.ArthurParts.BODY] = member_data.arthur.user_data.avatar_parts0_id;
				parts_id[(int)BattleDefine.ArthurParts.FACE] = member_data.arthur.user_data.avatar_parts1_id;
				parts_id[(int)BattleDefine.ArthurParts.HAIR] = member_data.arthur.user_data.avatar_parts2_id;
				parts_id[(int)BattleDefine.ArthurParts.ARM_R] = member_data.arthur.user_data.avatar_parts3_id;
				parts_id[(int)BattleDefine.ArthurParts.ARM_L] = member_data.arthur.user_data.avatar_parts4_id;
				parts_id[(int)BattleDefine.ArthurParts.LEG_R] = member_data.arthur.user_data.avatar_parts5_id;
				parts_id[(int)BattleDefine.ArthurParts.LEG_L] = member_data.arthur.user_data.avatar_parts6_id;
				TSingleton<PvPModelMgr>.instance.createPlayer(member_type, member_type, arthur_type, cos_id, parts_id, delegate(bool is_onstom)
				{
					m_loadbtlobj = false;

					ui.battle.EnemyArthur enemy_panel = (ui.battle.EnemyArthur)ui.battle.EnemySet.instance.getEnemyForMemberType(member_type);
					if (enemy_panel != null)
					{
						enemy_panel.setTargetGameObject((member_data.target_transform != null) ? member_data.target_transform.gameObject : null);
					}
				});
			}
			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		if(str.CompareTo("WaitLoadBtlObj") == 0)
		{
			m_wait_loadbtlobj = true;
			return Scriptor.BRANCH_EVENT_WAIT;
		}

		// Pops two numbers in order and passes them to comeback. A call while one is already
		// pending is ignored. Pair it with WaitComeback so battle_end_type is set before the
		// script reads it.
		if(str.CompareTo("Comeback") == 0) 
		{
			if(TSingleton<BattleMgr>.instance         == null) return Scriptor.BRANCH_ERROR;
			if(TSingleton<BattleMgr>.instance.battleFunction == null) return Scriptor.BRANCH_ERROR;

			var is_next_wait_comeback = this.popScriptValue<ScriptorVariableNumber>();
			var is_enable_comeback_point = this.popScriptValue<ScriptorVariableNumber>();
			if (is_next_wait_comeback == null || is_enable_comeback_point == null) return Scriptor.BRANCH_ERROR;

			if(!m_comeback) {
				m_comeback = true;
				TSingleton<BattleMgr>.instance.battleFunction.comeback(is_next_wait_comeback.getInt(), is_enable_comeback_point.getInt(), delegate() {
					m_comeback = false;
					setValue(DIRECT_BATTLE_END_TYPE_VALUE_NAME, new ScriptorVariableInt((int)TSingleton<BattleParamMgr>.instance.battle_end_type));
				});
			}

			return Scriptor.CONTINUE_EXEC_NEXT;
		}
		if(str.CompareTo("WaitComeback") == 0) 
		{
			m_wait_comeback = true;
			return Scriptor.BRANCH_EVENT_WAIT;
		}
		if(str.CompareTo("OpenComeback") == 0)
		{
			TSingleton<BattleDirectionMgr>.instance.notifyOpenComeback();

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		if(str.CompareTo("CloseComeback") == 0)
		{
			TSingleton<BattleDirectionMgr>.instance.notifyCloseComeback();

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// Pops the camera type as a number and the blend time as a float.
		if(str.CompareTo("BtlCamera") == 0)
		{
			var type = this.popScriptValue<ScriptorVariableNumber>();
			var blend_time = this.popScriptValue<ScriptorVariableFloat>();
			if (type == null || blend_time == null) return Scriptor.BRANCH_ERROR;

			BattleFieldSetter.instance.SettingCamera((BattleCameraManage.CAMERA_TYPE)type.getInt(), blend_time.getFloat());

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		// The start and end callbacks adjust the animation counter, so a following
		// WaitPlayTranceAnim blocks until every started animation has ended.
		if(str.CompareTo("PlayPvPEnemyTranceEntry") == 0) 
		{
			var pos = this.popScriptValue<ScriptorVariableNumber>();
			if (pos == null) return Scriptor.BRANCH_ERROR;

			var member_type = (BATTLE5_MEMBER_TYPE)pos.getInt();
			var model = TSingleton<PvPModelMgr>.instance.getPlayerModel(member_type);
			if (model == null || model.Control == null) return Scriptor.BRANCH_ERROR;

			model.Control.playTranceEntryAnimation(cbStartAnimation, cbEndAnimation);

			return Scriptor.CONTINUE_EXEC_NEXT;
		}
		if(str.CompareTo("PlayPvPEnemyTranceBreak") == 0) 
		{
			var pos = this.popScriptValue<ScriptorVariableNumber>();
			if (pos == null) return Scriptor.BRANCH_ERROR;

			var member_type = (BATTLE5_MEMBER_TYPE)pos.getInt();
			var model = TSingleton<PvPModelMgr>.instance.getPlayerModel(member_type);
			if (model == null || model.Control == null) return Scriptor.BRANCH_ERROR;

			model.Control.playTranceBreakAnimation(cbStartAnimation, cbEndAnimation);

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		if(str.CompareTo("WaitPlayTranceAnim") == 0) 
		{
			m_wait_play_buddy = true;
			return Scriptor.BRANCH_EVENT_WAIT;
		}

		return base.execFunctionCommand(str);
	}
	
	/// <summary>
	/// Base value commands run first; only a NO_CREATE_INSTANCE result lets SkillInfo or BurstCutin
	/// be tried here.
	/// </summary>
	protected override int execValueCommand(string str)
	{
		int ret = base.execValueCommand(str);
		if(ret != Scriptor.NO_CREATE_INSTANCE) {
			return ret;
		}

		if(str.CompareTo("SkillInfo") == 0)
		{
			if(!createScriptValue(typeof(ScriptorVariableSkillInfo))) {
				return Scriptor.BRANCH_ERROR;
			}

			return Scriptor.CONTINUE_EXEC_NEXT;
		}
		
		if(str.CompareTo("BurstCutin") == 0)
		{
			if(!createScriptValue(typeof(ScriptorVariableBurstCutin))) {
				return Scriptor.BRANCH_ERROR;
			}

			return Scriptor.CONTINUE_EXEC_NEXT;
		}

		return Scriptor.NO_CREATE_INSTANCE;
	}
	
	/// <summary>
	/// False when no BattleMgr exists, which also makes isGameEnd and isGameNextStart false outside
	/// a battle.
	/// </summary>
	protected bool isBattleStart()
	{
		if(TSingleton<BattleMgr>.instance != null) {
			return TSingleton<BattleMgr>.instance.isBattle;
		}
		return false;
	}
	protected bool isGameEnd()
	{
		if(isBattleStart()) {
			return TSingleton<BattleMgr>.instance.isGameEnd();
		}
		return false;
	}
	protected bool isGameNextStart()
	{
		if(isBattleStart()) {
			return TSingleton<BattleMgr>.instance.isGameNextStart();
		}
		return false;
	}

	private void cbStartAnimation(bool is_exec)
	{
		m_play_buddy_num += is_exec ? 1 : 0;
	}

	/// <summary>
	/// Decrements without a check, so an end without a counted start drives the count below zero;
	/// isWait still treats that as finished.
	/// </summary>
	private void cbEndAnimation()
	{
		m_play_buddy_num--;
	}

}

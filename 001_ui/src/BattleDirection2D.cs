/*
 * Drives the 2D battle presentation by turning queued battle result command groups into scripted
 * directions (Scriptor instances). It tracks the running ones in m_direct_list and advances the
 * battle step when they finish. execActionDirect takes groups from the front of a list one at a
 * time. Groups that only change data are applied at once, while a group that starts a script which
 * must finish stops the loop and leaves the rest of the list in place. Each started script reports
 * back through cbActionDirectEnd, which waits until isDirect() is clear, then tries queued and
 * postponed directions and an optional NPC event before _cbActionDirectEnd moves m_step on.
 * battleStart clears the shared lists and skill direction state, and notifyBattleStartEnd launches
 * the opening script after the base start handling.
 */
using System.Collections.Generic;
using UnityEngine;
using battle;
using ui.battle;

/// <summary>
/// Scripted 2D battle presentation built on BattleDirectionBase; the inherited lists, m_step,
/// m_skilldirection, loadScriptor and callback helpers are used throughout, and this class picks
/// the 2D scripts and the variables each one receives.
/// </summary>
public class BattleDirection2D : BattleDirectionBase {
	// The start sequence has been started (set in notifyBattleStartEnd).
	private bool m_is_started;
	/// <summary>
	/// Raised together with m_is_started when notifyBattleStartEnd launches the opening script.
	/// </summary>
	private bool m_is_start_direct;

	/// <summary>
	/// Resets the 2D presentation for a new battle after the base reset: hand slots and enemies are
	/// reinitialized, and every pending direction list plus the shared skill direction are emptied
	/// so nothing left from an earlier battle is replayed.
	/// </summary>
	protected override void battleStart() {
		base.battleStart();
		TMonoBehaviourSingleton<HandSlotSet>.Instance.initialize();
		TMonoBehaviourSingleton<EnemySet>.Instance.initialize(true);

		m_direct_list.Clear();
		m_rescmdgrp_list.Clear();
		m_postpone_rescmdgrp_list.Clear();
		m_skilldirection.clear();
		// instanceNoCreate is checked first, so the skill info panel manager is created and
		// initialized only when no instance exists; an existing one is kept without being
		// initialized again.
		if (TSingleton<SkillInfoPanelMgr>.instanceNoCreate == null) {
			TSingleton<SkillInfoPanelMgr>.instance.initialize();
		}
		// The battle UI stays hidden here; notifyBattleStartEnd later passes this same object to
		// the opening script as a variable.
		m_battle_ui.SetActive(false);
	}

	/// <summary>
	/// Returns false if the base setup fails; otherwise registers the 2D script folder and, when an
	/// extended direction exists, lets its own initialize decide the result.
	/// </summary>
	public override bool initialize(BATTLE5_MODE battle_mode) {
		if (!base.initialize(battle_mode)) {
			return false;
		}
		// Inserted at index 0 so the 2D folder comes before any head paths the base added.
		m_head_path_list.Insert(0, DIRECT_2D_HEAD_PATH);

		if (m_extend_direction != null) {
			return m_extend_direction.initialize();
		}
		return true;
	}
    /// <summary>
    /// Hands out the explore camera's GameObject, or null when no explore camera instance exists;
    /// the skill cases in execActionDirect pass this result to their scripts as the camera
    /// variable, so those scripts can receive null.
    /// </summary>
    public override GameObject getCameraObj() {
        GameObject ret_value;
        if (Explore.Explore_Camera.Instance != null) {
            ret_value = Explore.Explore_Camera.Instance.gameObject;
        } else {
            ret_value = null;
        }
        return ret_value;
    }
#region cbActionDirectEnd
	/// <summary>
	/// End handler shared by action directions. Once isDirect() is clear it tries, in order, the
	/// next queued action direction, then the enemy skill-end notice and the next postponed
	/// direction, then an NPC event from the extended direction. Only when none of these starts
	/// something is the step advanced, either later through AddCallbackIfWait or at once through
	/// _cbActionDirectEnd.
	/// </summary>
	public override void cbActionDirectEnd(ScriptorBase scriptor) {
		// Removed first so isDirect() below no longer counts the script that just ended.
		m_direct_list.Remove(scriptor);

		// Other directions, such as hold-store animations started side by side, are still running;
		// the last of them to end continues the chain.
		if (isDirect()) {
			return;
		}
		// A further queued direction was started; its own end comes back here.
		if (popActionDirect()) {
			return;
		}
		// Pairs with onExecSkillBegin in the SKILL case and runs once popActionDirect starts
		// nothing, before any postponed direction begins.
		if (TMonoBehaviourSingleton<EnemySet>.Instance != null) {
			TMonoBehaviourSingleton<EnemySet>.Instance.onExecSkillEnd();
		}
		if (popPostponeActionDirect()) {
			return;
		}
		if (m_extend_direction != null) {
			// When the extended direction supplies no NPC event (null), the chain falls through to
			// the step advance below.
			Scriptor npc_scriptor = m_extend_direction.loadNPCEventScriptor();
			if (npc_scriptor != null) {
				// The Input signal handler is attached only when the NPC event plays during
				// USER_PHASE_INPUTSTART.
				switch (m_step) {
				case STEP.USER_PHASE_INPUTSTART:
					npc_scriptor.AddSignalFunc("Input", new ScriptorBase.SignalFunc(notifySignalInput));
					break;
				}

				npc_scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
				// Writes one target position variable per enemy with the index appended (…0, …1,
				// …), stopping at whichever is smaller, ENEMY_BATTLE_MAX or the live enemy count.
				for (int index = 0; index < Const.ENEMY_BATTLE_MAX; index++) {
					if (index >= TMonoBehaviourSingleton<EnemySet>.Instance.enemyList.Count) {
						break;
					}
					var enemy = TMonoBehaviourSingleton<EnemySet>.Instance.enemyList[ index ];
					npc_scriptor.setValue(DIRECT_ENEMY_TARGET_POS_VALUE_NAME + index.ToString("d"), new ScriptorVariableVector3(enemy.getTargetPos()));
				}

				m_direct_list.Add(npc_scriptor);
				// The NPC event ends straight into _cbActionDirectEnd, so its end advances the
				// step without rerunning the queue checks above.
				npc_scriptor.start(false, _cbActionDirectEnd);
				return;
			}
		}
		// This method is handed over as a callback with the scriptor; when that returns true,
		// returning here leaves the step change to the later call.
		if (AddCallbackIfWait(scriptor, cbActionDirectEnd)) {
			return;
		}

		_cbActionDirectEnd(scriptor);
	}

	/// <summary>
	/// Advances m_step once the direction chain for a step has ended. The first switch moves each
	/// start step into its running phase or starts what follows it. The extended direction is told
	/// next, and the second switch reads the possibly updated step and handles the ending steps
	/// before the base class finishes.
	/// </summary>
	public override void _cbActionDirectEnd(ScriptorBase scriptor) {
		// Needed because the NPC event path reaches here without going through the removal in
		// cbActionDirectEnd.
		m_direct_list.Remove(scriptor);
		switch (m_step) {
		case STEP.TURN_PHASE_START:
			m_step = STEP.TURN_PHASE;
			break;
		case STEP.USER_PHASE_INPUTSTART:
			// At the start of the user phase, the end of the opening directions hands control to
			// player input.
			input();
			break;
		case STEP.ENEMY_PHASE_START:
			// The enemy phase start leaves m_step unchanged here and notifies BattleDirectionMgr
			// that the enemy attack can begin.
			TSingleton<BattleDirectionMgr>.Instance.notifyEnemyAttack();
			break;
			case STEP.CHALICE_SPHR_EXEC_USER_PHASE_START:
				m_step = STEP.CHALICE_SPHR_EXEC_USER_PHASE;
				break;
			case STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_START:
				m_step = STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE;
				break;
		}

		if (m_extend_direction != null) {
			m_extend_direction.cbActionDirectEnd();
		}

		// Evaluated after the first switch and the extension callback, so a step changed above is
		// seen here.
		switch (m_step) {
		case STEP.TURN_PHASE_END:
			// While the battle sequence has not ended, the turn end leads into the charge
			// direction and this method returns without calling the base class.
			if (!TSingleton<BattleParamMgr>.Instance.is_sequence_end) {
				notifyChargeDirection();
				return;
			}
			break;
			// The chalice sphere enemy phase ends the turn and then still reaches the base call
			// below.
			case STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_END:
				turnEnd();
				break;
		}

		base._cbActionDirectEnd(scriptor);
	}
#endregion cbActionDirectEnd
#region notifyiSignal
	/// <summary>
	/// Runs after the base start handling: hides the UI, marks the battle as started and launches
	/// the opening script with the EnemyEntry signal handler and the battle UI object attached.
	/// </summary>
	public override void notifyBattleStartEnd() {
		base.notifyBattleStartEnd();
		showUI(false);

		m_is_started = true;
		m_is_start_direct = true;
		Scriptor scriptor = null;
		loadScriptor(out scriptor, DIRECT_START_FILE_PATH, null);
		scriptor.AddSignalFunc("EnemyEntry", new ScriptorBase.SignalFunc(notifySignalEnemyEntry));
		scriptor.setValue(DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject(m_battle_ui, false));

		m_direct_list.Add(scriptor);
		scriptor.start(false, new ScriptorBase.EndFunc(cbBattleStartDirectEnd));
	}
#endregion notifyiSignal
	/// <summary>
	/// Prepended to m_head_path_list in initialize.
	/// </summary>
	protected static readonly string DIRECT_2D_HEAD_PATH = "script/battle/2d/";
	/// <summary>
	/// Variable names given to enemy skill scripts; the SKILL case appends the index "0" to each,
	/// giving for example "enemy0".
	/// </summary>
	protected static readonly string DIRECT_ENEMY_VALUE_NAME		= "enemy";
	protected static readonly string DIRECT_ENEMY_ICON_VALUE_NAME	= "enemy_icon";
	protected static readonly string DIRECT_ENEMY_ANIMICON_VALUE_NAME = "enemy_animicon";
	/// <summary>
	/// Consumes result command groups from the front of rescmdgrp_list. Groups that only change
	/// data are applied and the loop moves on; a group whose script must finish sets is_wait, which
	/// ends the loop and leaves the remaining groups in the list. Some cases start a script without
	/// waiting, so several can play side by side. result_cmd[0] holds the acting member in most
	/// commands and is converted with cnvMemberType.
	/// </summary>
	protected override void execActionDirect(List<ResultCmdGroup> rescmdgrp_list) {
		while (rescmdgrp_list.Count > 0) {
			ResultCmdGroup rescmdgrp = rescmdgrp_list[0];
			Scriptor scriptor = null;
			bool	is_wait = false;

			// Removed before dispatch, so a group that starts a waiting script is not handled
			// again when processing resumes.
			rescmdgrp_list.RemoveAt(0);

			switch (rescmdgrp.result_cmd.cmd) {
				// The turn counter script plays only in NORMAL mode; if it fails to load, nothing
				// waits and the next group follows at once.
				case BATTLE5_RESULT_CMD.TURN:
					if (TSingleton<BattleParamMgr>.Instance.battle_mode == BATTLE5_MODE.NORMAL) {
						if (loadScriptor(out scriptor, DIRECT_TURNCOUNT_FILE_PATH)) {
							scriptor.setValue(DIRECT_TURN_NUM_VALUE_NAME, new ScriptorVariableInt(TSingleton<BattleParamMgr>.Instance.turn));
							scriptor.setValue(DIRECT_TURN_LIMIT_NUM_VALUE_NAME, new ScriptorVariableInt(TSingleton<BattleParamMgr>.Instance.limit_turn));

							m_direct_list.Add(scriptor);
							scriptor.start(false, cbActionDirectEnd);
							is_wait = true;
						}
					}
					break;
				// Parameter changes are applied straight away with no script and no wait.
				case BATTLE5_RESULT_CMD.HP:
				case BATTLE5_RESULT_CMD.BASE_PARAM:
				case BATTLE5_RESULT_CMD.BATTLE_PARAM:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
				// The message-wait script receives the command name as text; CHARM and STAN below
				// use the same script with a target name added.
				case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
					if (loadScriptor(out scriptor, DIRECT_MSG_WAIT_FILE_PATH)) {
						scriptor.setValue(BattleDirectionBase.DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.result_cmd.cmd.ToString()));

						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				case BATTLE5_RESULT_CMD.CONTINUE:
					{
						// popActionDirectContinue decides through its ref arguments whether a
						// script runs and whether the loop waits.
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						popActionDirectContinue(member_type, ref scriptor, ref is_wait);
						break;
					}
				// Only the player's own cost change gets a script. Without a cost script,
				// updateCost refreshes the cost display directly, so the value still changes
				// without a scripted direction.
				case BATTLE5_RESULT_CMD.COST:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						if (BattleDefs.isPlayerMemberType(member_type)) {
							if (loadScriptor(out scriptor, DIRECT_COST_FILE_PATH)) {
								scriptor.AddSignalFunc("CostHeal", new ScriptorBase.SignalFunc(notifySignalCostHeal));
								scriptor.AddSignalFunc("CostAdd", new ScriptorBase.SignalFunc(notifySignalCostAdd));

								m_direct_list.Add(scriptor);
								scriptor.start(false, cbActionDirectEnd);
								is_wait = true;
							} else {
								TMonoBehaviourSingleton<CostSet>.Instance.updateCost();
							}
						}
						break;
					}
				case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
			#region CARD
				case BATTLE5_RESULT_CMD.CARD_DECK:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						// result_cmd[2] carries the number of cards drawn.
						var draw_num = rescmdgrp.result_cmd[ 2 ];
						popActionDirectCardDeck(member_type, draw_num, ref scriptor, ref is_wait);
						break;
					}
				// No is_wait is passed, so the loop goes straight on to the next group whatever
				// the card play helper starts.
				case BATTLE5_RESULT_CMD.CARD_PLAY:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var card_type	= (BATTLE5_CARD_TYPE)rescmdgrp.result_cmd[ 1 ];
						var skill_id	= rescmdgrp.result_cmd[ 3 ];
						var dependency_thear = rescmdgrp.result_cmd[ 4 ];
						popActionDirectCardPlay(member_type, card_type, BATTLE5_SPHR_SLOT.NONE, skill_id, dependency_thear, ref scriptor);
						break;
					}
				case BATTLE5_RESULT_CMD.CARD_UPDATE2:
				case BATTLE5_RESULT_CMD.CARD_UPDATE:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
				case BATTLE5_RESULT_CMD.CARD_PASS:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						popActionDirectCardPass(member_type, ref scriptor);
						break;
					}
				// The plan variant reads skill id and dependency from indices 5 and 6 instead of 3
				// and 4, and takes no scriptor.
				case BATTLE5_RESULT_CMD.CARD_PLAY_PLAN:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var card_type	= (BATTLE5_CARD_TYPE)rescmdgrp.result_cmd[ 1 ];
						var skill_id = rescmdgrp.result_cmd[ 5 ];
						var dependency_thear = rescmdgrp.result_cmd[ 6 ];
						popActionDirectCardPlayPlan(member_type, card_type, BATTLE5_SPHR_SLOT.NONE, skill_id, dependency_thear);
						break;
					}
			#endregion CARD
			#region SPHR
				// A sphere play reuses the card play path with card type NONE, the sphere slot,
				// and zero for skill id and dependency.
				case BATTLE5_RESULT_CMD.SPHR_PLAY:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var slot		= (BATTLE5_SPHR_SLOT)rescmdgrp.result_cmd[ 1 ];
						popActionDirectCardPlay(member_type, BATTLE5_CARD_TYPE.NONE, slot, 0, 0, ref scriptor);
						break;
					}
				case BATTLE5_RESULT_CMD.SPHR_PLAY_PLAN:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var slot		= (BATTLE5_SPHR_SLOT)rescmdgrp.result_cmd[ 1 ];
						popActionDirectCardPlayPlan(member_type, BATTLE5_CARD_TYPE.NONE, slot, 0, 0);
						break;
					}
				case BATTLE5_RESULT_CMD.SPHR_UPDATE:
				case BATTLE5_RESULT_CMD.SPHR_UPDATE2:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
				// The sphere button and sphere hand slot refresh is skipped while the list is
				// non-empty and isExistResCmd still reports another SPHR_PLAY_CONDITION, so a run
				// of these commands ends in a single refresh.
				case BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION:
					if (rescmdgrp_list.Count == 0 || !isExistResCmd(BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION)) {
						TMonoBehaviourSingleton<SphereBtn>.Instance.update();
						TMonoBehaviourSingleton<HandSlotSet>.Instance.updateHandSlots(HandSlotSet.TARGET.SPHERE);
					}
					break;
			#endregion SPHR
			#region HOLD
				// Applied through execResultCmdChild with the whole group, so its child commands
				// are handled as well.
				case BATTLE5_RESULT_CMD.HOLD_SET:
					execResultCmdChild(null, rescmdgrp);
					break;
				// The hold-store animation comes from the acting member's own panel or enemy
				// object. All hold-store scripts in a run start together, and the loop waits only
				// when no further HOLD_STORE remains in the list. With [HOLD_STORE A, HOLD_STORE
				// B, HP], A starts without waiting, B starts and waits, and HP is handled after
				// they end.
				case BATTLE5_RESULT_CMD.HOLD_STORE:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						if (BattleDefs.isUserMember(member_type)) {
							var arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel(member_type);
							scriptor = arthur_panel.directHoldStore();
						}else if (BattleDefs.isEnemyMember(member_type)) {
							var enemy = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType(member_type);
							scriptor = enemy.directHoldStore();
						}

						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						bool is_cacelate = false;
						// Searches the whole remaining list, not just the next group.
						for (int index = 0; index < rescmdgrp_list.Count; index++) {
							if (rescmdgrp_list[ index ].result_cmd.cmd == BATTLE5_RESULT_CMD.HOLD_STORE) {
								is_cacelate = true;
								break;
							}
						}
						if (!is_cacelate) {
							is_wait = true;
						}
					}
					break;
				case BATTLE5_RESULT_CMD.HOLD_LOST:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
			#endregion HOLD
				case BATTLE5_RESULT_CMD.CHALICE_SPHR_RESERVE:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						// result_cmd[1] is the sphere slot being reserved.
						var stock_slot = (BATTLE5_SPHR_SLOT)rescmdgrp.result_cmd[ 1 ];
						popActionChaliceSphrReserve(member_type, stock_slot);
					}
					break;
				// Same single-refresh rule as SPHR_PLAY_CONDITION, refreshing the buddy slots
				// instead.
				case BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION:
					if (rescmdgrp_list.Count == 0 || !isExistResCmd(BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION)) {
						TMonoBehaviourSingleton<BuddySlotSet>.Instance.update();
					}
					break;
				// Child commands are applied first for any member. The discard-and-draw script
				// then plays only when the discarding member is the player's own member, and is
				// skipped when either member data is missing.
				case BATTLE5_RESULT_CMD.HAND_DISCARD:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var md = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
						var self_md = TSingleton<BattleParamMgr>.Instance.getSelfMemberData();
						execResultCmdChild(null, rescmdgrp);

						if (md != null && self_md != null) {
							if (md.member_type != self_md.member_type) {
								// Another member's discard leaves the switch with no script and no
								// wait.
								break;
							}
							if (loadScriptor(out scriptor, DIRECT_PLAYER_DISCARD_DRAW)) {
								scriptor.AddSignalFunc("BuddyUIClose", new ScriptorBase.SignalFunc(notifySignalBuddyUIClose));

								m_direct_list.Add(scriptor);
								scriptor.start(false, cbActionDirectEnd);
								is_wait = true;
							}
						}
					}
					break;
				case BATTLE5_RESULT_CMD.CHARM:
				// Both status commands use the message-wait script with the affected member's name
				// added.
				case BATTLE5_RESULT_CMD.STAN:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						if (loadScriptor(out scriptor, DIRECT_MSG_WAIT_FILE_PATH)) {
							scriptor.setValue(BattleDirectionBase.DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.result_cmd.cmd.ToString()));
							scriptor.setValue(BattleDirectionBase.DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getTargetName(member_type)));

							m_direct_list.Add(scriptor);
							scriptor.start(false, cbActionDirectEnd);
							is_wait = true;
						}
					}
					break;
				case BATTLE5_RESULT_CMD.REWRITE:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
			#region Skill
				// Enemy skill direction. Fields: 0 acting member, 1 deck index, 2 target member, 3
				// skill level, 4 target kind, 5 skill index, 6 ignore-cost flag. If
				// m_skilldirection is not valid or the 2D skill script cannot be loaded, the group
				// plays nothing and the loop continues.
				case BATTLE5_RESULT_CMD.SKILL:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var deck_idx	= rescmdgrp.result_cmd[ 1 ];
						var tgt_member	= BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 2 ]);
						var skill_lv	= rescmdgrp.result_cmd[ 3 ];
						var skill_tgt	= (SKILL_TARGET)rescmdgrp.result_cmd[ 4 ];
						var idx			= rescmdgrp.result_cmd[ 5 ];
						var ignore_cost	= (rescmdgrp.result_cmd[ 6 ] != 0) ? true : false;
						m_skilldirection.initialize(member_type, tgt_member, deck_idx, idx, skill_tgt, ignore_cost, false, false);
						if (!m_skilldirection.isValid()) {
							break;
						}
						if (!loadSkillScriptor(out scriptor, m_skilldirection.role_csvdata.direct.script2d_name, rescmdgrp)) {
							break;
						}
						// Matched by onExecSkillEnd in cbActionDirectEnd once popActionDirect has
						// nothing more to start.
						if (TMonoBehaviourSingleton<EnemySet>.Instance != null) {
							TMonoBehaviourSingleton<EnemySet>.Instance.onExecSkillBegin(member_type);
						}

						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
						scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
						{
							var enemy = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType(member_type);
							var main_enemy = enemy;
							// A sub-entry enemy borrows the animated icon of the enemy that last
							// roused it. A main entry, or a sub-entry whose parent is not found, uses its own.
							if (!enemy.is_main_body) {
								main_enemy = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType(enemy.parent_member_type);
								if (main_enemy == null) {
									main_enemy = enemy;
								}
							}
							scriptor.setValue(DIRECT_ENEMY_VALUE_NAME + "0",			new ScriptorVariableGameObject(enemy.gameObject, false));
							// The icon uses the enemy's root object when it has one, otherwise its
							// obj.
							scriptor.setValue(DIRECT_ENEMY_ICON_VALUE_NAME + "0",		new ScriptorVariableGameObject(enemy.getRootObj() == null ? enemy.obj : enemy.getRootObj(), false));
							scriptor.setValue(DIRECT_ENEMY_ANIMICON_VALUE_NAME + "0",	new ScriptorVariableGameObject(main_enemy.obj, false));
							scriptor.setValue(DIRECT_ENEMY_TARGET_POS_VALUE_NAME + "0", new ScriptorVariableVector3(enemy.getTargetPos()));
						}

						// Material kind 0 is used for enemy and gimmick skills; card and sphere
						// skills set 1 to 4 and hold skills 5.
						scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(0));
						scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
						scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
						scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
						scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_tgt));
						scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
						scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
						scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));

						// Skill voice numbers 1 to 10 select enemy voice ids from index 8 onward:
						// voice_no 1 reads ids[8], voice_no 3 reads ids[10], voice_no 10 reads
						// ids[17]. Outside that range, or without voice data, no voice id variable
						// is set.
						if (1 <= m_skilldirection.skill_csvdata.voice_no && m_skilldirection.skill_csvdata.voice_no <= 10) {
							var enemy = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType(member_type);
							var enemy_voice_csvdata = enemy.voice_csv_data;
							if (enemy_voice_csvdata != null) {
								int voice_no = 8 + (m_skilldirection.skill_csvdata.voice_no - 1);
								scriptor.setValue(DIRECT_SKILL_INVOKEVOICE_ID_VALUE_NAME, new ScriptorVariableInt(enemy_voice_csvdata.ids[ voice_no ]));
							}
						}

						scriptor.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));

						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				// Card skill direction. Fields: 0 member, 1 card type, 2 deck index, 3 target
				// member, 4 level, 5 target kind, 6 cutin kind, 7 chain count, 8 skill index, 9
				// boost flag, 10 ignore-cost flag, 11 jumping-able flag. The card id comes from
				// the user's deck or the help card, and its csv data supplies name, cutin kind,
				// invoke word and voice.
				case BATTLE5_RESULT_CMD.CARD_SKILL:
					{
						var member_type		= BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var card_type		= (BATTLE5_CARD_TYPE)rescmdgrp.result_cmd[ 1 ];
						var deck_idx		= rescmdgrp.result_cmd[ 2 ];
						var tgt_member_type	= BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 3 ]);
						var skill_lv		= rescmdgrp.result_cmd[ 4 ];
						var skill_tgt		= (SKILL_TARGET)rescmdgrp.result_cmd[ 5 ];
						var cutin_kind		= (BATTLE_CUTIN)rescmdgrp.result_cmd[ 6 ];
						var chain_num		= rescmdgrp.result_cmd[ 7 ];
						var idx				= rescmdgrp.result_cmd[ 8 ];
						var boost_flag		= rescmdgrp.result_cmd[ 9 ];
						var ignore_cost		= (rescmdgrp.result_cmd[ 10 ] != 0) ? true : false;
						var md				= TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
						var is_jumping_able	= rescmdgrp.result_cmd[ 11 ] != 0 ? true : false;

						// The skill cost is charged through execSkill before the validity check,
						// so it is applied even when no script then plays; ignore_cost skips the
						// charge.
						if (md != null && md.arthur != null && !ignore_cost) {
							md.arthur.execSkill(card_type, BATTLE5_SPHR_SLOT.NONE, 0);
						}

						m_skilldirection.initialize(member_type, tgt_member_type, deck_idx, idx, skill_tgt, ignore_cost, false, is_jumping_able);
						if (!m_skilldirection.isValid()) {
							break;
						}
						if (!loadSkillScriptor(out scriptor, m_skilldirection.role_csvdata.direct.script2d_name, rescmdgrp)) {
							break;
						}

						var arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel(member_type);
						int data_id = -1;
						CardCsvData csv_data = null;
						var is_self = BattleDefs.isPlayerMemberType(member_type);
						var is_help = false;
						string voice_comment = string.Empty;
						int voice_id = 0;
						int skill_invoke_type = 0;
						int buddy_id = 0;

						// User members take the card id from their deck, help card members from
						// the help card data (or -1 when absent); any other member keeps -1.
						if (BattleDefs.isUserMember(member_type)) {
							data_id = md.arthur.deck_data.getCardBattleData(card_type).data.cardid;
						}else if (BattleDefs.isHelpCardMember(member_type)) {
							battle.HelpCardBattleData hcmd_data = TSingleton<BattleParamMgr>.Instance.getHelpCardBattleData(member_type);
							data_id = (hcmd_data != null) ? hcmd_data.data.card.cardid : -1;
							is_help = true;
						}
						csv_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(data_id);
						voice_comment = csv_data.GetSkillInvokeComment(m_skilldirection.skill_csvdata.kind);
						voice_id = csv_data.GetSkillInvokeVoiceID(m_skilldirection.skill_csvdata.kind);
						// The agree invoke type is used when either the cutin kind or the card's
						// arthur type is SINGER.
						if (cutin_kind == BATTLE_CUTIN.AGREE_SKILL || CardUtility.GetArthurType(csv_data) == global::ARTHUR_TYPE.SINGER) {
							skill_invoke_type = 1;
						}
						// The first buddy's id is passed on only when the member has a buddy set;
						// otherwise it stays 0.
						if (md != null && md.arthur != null && md.arthur.deck_data.isSetBuddy()) {
							buddy_id = md.arthur.deck_data.buddybattle_datas[ 0 ].data.buddyid;
						}

						scriptor.AddSignalFunc("UpdateHoldUI", new ScriptorBase.SignalFunc(notifySignalUpdateHoldUI));
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
						scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt((m_is_solo) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((is_self) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt((is_help) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(skill_invoke_type)));
						scriptor.setValue(DIRECT_CUTIN_KIND_VALUE_NAME, new ScriptorVariableInt(csv_data.skill_id.cutin_kind));
						scriptor.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(chain_num));
						scriptor.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((boost_flag != 0) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt((m_skilldirection.skill_csvdata.isDelay()) ? 1 : 0));
						// Material kind for hand cards: 1 when the selected card's icon is found
						// and handed over, 3 when it is not and the hold switch button is given
						// instead. Non-hand cards or a missing panel leave both variables unset.
						if (arthur_panel != null && BattleDefs.isHandCard(card_type)) {
							var select_card = arthur_panel.getSelectCard(card_type, BATTLE5_SPHR_SLOT.NONE);
							if (select_card != null) {
								scriptor.setValue(DIRECT_CARD_ICON_VALUE_NAME + "0", new ScriptorVariableGameObject(select_card.icon.gameObject, false));
								scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(1));
							}else {
								scriptor.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(arthur_panel.SwitchHoldBtn, false));
								scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(3));
							}
						}

						scriptor.setValue(DIRECT_CARD_ID_VALUE_NAME, new ScriptorVariableInt(data_id));
						scriptor.setValue(DIRECT_CARD_NAME_VALUE_NAME, new ScriptorVariableString(csv_data.name));
						scriptor.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)card_type));
						scriptor.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt((int)(BATTLE5_SPHR_SLOT.NONE)));
						scriptor.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
						scriptor.setValue(DIRECT_SKILL_INVOKEWORD_VALUE_NAME, new ScriptorVariableString(voice_comment));
						scriptor.setValue(DIRECT_SKILL_INVOKEVOICE_ID_VALUE_NAME, new ScriptorVariableInt(voice_id));
						scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
						scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
						scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
						scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_tgt));
						scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
						scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
						scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
						scriptor.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));
						// is_jumping_able also went into m_skilldirection.initialize above and is
						// passed here as the burst skill effect flag.
						scriptor.setValue(DIRECT_IS_BURST_SKILL_EFFECT_VALUE_NAME, new ScriptorVariableInt((is_jumping_able) ? 1 : 0));
						scriptor.setValue(DIRECT_BURST_DECK_LEADER_ID_VALUE_NAME, new ScriptorVariableInt(buddy_id));
						setResultCmdValue(ref scriptor, rescmdgrp);

						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				// Buff effect direction. result_cmd[2] is the effect number, which picks the
				// script file through the player or enemy format string depending on whether the
				// owner is a user member. Postponed buff groups with the same number are merged in
				// first, so one script plays all of their result commands.
				case BATTLE5_RESULT_CMD.BUFF_EFFECT:
					{
						bool is_self = BattleDefs.isUserMember(BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]));
						int no = rescmdgrp.result_cmd[ 2 ];
						// No skill is involved, so any skill data left from an earlier group is
						// cleared.
						m_skilldirection.clear();
						// Walks the postponed list from the front: other command kinds are stepped
						// over, a BUFF_EFFECT with the same number gives up its result commands
						// and is removed (idx stays put), and one with a different number stops
						// the merge. With number 5 and postponed [BUFF 5, HP, BUFF 5, BUFF 7, BUFF
						// 5], the first and third are merged and the last BUFF 5 stays.
						for(int idx = 0; idx < m_postpone_rescmdgrp_list.Count;) {
							var grp = m_postpone_rescmdgrp_list[ idx ];
							if(grp.result_cmd.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT) {
								var check_no = grp.result_cmd[ 2 ];
								if(check_no == no) {
									while(grp.res_cmd_list.Count > 0) {
										rescmdgrp.res_cmd_list.Add(grp.res_cmd_list[ 0 ]);
										grp.res_cmd_list.RemoveAt(0);
									}
									m_postpone_rescmdgrp_list.RemoveAt(idx);
									continue;
								}else {
									break;
								}
							}
							++idx;
						}
						string file_path;
						if(is_self) {
							file_path = string.Format(DIRECT_PLAYER_BUFFEFFECT_FILE_PATH_FMT, no);
						}else {
							file_path = string.Format(DIRECT_ENEMY_BUFFEFFECT_FILE_PATH_FMT, no);
						}
						if(!loadSkillScriptor(out scriptor, file_path, rescmdgrp)) {
							break;
						}
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(0));

						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				// Sphere skill direction; fields match CARD_SKILL except that index 1 is the
				// sphere slot and there is no index 11. The invoke type here depends on the cutin
				// kind alone, with no arthur type check.
				case BATTLE5_RESULT_CMD.SPHR_SKILL:
					{
						var member_type		= BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var slot			= (BATTLE5_SPHR_SLOT)rescmdgrp.result_cmd[ 1 ];
						var deck_idx		= rescmdgrp.result_cmd[ 2 ];
						var tgt_member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 3 ]);
						var skill_lv		= rescmdgrp.result_cmd[ 4 ];
						var skill_tgt		= (SKILL_TARGET)rescmdgrp.result_cmd[ 5 ];
						var cutin_kind		= (BATTLE_CUTIN)rescmdgrp.result_cmd[ 6 ];
						var chain_num		= rescmdgrp.result_cmd[ 7 ];
						var idx				= rescmdgrp.result_cmd[ 8 ];
						var boost_flag		= rescmdgrp.result_cmd[ 9 ];
						var ignore_cost		= rescmdgrp.result_cmd[ 10 ] != 0 ? true : false;
						var md				= TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);

						if (md != null && md.arthur != null && !ignore_cost) {
							md.arthur.execSkill(BATTLE5_CARD_TYPE.NONE, slot, 0);
						}

						m_skilldirection.initialize(member_type, tgt_member_type, deck_idx, idx, skill_tgt, ignore_cost, false, false);
						if (!m_skilldirection.isValid()) {
							break;
						}
						if (!loadSkillScriptor(out scriptor, m_skilldirection.role_csvdata.direct.script2d_name, rescmdgrp)) {
							break;
						}

						var arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel(member_type);
						int data_id = -1;
						SphrCsvData csv_data = null;
						bool is_self = BattleDefs.isPlayerMemberType(member_type);
						bool is_help = false;
						int skill_invoke_type = 0;

						// Only user members look up the sphere id, others keep -1; the name
						// variable and the grail check below both allow csv_data to be null.
						if (BattleDefs.isUserMember(member_type)) {
							data_id = md.arthur.deck_data.getSphrBattleData(slot).info.sphrid;
						}
						csv_data = TSingleton<SphrContainer>.Instance.getData(data_id);
						if (cutin_kind == BATTLE_CUTIN.AGREE_SKILL) {
							skill_invoke_type = 1;
						}
						scriptor.AddSignalFunc("UpdateHoldUI", new ScriptorBase.SignalFunc(notifySignalUpdateHoldUI));
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
						scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt((m_is_solo) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((is_self) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt((is_help) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(skill_invoke_type)));
						scriptor.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(chain_num));
						scriptor.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((boost_flag != 0) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt((m_skilldirection.skill_csvdata.isDelay()) ? 1 : 0));
						// Material kind 2 when the sphere's selected icon is found, 4 when the
						// hold switch button is passed instead.
						if (arthur_panel != null) {
							var select_card = arthur_panel.getSelectCard(BATTLE5_CARD_TYPE.NONE, slot);
							if (select_card != null) {
								scriptor.setValue(DIRECT_CARD_ICON_VALUE_NAME + "0", new ScriptorVariableGameObject(select_card.icon.gameObject, false));
								scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(2));
							}else {
								scriptor.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(arthur_panel.SwitchHoldBtn, false));
								scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(4));
							}
						}
						scriptor.setValue(DIRECT_SPHR_ID_VALUE_NAME, new ScriptorVariableInt(data_id));
						scriptor.setValue(DIRECT_SPHR_NAME_VALUE_NAME, new ScriptorVariableString((csv_data != null) ? csv_data.name : string.Empty));
						scriptor.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)BATTLE5_CARD_TYPE.NONE));
						scriptor.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt((int)slot));
						scriptor.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
						scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
						scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
						scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
						scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_tgt));
						scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
						scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
						scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
						scriptor.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));

						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						// A grail sphere also calls popActionChaliceSphrSkill right after its
						// skill script has started.
						if (csv_data != null && csv_data.isGrail()) {
							popActionChaliceSphrSkill(member_type);
						}
						is_wait = true;
					}
					break;
				// Gimmick skill direction with the same fields as SKILL. Only the GIMMICK member
				// plays a script; the validity check runs first, so m_skilldirection is
				// initialized even when the member check then skips the script.
				case BATTLE5_RESULT_CMD.GIMMICK_SKILL:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var deck_idx = rescmdgrp.result_cmd[ 1 ];
						var tgt_member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 2 ]);
						var skill_lv = rescmdgrp.result_cmd[ 3 ];
						var skill_tgt = (SKILL_TARGET)rescmdgrp.result_cmd[ 4 ];
						var skill_idx = rescmdgrp.result_cmd[ 5 ];
						m_skilldirection.initialize(member_type, tgt_member_type, deck_idx, skill_idx, skill_tgt, false, false, false);
						if (!m_skilldirection.isValid()) {
							break;
						}
						if (member_type != BATTLE5_MEMBER_TYPE.GIMMICK) {
							break;
						}
						if (!loadSkillScriptor(out scriptor, m_skilldirection.role_csvdata.direct.script2d_name, rescmdgrp)) {
							break;
						}
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
						scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));

						scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(0));
						scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
						scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
						scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
						scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_tgt));
						scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
						scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
						scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
						scriptor.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));

						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				// Hold skill direction. Fields: 0 member, 1 card type, 2 deck index of the hold, 3
				// skill deck index, 4 target member, 5 level, 6 target kind, 7 chain count, 8
				// skill index, 9 boost flag, 10 ignore-cost flag. The target member is treated as
				// the owner: member data, panel, self flag and owner variable all use
				// tgt_member_type.
				case BATTLE5_RESULT_CMD.HOLD_SKILL:
					{
						var member_type		= BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var card_type		= (BATTLE5_CARD_TYPE)rescmdgrp.result_cmd[ 1 ];
						var deck_idx		= rescmdgrp.result_cmd[ 2 ];
						var skill_deck_idx	= rescmdgrp.result_cmd[ 3 ];
						var tgt_member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 4 ]);
						var skill_lv		= rescmdgrp.result_cmd[ 5 ];
						var skill_tgt		= (SKILL_TARGET)rescmdgrp.result_cmd[ 6 ];
						var chain_num		= rescmdgrp.result_cmd[ 7 ];
						var idx				= rescmdgrp.result_cmd[ 8 ];
						var boost_flag		= rescmdgrp.result_cmd[ 9 ];
						var ignore_cost		= (rescmdgrp.result_cmd[ 10 ] != 0) ? true : false;
						var md				= TSingleton<BattleParamMgr>.Instance.getMemberData(tgt_member_type);
						m_skilldirection.initialize(member_type, tgt_member_type, skill_deck_idx, idx, skill_tgt, ignore_cost, false, false);
						// Overrides the member set by initialize so the direction is attributed to
						// the target member.
						m_skilldirection.member_type = tgt_member_type;
						if (!m_skilldirection.isValid()) {
							break;
						}
						if (!loadSkillScriptor(out scriptor, m_skilldirection.role_csvdata.direct.script2d_name, rescmdgrp)) {
							break;
						}

						var arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel(tgt_member_type);
						// The hold is found by card type and the deck index from field 2; its
						// power is passed to the script, or -1 when there is no hold.
						battle.TerritoryData.Hold hold = md.arthur != null 
								? md.arthur.territory_data.getHold(card_type, BATTLE5_SPHR_SLOT.NONE, deck_idx) : null;
						var is_self = BattleDefs.isPlayerMemberType(tgt_member_type);
						bool is_help = false;
						int skill_invoke_type = 0;

						scriptor.AddSignalFunc("UpdateHoldUI", new ScriptorBase.SignalFunc(notifySignalUpdateHoldUI));
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)tgt_member_type));
						scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt((m_is_solo) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((is_self) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt((is_help) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(skill_invoke_type)));
						scriptor.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(chain_num));
						scriptor.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((boost_flag != 0) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt((m_skilldirection.skill_csvdata.isDelay()) ? 1 : 0));
						// Hold skills use material kind 5 together with the hold switch button
						// whenever the panel exists.
						if (arthur_panel != null) {
							scriptor.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(arthur_panel.SwitchHoldBtn, false));
							scriptor.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(5));
						}
						scriptor.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)card_type));
						scriptor.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt((int)BATTLE5_SPHR_SLOT.NONE));
						scriptor.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
						scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
						scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
						scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
						scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_tgt));
						scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
						scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
						scriptor.setValue(DIRECT_POWER_VALUE_NAME, new ScriptorVariableInt((hold != null) ? hold.power : -1));
						scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
						scriptor.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));
						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				// Burst skill direction; fields match CARD_SKILL except that index 1 is a burst
				// skill slot. m_skilldirection.initialize receives true as its seventh argument
				// here, unlike the other skill cases.
				case BATTLE5_RESULT_CMD.BURST_SKILL:
					{
						var member_type		= BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var slot			= (BATTLE5_BURST_SKILL_SLOT)rescmdgrp.result_cmd[ 1 ];
						var deck_idx		= rescmdgrp.result_cmd[ 2 ];
						var tgt_member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 3 ]);
						var skill_lv		= rescmdgrp.result_cmd[ 4 ];
						var skill_tgt		= (SKILL_TARGET)rescmdgrp.result_cmd[ 5 ];
						var cutin_kind		= (BATTLE_CUTIN)rescmdgrp.result_cmd[ 6 ];
						var chain_num		= rescmdgrp.result_cmd[ 7 ];
						var idx				= rescmdgrp.result_cmd[ 8 ];
						var boost_flag		= rescmdgrp.result_cmd[ 9 ];
						var ignore_cost		= (rescmdgrp.result_cmd[ 10 ] != 0) ? true : false;
						var md				= TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);

						m_skilldirection.initialize(member_type, tgt_member_type, deck_idx, idx, skill_tgt, ignore_cost, true, false);
						if (!m_skilldirection.isValid()) {
							break;
						}
						// The player burst script is named only when the cost is not ignored.
						if (!loadSkillScriptor(out scriptor, (ignore_cost) ? string.Empty : DIRECT_PLAYER_BURST_SKILL_FILE_PATH, rescmdgrp)) {
							break;
						}
						var arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel(member_type);
						var is_self = BattleDefs.isPlayerMemberType(member_type);
						int skill_invoke_type = 0;
						int buddy_id = 0;
						// For members other than the player, the id of their BUDDY1 buddy is
						// passed when present; the player's own burst passes 0.
						if (!is_self && md != null && md.arthur != null) {
							var bud_data = md.arthur.deck_data.getBuddyBattleData(BATTLE5_BUDDY_TYPE.BUDDY1);
							if (bud_data != null) {
								buddy_id = bud_data.data.buddyid;
							}
						}
						scriptor.AddSignalFunc("UpdateHoldUI", new ScriptorBase.SignalFunc(notifySignalUpdateHoldUI));
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
						scriptor.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
						scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt((m_is_solo) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((is_self) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt(0));
						scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
						scriptor.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(skill_invoke_type)));
						scriptor.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(chain_num));
						scriptor.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((boost_flag != 0) ? 1 : 0));
						scriptor.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt((m_skilldirection.skill_csvdata.isDelay()) ? 1 : 0));
						scriptor.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
						scriptor.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
						scriptor.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
						scriptor.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
						scriptor.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)skill_tgt));
						scriptor.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
						scriptor.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
						scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
						scriptor.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));
						scriptor.setValue(DIRECT_PLAYER_PANEL_VALUE_NAME, new ScriptorVariableGameObject(arthur_panel.gameObject, false));
						scriptor.setValue(DIRECT_BUDDY_ID_VALUE_NAME, new ScriptorVariableInt(buddy_id));
						scriptor.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(1));

						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
			#endregion Skill
			#region BUFF
				case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
				case BATTLE5_RESULT_CMD.BUFF_LOST:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
			#endregion BUFF
				// Only sets the enemy's charge turn to 1; no script plays.
				case BATTLE5_RESULT_CMD.CHARGE_START:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var enemy = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType(member_type);
						enemy.status.charge.turn = 1;
					}
					break;
				// Applied as a group through execResultCmdChild with no script.
				case BATTLE5_RESULT_CMD.GAME_OVER:
				case BATTLE5_RESULT_CMD.BURST_GAUGE_VALUE:
					execResultCmdChild(null, rescmdgrp);
					break;
				case BATTLE5_RESULT_CMD.ENEMY_INITIATIVE:
					// The initiative script receives the command name as text, like the
					// message-wait script.
					if (loadScriptor(out scriptor, DIRECT_INITIATIVE_FILE_PATH)) {
						scriptor.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.result_cmd.cmd.ToString()));

						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				// Stores result_cmd[1] as the enemy's attack sign; no script plays.
				case BATTLE5_RESULT_CMD.ENEMY_ATTACK_SIGN:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[ 0 ]);
						var enemy = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType(member_type);
						enemy.status.attack_sign = rescmdgrp.result_cmd[ 1 ];
					}
					break;
				case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_REACTION:
				case BATTLE5_RESULT_CMD.ENEMY_OVER_HEAT_REMAINDER:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
				// Trance change effect: no skill is involved, so the skill direction is cleared
				// and the fixed trance script plays the group's result commands.
				case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE_EFFECT:
					m_skilldirection.clear();
					if (!loadSkillScriptor(out scriptor, DIRECT_ENEMY_TRANCE_FILE_PATH, rescmdgrp)) {
						break;
					}
					scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
					scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
					scriptor.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
					scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
					scriptor.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(0));

					setResultCmdValue(ref scriptor, rescmdgrp);
					m_direct_list.Add(scriptor);
					scriptor.start(false, cbActionDirectEnd);
					is_wait = true;
					break;
				// Burst gauge state change. A change to BURST takes priority over a pending
				// non-BURST change, and every remaining change to the same state is merged in, so
				// one script plays for that state.
				case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE:
					{
						var state = (USER_BURST_GAUGE_STATE)rescmdgrp.result_cmd[ 1 ];
						{
							int next_idx = 0;

							// Unless the current state is BREAK, scans the run of state changes
							// directly after it; the first one to BURST becomes the current group
							// and the original goes back to the front of the list. Any other
							// command ends the scan. With current NORMAL and list [change BURST,
							// change NORMAL, HP], BURST plays now and the list becomes [original
							// NORMAL, change NORMAL, HP].
							if(state != USER_BURST_GAUGE_STATE.BREAK) {
								for(;
									next_idx < rescmdgrp_list.Count;
									++next_idx
								)
								{
									var next_grp = rescmdgrp_list[ next_idx ];
									if( next_grp.result_cmd.cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE ) {
										if ((USER_BURST_GAUGE_STATE)(next_grp.result_cmd[ 1 ]) == USER_BURST_GAUGE_STATE.BURST) {
											var tmp_grp = rescmdgrp;
											rescmdgrp = next_grp;
											state = (USER_BURST_GAUGE_STATE)next_grp.result_cmd[ 1 ];
											rescmdgrp_list.RemoveAt(next_idx);
											rescmdgrp_list.Insert(0, tmp_grp);
											break;
										}
									} else {
										break;
									}
								}
							}
						}

						{
							// Merges every remaining change to the same state anywhere in the
							// list, not only adjacent ones, moving its result commands into the
							// current group and removing it. In the example above BURST has no
							// other match, and the two NORMAL groups merge when the first of them
							// is handled later.
							int idx = 0;
							while (idx < rescmdgrp_list.Count) {
								var grp = rescmdgrp_list[ idx ];
								if (grp.result_cmd.cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE
									&& grp.result_cmd[1] == (int)(state)) {
									while (grp.res_cmd_list.Count > 0) {
										rescmdgrp.res_cmd_list.Add(grp.res_cmd_list[ 0 ]);
										grp.res_cmd_list.RemoveAt(0);
									}
									rescmdgrp_list.RemoveAt(idx);
								} else {
									++idx;
								}
							}
						}

						// Each state has its own script; an unknown state or a failed load leaves
						// scriptor null, and the loop moves on without waiting.
						switch (state) {
							case USER_BURST_GAUGE_STATE.BURST:
								if (!loadScriptor(out scriptor, DIRECT_PLAYER_BURST_ENTRY_FILE_PATH)) {
									scriptor = null;
								}
								break;
							case USER_BURST_GAUGE_STATE.BREAK:
								if (!loadScriptor(out scriptor, DIRECT_PLAYER_BURST_BREAK_FILE_PATH)) {
									scriptor = null;
								}
								break;
							case USER_BURST_GAUGE_STATE.NORMAL:
								if (!loadScriptor(out scriptor, DIRECT_PLAYER_BURST_NORMAL_FILE_PATH)) {
									scriptor = null;
								}
								break;
							default:
								scriptor = null;
								break;
						}
						if (scriptor == null) {
							break;
						}
						scriptor.AddSignalFunc("BurstCutin", new ScriptorBase.SignalFunc(notifySignalBurstCutin));
						scriptor.AddSignalFunc("BurstChangeModel", new ScriptorBase.SignalFunc(notifySignalBurstChangeModel));
						scriptor.AddSignalFunc("GetResultCmdTarget", new ScriptorBase.SignalFunc(notifySignalGetResultCmdTarget));
						scriptor.AddSignalFunc("ExecResultCmd", new ScriptorBase.SignalFunc(notifySignalExecResultCmd));
						scriptor.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.result_cmd.cmd.ToString()));

						setResultCmdValue(ref scriptor, rescmdgrp);
						m_direct_list.Add(scriptor);
						scriptor.start(false, cbActionDirectEnd);
						is_wait = true;
					}
					break;
				case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_REACTION:
					execResultCmdGrandson(null, null, rescmdgrp.result_cmd);
					break;
				// Resume commands are applied as whole groups with no script.
				case BATTLE5_RESULT_CMD.RESUME_BUFF:
				case BATTLE5_RESULT_CMD.RESUME_ENEMY:
				case BATTLE5_RESULT_CMD.RESUME_GAME_OVER:
				case BATTLE5_RESULT_CMD.RESUME_HOLD:
					execResultCmdChild(null, rescmdgrp);
					break;
				// Refreshes the member's panel play log when a panel exists; no script plays.
				case BATTLE5_RESULT_CMD.PLAY_LOG_RECALL_RESULT:
					{
						var member_type = BattleDefs.cnvMemberType(rescmdgrp.result_cmd[0]);
						ui.battle.ArthurPanelBase panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel(member_type);
						if (panel != null) {
							panel.updatePlaylog();
						}
					}
					break;
			}

			// A started script that must finish ends processing here; the remaining groups stay in
			// rescmdgrp_list, and scripts started in this method end into cbActionDirectEnd.
			if (is_wait) {
				break;
			}
		}
	}
}

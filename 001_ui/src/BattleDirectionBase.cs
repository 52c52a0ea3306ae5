/*
 * Coordinates the scripted battle presentations: it picks a mode-specific extension in initialize,
 * queues or runs result commands reported by the battle, and sequences the scripts for battle
 * start, end and the transition to the next battle. Running scripts are tracked in m_direct_list,
 * and the end callbacks remove them; once that list is empty the battle-manager singleton is told
 * that the presentation has finished. m_step and m_is_directskip gate every incoming result
 * notification, and m_step is reset to NONE by release and at battle end. Subclasses supply the
 * action presentation through cbActionDirectEnd and execActionDirect, and may override the camera
 * getters.
 */
using System.Collections.Generic;
using UnityEngine;
using battle;
using ui.battle;
using ui.common;

public abstract partial class BattleDirectionBase
{
	/// <summary>
	/// Returns the live list rather than a copy, so changes made by callers show up here; release
	/// empties it and initialize puts the common script head path at index 0.
	/// </summary>
	public List<string> headPathList
	{
		get
		{
			return this.m_head_path_list;
		}
	}

	/// <summary>
	/// The current presentation step; while it is NONE, every notifyResultCmd,
	/// notifyResultCmdImmediate and notifyBtlActResultCmd call is ignored.
	/// </summary>
	public BattleDirectionBase.STEP step
	{
		get
		{
			return this.m_step;
		}
	}

	public BattleDirectionBase.SkillDirection skillDirection
	{
		get
		{
			return this.m_skilldirection;
		}
	}

	public bool is2DBossBattleAppearPhase
	{
		get
		{
			return this.m_is_2DBossBattle_Appear_Phase;
		}
		set
		{
			this.m_is_2DBossBattle_Appear_Phase = value;
		}
	}

	public bool is2DBossBattleSpTurnPhase
	{
		get
		{
			return this.m_is_2DBossBattle_Sp_Turn_Phase;
		}
		set
		{
			this.m_is_2DBossBattle_Sp_Turn_Phase = value;
		}
	}

	public bool isBattleLoseEndWaiting
	{
		get
		{
			return this.m_IsBattleLoseEnd_Waiting;
		}
		set
		{
			this.m_IsBattleLoseEnd_Waiting = value;
		}
	}

	public bool isInputSkillUsePhase
	{
		get
		{
			return this.m_IsInputSkillUsePhase;
		}
		set
		{
			this.m_IsInputSkillUsePhase = value;
		}
	}

	public bool isInputCardShufflePhase
	{
		get
		{
			return this.m_IsInputCardShufflePhase;
		}
		set
		{
			this.m_IsInputCardShufflePhase = value;
		}
	}

	/// <summary>
	/// Always starts from release, so calling initialize again on a used instance discards the
	/// previous extension, queued commands and running scripts first. Returns false if a needed
	/// data container cannot be initialized; the extension, solo flag and wait callbacks are
	/// already set by then.
	/// </summary>
	public virtual bool initialize(BATTLE5_MODE battleMode)
	{
		this.release();
		// Inserted at index 0 so the common head path comes first, ahead of anything added to the
		// list later.
		this.m_head_path_list.Insert(0, BattleDirectionBase.DIRECT_CMN_HEAD_PATH);
		// A mode with no case here leaves m_extend_direction null, because release has just
		// cleared it; every use of the extension below checks for null.
		switch (battleMode)
		{
		case BATTLE5_MODE.EXPLORE:
			this.m_extend_direction = new BattleDirectionExtendSolo();
			break;
		case BATTLE5_MODE.STORY:
			this.m_extend_direction = new BattleDirectionExtendStory();
			break;
		case BATTLE5_MODE.TEAMBATTLE:
			this.m_extend_direction = new BattleDirectionExtendTeam();
			break;
		case BATTLE5_MODE.PVP:
			this.m_extend_direction = new BattleDirectionExtendPvP();
			break;
		case BATTLE5_MODE.PVP_ONLINE:
			this.m_extend_direction = new BattleDirectionExtendPvPOnline();
			break;
		case BATTLE5_MODE.TEAMRACE:
			this.m_extend_direction = new BattleDirectionExtendTeamRace();
			break;
		}
		// EXPLORE, STORY and PVP count as solo, and every other mode, including TEAMBATTLE,
		// PVP_ONLINE and TEAMRACE, does not.
		switch (battleMode)
		{
		case BATTLE5_MODE.EXPLORE:
		case BATTLE5_MODE.STORY:
		case BATTLE5_MODE.PVP:
			this.m_is_solo = true;
			break;
		default:
			this.m_is_solo = false;
			break;
		}
		// When the web feature is off for this mode, a DisableWaitCallbacks instance takes the
		// place of WaitCallbacks; update calls ExecuteWaitCallback on every frame either way.
		this.waitCallbacks = ((!BattlePlugin.IsEnableWeb(battleMode)) ? new DisableWaitCallbacks() : new WaitCallbacks());
		// The container is initialized only when no instance exists yet; if that initialize fails,
		// the method stops and returns false before the touch screen is requested.
		if (TSingleton<BuffIconDataContainer>.instanceNoCreate == null && !TSingleton<BuffIconDataContainer>.instance.initialize(null))
		{
			return false;
		}
		if (TSingleton<EnemyTargetDataContainer>.instanceNoCreate == null && !TSingleton<EnemyTargetDataContainer>.instance.initialize(null))
		{
			return false;
		}
		if (this.m_touch_screen == null)
		{
			// The touch screen is loaded asynchronously, so m_touch_screen can still be null after
			// initialize returns true; showSkipDirect simply does nothing until the callback has
			// stored the component.
			UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N_FX_TOP, delegate(GameObject go)
			{
				if (go == null)
				{
					return;
				}
				this.m_touch_screen = go.GetComponent<TouchScreen>();
			}, null);
		}
		return true;
	}

	/// <summary>
	/// Resets the state that initialize and the presentation callbacks set up: step back to NONE,
	/// BGM id to -1, the extension released and dropped, both command queues emptied, the
	/// touch-screen object destroyed and every running script destroyed.
	/// </summary>
	public virtual void release()
	{
		this.m_head_path_list.Clear();
		this.m_step = BattleDirectionBase.STEP.NONE;
		this.m_bgm_id = -1;
		this.m_battle_ui = null;
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.release();
			this.m_extend_direction = null;
		}
		if (TSingleton<BuffIconDataContainer>.Instance != null)
		{
			TSingleton<BuffIconDataContainer>.Instance.release();
		}
		if (TSingleton<EnemyTargetDataContainer>.Instance != null)
		{
			TSingleton<EnemyTargetDataContainer>.Instance.release();
		}
		if (this.m_touch_screen != null)
		{
			UnityEngine.Object.Destroy(this.m_touch_screen.gameObject);
			this.m_touch_screen = null;
		}
		this.m_rescmdgrp_list.Clear();
		this.m_postpone_rescmdgrp_list.Clear();
		// The first script is taken and removed before destroy is called, so the loop shrinks the
		// list by one on each pass and ends once it is empty.
		if (this.isDirect())
		{
			while (this.m_direct_list.Count > 0)
			{
				ScriptorBase scriptorBase = this.m_direct_list[0];
				this.m_direct_list.Remove(scriptorBase);
				scriptorBase.destroy(true);
				scriptorBase.setEndFunc(null);
			}
		}
	}

	/// <summary>
	/// Runs once per frame: pending wait callbacks are processed first, then the mode-specific
	/// extension updates.
	/// </summary>
	public virtual void update()
	{
		this.ExecuteWaitCallback();
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.update();
		}
	}

	/// <summary>
	/// The base returns null, and cbBattleEndDirectEnd hands this value to the next-battle script
	/// as its camera variable, so a subclass must override it to give that script a camera.
	/// </summary>
	public virtual GameObject getCameraObj()
	{
		return null;
	}

	public virtual Camera getCamera()
	{
		return null;
	}

	public virtual void skipDirect()
	{
	}

	public virtual void forceExitDirect()
	{
	}

	/// <summary>
	/// Arms the touch screen so that a tap calls skipDirect and then closes it. NotifyClose is set
	/// to false before show is called.
	/// </summary>
	public void showSkipDirect()
	{
		if (this.m_touch_screen == null)
		{
			return;
		}
		this.m_touch_screen.NotifyClose = false;
		this.m_touch_screen.Callback = delegate()
		{
			this.skipDirect();
			this.m_touch_screen.close();
		};
		this.m_touch_screen.show();
	}

	/// <summary>
	/// True while at least one presentation script is registered in m_direct_list; the
	/// end-of-command handlers use it to wait for running scripts.
	/// </summary>
	public bool isDirect()
	{
		return this.m_direct_list.Count > 0;
	}

	public virtual bool isAction()
	{
		return false;
	}

	/// <summary>
	/// This method and the two after it only forward to the mode-specific extension and do nothing
	/// when there is none.
	/// </summary>
	public void onExecContinue()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.onExecContinue();
		}
	}

	public void onCancelContinue()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.onCancelContinue();
		}
	}

	public void onExecRetire()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.onExecRetire();
		}
	}

	/// <summary>
	/// Called when the next-battle script from cbBattleEndDirectEnd ends; it removes that script
	/// from the running list before the extension is told.
	/// </summary>
	public virtual void cbNextBattleDirectEnd(ScriptorBase sctrBase)
	{
		this.m_direct_list.Remove(sctrBase);
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.cbNextBattleDirectEnd();
		}
	}

	/// <summary>
	/// Several start scripts can run at once; only the last one to end gets past the isDirect
	/// check. It then plays the extension's NPC event script if there is one, and shows the UI and
	/// notifies the manager either when that script ends or at once.
	/// </summary>
	public virtual void cbBattleStartDirectEnd(ScriptorBase scriptorBase)
	{
		this.m_direct_list.Remove(scriptorBase);
		if (this.isDirect())
		{
			return;
		}
		if (this.m_extend_direction != null)
		{
			Scriptor scriptor = this.m_extend_direction.loadNPCEventScriptor();
			if (scriptor != null)
			{
				scriptor.start(false, delegate(ScriptorBase x)
				{
					this.m_extend_direction.cbBattleStartDirectEnd();
					this.showUI(true);
					TSingleton<BattleDirectionMgr>.Instance.notifyDirectionEnd();
				});
				return;
			}
			this.m_extend_direction.cbBattleStartDirectEnd();
		}
		this.showUI(true);
		TSingleton<BattleDirectionMgr>.Instance.notifyDirectionEnd();
	}

	/// <summary>
	/// Clears the running list and sets step to NONE first, so later result notifications are
	/// ignored. Nothing more happens if the manager reports that no battle is active.
	/// </summary>
	public virtual void cbBattleEndDirectEnd(ScriptorBase scriptorBase)
	{
		this.m_direct_list.Clear();
		this.m_step = BattleDirectionBase.STEP.NONE;
		if (!TSingleton<BattleMgr>.Instance.isBattle)
		{
			return;
		}
		if (BattleDefs.isOnlineBattle())
		{
			bool isGameEnd = TSingleton<BattleMgr>.Instance.isGameEnd();
			bool isConnected = TSingleton<BattlesvMgr>.Instance != null && TSingleton<BattlesvMgr>.Instance.IsConnected();
			bool isComeback = TSingleton<BattlesvMgr>.Instance != null && TSingleton<BattlesvMgr>.Instance.IsComeback();
			Dbg.LogBattle("■BattleDirectionBase::cbBattleEndDirectEnd: オンラインバトル! game_end=" + isGameEnd + " connect=" + isConnected + " comeback=" + isComeback, true);
			// For online battles the rest is skipped while disconnected before the game has ended,
			// or while a comeback is in progress; for example, with game_end=false, connect=true
			// and comeback=false the method carries on to battleEnd.
			if ((!isGameEnd && !isConnected) || isComeback)
			{
				return;
			}
		}
		TSingleton<BattleMgr>.Instance.battleEnd();
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.cbBattleEndDirectEnd();
			NEXTBATTLE_TYPE nextBattle = TSingleton<BattleMgr>.Instance.nextBattleType;
			// Only NEXT and AWAKE lead on to a next-battle script; for any other type the method
			// ends after the extension's cbBattleEndDirectEnd.
			if (nextBattle == NEXTBATTLE_TYPE.NEXT || nextBattle == NEXTBATTLE_TYPE.AWAKE)
			{
				if (BattleDefs.isOnlineBattle())
				{
					bool isNextConnected = TSingleton<BattlesvMgr>.Instance != null && TSingleton<BattlesvMgr>.Instance.IsConnected();
					bool isNextComeback = TSingleton<BattlesvMgr>.Instance != null && TSingleton<BattlesvMgr>.Instance.IsComeback();
					// The connection is checked again here: a lost connection or a comeback stops
					// the next-battle script even when the game has ended.
					if (!isNextConnected || isNextComeback)
					{
						return;
					}
				}
				// The hand, cost and enemy UI sets are released, and the panel set gets battleEnd,
				// before the next-battle script is loaded; each is skipped when its singleton is
				// absent.
				if (TMonoBehaviourSingleton<HandSlotSet>.Instance != null)
				{
					TMonoBehaviourSingleton<HandSlotSet>.Instance.release();
				}
				if (TMonoBehaviourSingleton<CostSet>.Instance != null)
				{
					TMonoBehaviourSingleton<CostSet>.Instance.release();
				}
				if (TMonoBehaviourSingleton<EnemySet>.Instance != null)
				{
					TMonoBehaviourSingleton<EnemySet>.Instance.release();
				}
				if (TMonoBehaviourSingleton<ArthurPanelSet>.Instance != null)
				{
					TMonoBehaviourSingleton<ArthurPanelSet>.Instance.battleEnd();
				}
				Scriptor scriptor = null;
				string head_path = BattleDirectionBase.DIRECT_NEXTBATTLE_FILE_PATH;
				bool isBoss = BattleDefs.isBoss(TSingleton<BattleMgr>.Instance.battleFunction.getEnemyType());
				// NEXT keeps "nextbattle". AWAKE uses "nextbattle_awake", or
				// "nextbattle_awake_playlist" when the enemy is a boss, no forced model change is
				// pending, and a file named after the enemy's awake playlist with ".txt" appended
				// exists.
				switch (TSingleton<BattleMgr>.Instance.nextBattleType)
				{
				case NEXTBATTLE_TYPE.AWAKE:
					head_path = BattleDirectionBase.DIRECT_NEXTBATTLE_AWAKE_FILE_PATH;
					if (isBoss && !TSingleton<BattleMgr>.Instance.isForceChgModel)
					{
						string actionTag = TSingleton<BattleActionMgr>.Instance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);
						string key = BattleActionMgr.GetPlayListName(actionTag, BattleDefs.ENEMY_AWAKE_PLAYLIST_NAME);
						if (ServiceLocator<FileLoader>.Instance.isExistFile(key + ".txt"))
						{
							head_path = BattleDirectionBase.DIRECT_NEXTBATTLE_AWAKE_PLAYLIST_FILE_PATH;
						}
					}
					break;
				}
				// loadScriptor fills scriptor through its out parameter, and the calls below use
				// it without a null check.
				this.loadScriptor(out scriptor, head_path, null);
				MapModel mapModelFromIndex = TSingleton<MapLoader>.Instance.GetMapModelFromIndex(0);
				GameObject bossObj = null;
				// The boss model object is passed only under the same boss and no-forced-change
				// condition, and its status is cleared first; in every other case the script
				// receives a null object variable.
				if (isBoss && !TSingleton<BattleMgr>.Instance.isForceChgModel)
				{
					BattleModelManage.ModelInfo modelInfo = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
					if (modelInfo != null && modelInfo.modelControl != null)
					{
						modelInfo.modelControl.clearStatus();
						bossObj = modelInfo.modelControl.gameObject;
					}
				}
				scriptor.setValue(BattleDirectionBase.DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(this.getCameraObj(), false));
				scriptor.setValue(BattleDirectionBase.DIRECT_MAP_VALUE_NAME, new ScriptorVariableModel((mapModelFromIndex != null) ? mapModelFromIndex.Model : null, false));
				scriptor.setValue(BattleDirectionBase.DIRECT_NEXTBATTLE_TYPE_VALUE_NAME, new ScriptorVariableInt((int)TSingleton<BattleMgr>.Instance.nextBattleType));
				// The boss flag is passed as an int: 1 for a boss, 0 otherwise.
				scriptor.setValue(BattleDirectionBase.DIRECT_ENEMY_IS_BOSS_VALUE_NAME, new ScriptorVariableInt((!isBoss) ? 0 : 1));
				scriptor.setValue(BattleDirectionBase.DIRECT_ENEMY_BOSS_OBJ_VALUE_NAME, new ScriptorVariableGameObject(bossObj, false));
				// The script is added to the running list after start is called, and
				// cbNextBattleDirectEnd removes it when it ends.
				scriptor.start(false, new ScriptorBase.EndFunc(this.cbNextBattleDirectEnd));
				this.m_direct_list.Add(scriptor);
			}
		}
	}

	/// <summary>
	/// A charge script ending is treated as the end of the whole action: it is removed and
	/// cbActionDirectEnd runs with a null script.
	/// </summary>
	public virtual void cbChargeDirectEnd(ScriptorBase scriptorBase)
	{
		this.m_direct_list.Remove(scriptorBase);
		this.cbActionDirectEnd(null);
	}

	public abstract void cbActionDirectEnd(ScriptorBase sctrBase);

	protected abstract void execActionDirect(List<ResultCmdGroup> resultCmdGroupList);

	/// <summary>
	/// Base completion step: tells the manager that this presentation has finished.
	/// </summary>
	public virtual void _cbActionDirectEnd(ScriptorBase scriptorBase)
	{
		TSingleton<BattleDirectionMgr>.Instance.notifyDirectionEnd();
	}

	/// <summary>
	/// Splits the group and queues each part for later playback. Once any part has gone to the
	/// postponed list, every later part, in this call and in later ones, is postponed too while
	/// that list is non-empty, so the parts keep their order.
	/// </summary>
	public void notifyResultCmd(ResultCmdGroup cmd_base)
	{
		if (this.m_step == BattleDirectionBase.STEP.NONE)
		{
			return;
		}
		if (this.m_is_directskip)
		{
			return;
		}
		List<ResultCmdGroup> list = cmd_base.split(0);
		for (int i = 0; i < list.Count; i++)
		{
			ResultCmdGroup resultCmdGroup = list[i];
			// Each part's values are processed when it is queued, even when it is postponed.
			this.procActionDirectValue(resultCmdGroup);
			if (BattleDefs.isResultCmdGroup(resultCmdGroup.cmd.cmd) || this.m_postpone_rescmdgrp_list.Count > 0)
			{
				this.m_postpone_rescmdgrp_list.Add(resultCmdGroup);
			}
			else
			{
				this.m_rescmdgrp_list.Add(resultCmdGroup);
			}
		}
	}

	/// <summary>
	/// The end of a run of result commands: if popActionDirect starts a presentation, or scripts
	/// are still running, completion is left to their end callbacks; otherwise the action ends at
	/// once.
	/// </summary>
	public void notifyResultCmdEnd()
	{
		if (this.popActionDirect())
		{
			return;
		}
		if (this.isDirect())
		{
			return;
		}
		this.cbActionDirectEnd(null);
	}

	/// <summary>
	/// Plays the split parts now instead of queueing them; their values are processed first, and
	/// then execActionDirect is called repeatedly on the same list.
	/// </summary>
	public void notifyResultCmdImmediate(ResultCmdGroup cmd_base)
	{
		if (this.m_step == BattleDirectionBase.STEP.NONE)
		{
			return;
		}
		if (this.m_is_directskip)
		{
			return;
		}
		List<ResultCmdGroup> list = cmd_base.split(0);
		for (int i = 0; i < list.Count; i++)
		{
			ResultCmdGroup cmd_base2 = list[i];
			this.procActionDirectValue(cmd_base2);
		}
		// The loop ends only when execActionDirect has removed every entry, so each call must
		// remove at least one.
		while (list.Count > 0)
		{
			this.execActionDirect(list);
		}
	}

	/// <summary>
	/// Unlike notifyResultCmd, the group is queued whole, without splitting, value processing or a
	/// postponement check.
	/// </summary>
	public void notifyBtlActResultCmd(ResultCmdGroup cmd_base)
	{
		if (this.m_step == BattleDirectionBase.STEP.NONE)
		{
			return;
		}
		if (this.m_is_directskip)
		{
			return;
		}
		this.m_rescmdgrp_list.Add(cmd_base);
	}

	public void notifyBtlActResultCmdEnd()
	{
		if (this.popActionDirect())
		{
			return;
		}
		if (this.isDirect())
		{
			return;
		}
		this.cbActionDirectEnd(null);
	}

	/// <summary>
	/// Clears the battle manager's memory before the start presentation begins.
	/// </summary>
	public virtual void notifyBattleStart()
	{
		TSingleton<BattleMgr>.Instance.clearMemory();
		this.battleStart();
	}

	public virtual void notifyBattleStartEnd()
	{
		this.battleStartEnd();
	}

	public virtual void notifyBattleEnd()
	{
		this.battleEnd();
		// Clears the battle manager's memory after the end presentation has been set up, the
		// reverse order from notifyBattleStart.
		TSingleton<BattleMgr>.Instance.clearMemory();
	}

	/// <summary>
	/// Common head path for battle scripts, which initialize places first in m_head_path_list.
	/// </summary>
	protected static readonly string DIRECT_CMN_HEAD_PATH = "script/battle/";

	protected static readonly string DIRECT_START_FILE_PATH = "start";

	protected static readonly string DIRECT_WIN_FILE_PATH = "win";

	protected static readonly string DIRECT_LOSE_FILE_PATH = "lose";

	protected static readonly string DIRECT_FINISH_FILE_PATH = "finish";

	protected static readonly string DIRECT_EVENT_END_FILE_PATH = "event_end";

	protected static readonly string DIRECT_COMEBACK_FILE_PATH = "comeback";

	protected static readonly string DIRECT_AWAKE_FILE_PATH = "awake";

	protected static readonly string DIRECT_ESCAPE_FILE_PATH = "escape";

	/// <summary>
	/// Script names used by cbBattleEndDirectEnd: this one for NEXT, and the two below for AWAKE.
	/// </summary>
	protected static readonly string DIRECT_NEXTBATTLE_FILE_PATH = "nextbattle";

	protected static readonly string DIRECT_NEXTBATTLE_AWAKE_FILE_PATH = "nextbattle_awake";

	protected static readonly string DIRECT_NEXTBATTLE_AWAKE_PLAYLIST_FILE_PATH = "nextbattle_awake_playlist";

	protected static readonly string DIRECT_TURNPHASE_FILE_PATH = "turnphase";

	protected static readonly string DIRECT_CHARGE_FILE_PATH = "charge";

	protected static readonly string DIRECT_USERPHASE_FILE_PATH = "userphase";

	protected static readonly string DIRECT_INPUTSTART_FILE_PATH = "inputstart";

	protected static readonly string DIRECT_INPUTEND_FILE_PATH = "inputend";

	protected static readonly string DIRECT_USERATTACK_FILE_PATH = "userattack";

	protected static readonly string DIRECT_USERPHASEEND_FILE_PATH = "userphaseend";

	protected static readonly string DIRECT_ENEMYPHASE_FILE_PATH = "enemyphase";

	protected static readonly string DIRECT_ENEMYPHASEEND_FILE_PATH = "enemyphaseend";

	protected static readonly string DIRECT_TURNCOUNT_FILE_PATH = "turncount";

	protected static readonly string DIRECT_MSG_FILE_PATH = "msg";

	protected static readonly string DIRECT_MSG_WAIT_FILE_PATH = "msg_wait";

	protected static readonly string DIRECT_COST_FILE_PATH = "cost";

	protected static readonly string DIRECT_DRAWMGR_FILE_PATH = "drawmgr";

	protected static readonly string DIRECT_DRAW_FILE_PATH = "draw";

	protected static readonly string DIRECT_INITIATIVE_FILE_PATH = "initiative";

	/// <summary>
	/// Standard three-digit padding: an index of 7 gives "player_buffeffect_007".
	/// </summary>
	protected static readonly string DIRECT_PLAYER_BUFFEFFECT_FILE_PATH_FMT = "player_buffeffect_{0:d3}";

	protected static readonly string DIRECT_ENEMY_BUFFEFFECT_FILE_PATH_FMT = "enemy_buffeffect_{0:d3}";

	protected static readonly string DIRECT_ENEMY_TRANCE_FILE_PATH = "enemy_trance";

	protected static readonly string DIRECT_PLAYER_BURST_ENTRY_FILE_PATH = "player_burst_entry";

	protected static readonly string DIRECT_PLAYER_BURST_BREAK_FILE_PATH = "player_burst_break";

	protected static readonly string DIRECT_PLAYER_BURST_NORMAL_FILE_PATH = "player_burst_normal";

	protected static readonly string DIRECT_PLAYER_BURST_SKILL_FILE_PATH = "player_burstskill";

	protected static readonly string DIRECT_PLAYER_DISCARD_DRAW = "player_discard_draw";

	/// <summary>
	/// Script variable name with no padding: an index of 3 gives "resultcmd3".
	/// </summary>
	protected static readonly string DIRECT_RESULTCMD_VALUE_NAME_FMT = "resultcmd{0:d}";

	protected static readonly string DIRECT_RESULTCMD_IDX_VALUE_NAME = "resultcmd_idx";

	protected static readonly string DIRECT_BTL_MODE_VALUE_NAME = "btl_mode";

	protected static readonly string DIRECT_BTL_IDX_VALUE_NAME = "btl_idx";

	protected static readonly string DIRECT_PROGRESS_VALUE_NAME = "progress";

	protected static readonly string DIRECT_COMEBACK_BTL_IDX_VALUE_NAME = "comeback_btl_idx";

	protected static readonly string DIRECT_COMEBACK_PROGRESS_VALUE_NAME = "comeback_progress";

	/// <summary>
	/// This name and the following VALUE_NAME strings are variable names given to
	/// Scriptor.setValue, as cbBattleEndDirectEnd does with camera, map, nextbattle_type,
	/// enemy_is_boss and enemy_boss_obj.
	/// </summary>
	protected static readonly string DIRECT_CAMERA_VALUE_NAME = "camera";

	protected static readonly string DIRECT_MAP_VALUE_NAME = "map";

	protected static readonly string DIRECT_SYSMSG_VALUE_NAME = "sysmsg";

	protected static readonly string DIRECT_BATTLE_UI_VALUE_NAME = "btl_ui";

	protected static readonly string DIRECT_IS_SOLO_VALUE_NAME = "is_solo";

	protected static readonly string DIRECT_IS_2D_VALUE_NAME = "is_2d";

	protected static readonly string DIRECT_IS_DIRECTION_EASY_VALUE_NAME = "is_direction_easy";

	protected static readonly string DIRECT_NEXTBATTLE_TYPE_VALUE_NAME = "nextbattle_type";

	protected static readonly string DIRECT_IS_FIRST_TURN_VALUE_NAME = "is_first_turn";

	protected static readonly string DIRECT_TURN_NUM_VALUE_NAME = "turn_num";

	protected static readonly string DIRECT_TURN_LIMIT_NUM_VALUE_NAME = "turn_limit_num";

	protected static readonly string DIRECT_COST_HEAL_VALUE_NAME = "cost_heal";

	protected static readonly string DIRECT_COST_ADD_VALUE_NAME = "cost_add";

	protected static readonly string DIRECT_SHUFFLE_VALUE_NAME = "shuffle";

	protected static readonly string DIRECT_MEMBER_TYPE_VALUE_NAME = "member_type";

	protected static readonly string DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME = "owner_member_type";

	protected static readonly string DIRECT_HAND_VALUE_NAME = "hand";

	protected static readonly string DIRECT_HAND_IDX_VALUE_NAME = "hand_idx";

	protected static readonly string DIRECT_HAND_ICON_VALUE_NAME = "hand_icon";

	protected static readonly string DIRECT_CARD_ICON_VALUE_NAME = "card_icon";

	protected static readonly string DIRECT_HOLD_BTN_VALUE_NAME = "hold_btn";

	protected static readonly string DIRECT_TARGET_IDX_VALUE_NAME = "target_idx";

	protected static readonly string DIRECT_TARGET_RESULTCMD_VALUE_NAME = "target_resultcmd";

	protected static readonly string DIRECT_TARGET_ROLE_IDX_VALUE_NAME = "target_role_idx";

	protected static readonly string DIRECT_TARGET_NAME_VALUE_NAME = "target_name";

	protected static readonly string DIRECT_DISP_POS_VALUE_NAME = "disp_pos";

	protected static readonly string DIRECT_IS_SELF_VALUE_NAME = "is_self";

	protected static readonly string DIRECT_IS_HELP_VALUE_NAME = "is_help";

	protected static readonly string DIRECT_IS_SKILL_VALUE_NAME = "is_skill";

	protected static readonly string DIRECT_IS_DISPMSG_VALUE_NAME = "is_dispmsg";

	protected static readonly string DIRECT_IS_IGNORE_DISPMSG_VALUE_NAME = "is_ignore_dispmsg";

	protected static readonly string DIRECT_ROLE_ID_VALUE_NAME = "role_id";

	protected static readonly string DIRECT_IS_PLAY_HIT_FX_VALUE_NAME = "is_play_hit_fx";

	protected static readonly string DIRECT_CHAIN_NUM_VALUE_NAME = "chain_num";

	protected static readonly string DIRECT_IS_BOOST_VALUE_NAME = "is_boost";

	protected static readonly string DIRECT_IS_COUNTER_VALUE_NAME = "is_counter";

	protected static readonly string DIRECT_DAMAGE_VALUE_NAME = "damage";

	protected static readonly string DIRECT_HEAL_VALUE_NAME = "heal";

	protected static readonly string DIRECT_BUFF_STATUS_FLAGS_VALUE_NAME = "buff_status_flags";

	protected static readonly string DIRECT_BUFF_STATUS_MSG_VALUE_NAME = "buff_status_msg";

	protected static readonly string DIRECT_BUFF_ATTR_FLAGS_VALUE_NAME = "buff_attr_flags";

	protected static readonly string DIRECT_BUFF_ATTR_MSG_VALUE_NAME = "buff_attr_msg";

	/// <summary>
	/// Two-digit padding: an index of 5 gives "buff_param05", and the message format below gives
	/// "buff_param05_msg".
	/// </summary>
	protected static readonly string DIRECT_BUFF_PARAM_VALUE_NAME_FMT = "buff_param{0:d2}";

	protected static readonly string DIRECT_BUFF_PARAM_MSG_VALUE_NAME_FMT = "buff_param{0:d2}_msg";

	protected static readonly string DIRECT_BUFF_MSG_IDX_VALUE_NAME = "buff_msg_idx";

	protected static readonly string DIRECT_HP_VALUE_NAME = "hp";

	protected static readonly string DIRECT_ATTR_VALUE_NAME = "attr";

	protected static readonly string DIRECT_ATTR_RATE_VALUE_NAME = "attr_rate";

	protected static readonly string DIRECT_CRITICAL_VALUE_NAME = "critical";

	protected static readonly string DIRECT_CARD_ID_VALUE_NAME = "card_id";

	protected static readonly string DIRECT_BUDDY_ID_VALUE_NAME = "buddy_id";

	protected static readonly string DIRECT_CARD_NAME_VALUE_NAME = "card_name";

	protected static readonly string DIRECT_CARD_TYPE_VALUE_NAME = "card_type";

	protected static readonly string DIRECT_SPHR_ID_VALUE_NAME = "sphr_id";

	protected static readonly string DIRECT_SPHR_NAME_VALUE_NAME = "sphr_name";

	protected static readonly string DIRECT_SPHR_SLOT_VALUE_NAME = "sphr_slot";

	protected static readonly string DIRECT_SKILL_ID_VALUE_NAME = "skill_id";

	protected static readonly string DIRECT_SKILL_MAT_VALUE_NAME = "skill_mat";

	protected static readonly string DIRECT_SKILL_INVOKEWORD_VALUE_NAME = "skill_invokeword";

	protected static readonly string DIRECT_SKILL_INVOKEVOICE_ID_VALUE_NAME = "skill_invokevoice_id";

	protected static readonly string DIRECT_SKILL_NAME_VALUE_NAME = "skill_name";

	protected static readonly string DIRECT_SKILL_SUBNAME_VALUE_NAME = "skill_subname";

	protected static readonly string DIRECT_SKILL_LV_VALUE_NAME = "skill_lv";

	protected static readonly string DIRECT_SKILL_TARGET_VALUE_NAME = "skill_target";

	protected static readonly string DIRECT_SKILL_ATTR_VALUE_NAME = "skill_attr";

	protected static readonly string DIRECT_SKILL_TYPE_VALUE_NAME = "skill_type";

	protected static readonly string DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME = "skill_physics_type";

	protected static readonly string DIRECT_POWER_VALUE_NAME = "power";

	protected static readonly string DIRECT_CUTIN_KIND_VALUE_NAME = "cutin_kind";

	protected static readonly string DIRECT_DROP_VALUE_NAME = "drop";

	protected static readonly string DIRECT_DROP_CARD_VALUE_NAME = "drop_card";

	protected static readonly string DIRECT_CARD_RARITYRANK_VALUE_NAME = "card_rarityrank";

	protected static readonly string DIRECT_PLAYER_PANEL_VALUE_NAME = "player_panel";

	protected static readonly string DIRECT_PLAYER_FACE_VALUE_NAME = "player_face";

	protected static readonly string DIRECT_PLAYER_ARTHUR_TYPE_NAME = "player_arthur_type";

	protected static readonly string DIRECT_ENEMY_IS_BOSS_VALUE_NAME = "enemy_is_boss";

	protected static readonly string DIRECT_ENEMY_TARGET_POS_VALUE_NAME = "enemy_tgt_pos";

	protected static readonly string DIRECT_ENEMY_BOSS_OBJ_VALUE_NAME = "enemy_boss_obj";

	protected static readonly string DIRECT_COSTUME_ID_NAME = "costume_id";

	protected static readonly string DIRECT_BTL_END_MSG_VALUE_NAME = "btl_end_msg";

	protected static readonly string DIRECT_MOVIE_NAME_VALUE_NAME = "movie_name";

	protected static readonly string DIRECT_IS_BURST_SKILL_EFFECT_VALUE_NAME = "is_burst_skill_effect";

	protected static readonly string DIRECT_IS_BURST_SKILL_VALUE_NAME = "is_burst_skill";

	protected static readonly string DIRECT_IS_BURST_VALUE_NAME = "is_burst";

	protected static readonly string DIRECT_IS_BURST_CHANGE_MODEL_VALUE_NAME = "is_burst_change_model";

	protected static readonly string DIRECT_BURST_COSTUME_ID_VALUE_NAME = "burst_costume_id";

	protected static readonly string DIRECT_BURST_DECK_LEADER_ID_VALUE_NAME = "burst_deck_leader_id";

	protected static readonly string DIRECT_BURST_DECK_SUB_ID_1_VALUE_NAME = "burst_deck_sub_id1";

	protected static readonly string DIRECT_BURST_DECK_SUB_ID_2_VALUE_NAME = "burst_deck_sub_id2";

	protected static readonly string DIRECT_BURST_DECK_SUB_ID_3_VALUE_NAME = "burst_deck_sub_id3";

	protected static readonly string DIRECT_BURST_DECK_SUB_ID_4_VALUE_NAME = "burst_deck_sub_id4";

	protected static readonly string DIRECT_GAUGE_ADD_TYPE_VALUE_NAME = "burst_gauge_add_type";

	protected static readonly string DIRECT_SKILL_ROLE_KIND_MSG_VALUE_NAME = "skill_role_kind_msg";

	protected static readonly string ENHP_IN00_ANIM_NAME = "Battle_EnHp_In_00";

	protected static readonly string ENHPL_IN00_ANIM_NAME = "Battle_EnHpL_In_00";

	/// <summary>
	/// Mode-specific extension created by initialize; it stays null for modes without a case there.
	/// </summary>
	protected BattleDirectionExtendBase m_extend_direction;

	public BattleDirectionExtendBase extendDirection
	{
		get { return this.m_extend_direction; }
	}

	protected BattleDirectionBase.STEP m_step;

	protected List<string> m_head_path_list = new List<string>();

	protected GameObject m_battle_ui;

	/// <summary>
	/// Scripts that are currently playing; isDirect reads its count, and the end callbacks remove
	/// their own script.
	/// </summary>
	protected List<ScriptorBase> m_direct_list = new List<ScriptorBase>();

	private WaitCallbacksBase waitCallbacks;

	/// <summary>
	/// Commands queued for later playback. When a group counts as a result-command group, it and
	/// everything after it go to the postponed list instead, until that list is empty again.
	/// </summary>
	protected List<ResultCmdGroup> m_rescmdgrp_list = new List<ResultCmdGroup>();

	protected List<ResultCmdGroup> m_postpone_rescmdgrp_list = new List<ResultCmdGroup>();

	/// <summary>
	/// -1 is the value release resets it to.
	/// </summary>
	protected int m_bgm_id = -1;

	protected bool m_is_play_hit_fx;

	/// <summary>
	/// While set, every result notification is dropped before splitting or queueing.
	/// </summary>
	protected bool m_is_directskip;

	protected TouchScreen m_touch_screen;

	/// <summary>
	/// Starts true and is recomputed from the battle mode by each initialize.
	/// </summary>
	protected bool m_is_solo = true;

	private bool m_is_2DBossBattle_Appear_Phase;

	private bool m_is_2DBossBattle_Sp_Turn_Phase;

	private bool m_IsBattleLoseEnd_Waiting;

	private bool m_IsInputSkillUsePhase;

	private bool m_IsInputCardShufflePhase;

	/// <summary>
	/// Created with the instance; release does not replace it.
	/// </summary>
	protected BattleDirectionBase.SkillDirection m_skilldirection = new BattleDirectionBase.SkillDirection();
}

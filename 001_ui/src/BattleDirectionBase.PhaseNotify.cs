/*
 * Turns battle-flow notifications into UI updates and scripted presentation sequences. Most phase
 * notifications set m_step, refresh the singleton UI sets, load a Scriptor from a fixed path,
 * register named signal callbacks and start it with cbActionDirectEnd (or cbChargeDirectEnd) as
 * its end callback. Phases that have no script, or whose optional script fails to load, call
 * cbActionDirectEnd(null) themselves so the flow still reports an end. Many notifications only
 * forward to m_extend_direction when one is set. The notifySignal* methods are called back by
 * running scripts and exchange data with them through named script variables, writing -1 when
 * there is no target.
 */
using UnityEngine;

public abstract partial class BattleDirectionBase
{
	public virtual void notifyTurnPhase()
	{
		// Clears battle memory and runs turnphase before any UI refresh or script load.
		TSingleton<battle.BattleMgr>.Instance.clearMemory();
		this.turnphase();
		Scriptor scriptorDraw = null;
		// Hand, buddy and cost UI are refreshed only once gameStart is true, so a turn phase
		// entered before the game has started leaves them as they are.
		if (TSingleton<battle.BattleParamMgr>.Instance.gameStart)
		{
			TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.setHandSlots(ui.battle.HandSlotSet.TARGET.ALL);
			TMonoBehaviourSingleton<ui.battle.BuddySlotSet>.Instance.set();
			TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.updateCost();
		}
		this.loadScriptor(out scriptorDraw, DIRECT_TURNPHASE_FILE_PATH, null);
		scriptorDraw.AddSignalFunc("InUI", new ScriptorBase.SignalFunc(this.notifySignalInUI));
		scriptorDraw.AddSignalFunc("ShowEnemyUI", new ScriptorBase.SignalFunc(this.notifySignalShowEnemyUI));
		// The script receives 1 when gameStart is true and 0 otherwise.
		scriptorDraw.setValue(DIRECT_IS_FIRST_TURN_VALUE_NAME, new ScriptorVariableInt((!TSingleton<battle.BattleParamMgr>.Instance.gameStart) ? 0 : 1));
		this.m_direct_list.Add(scriptorDraw);
		scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		// The extension is handed the same script instance that was just started.
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyTurnPhase(scriptorDraw);
		}
	}

	public virtual void notifyTurnPhaseEnd()
	{
		// No script runs here: the step is set and the end is reported at once through
		// cbActionDirectEnd with a null script.
		this.m_step = BattleDirectionBase.STEP.TURN_PHASE_END;
		this.cbActionDirectEnd(null);
	}

	public virtual void notifyChargeDirection()
	{
		// Both global visibility flags are raised before the charge script starts. Its end goes to
		// cbChargeDirectEnd rather than cbActionDirectEnd.
		this.m_step = BattleDirectionBase.STEP.CHARGE;
		ui.battle.Enemy.m_globalVisible = true;
		ui.battle.EnemySet.m_globalVisible = true;
		Scriptor scriptorDraw = null;
		this.loadScriptor(out scriptorDraw, DIRECT_CHARGE_FILE_PATH, null);
		// The script's "EnemyCharge" signal lands in notifySignalEnemyCharge, which reads and
		// rewrites the target index variable.
		scriptorDraw.AddSignalFunc("EnemyCharge", new ScriptorBase.SignalFunc(this.notifySignalEnemyCharge));
		this.m_direct_list.Add(scriptorDraw);
		scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbChargeDirectEnd));
	}

	public virtual void notifyUserPhase()
	{
		this.m_step = BattleDirectionBase.STEP.USER_PHASE_START;
		// Closes any open continue UI before the hand slots and the hands on the Arthur panel set
		// and the enemy set are reset for the new user phase.
		this.closeContinue();
		TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.setHandSlots(ui.battle.HandSlotSet.TARGET.ALL);
		TMonoBehaviourSingleton<ui.battle.BuddySlotSet>.Instance.set();
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.resetHand();
		TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.resetHand();
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyUserPhase();
		// The hint manager is null-checked here, while the other singletons are used directly.
		if (TSingleton<battle.BattleHintMgr>.Instance != null)
		{
			TSingleton<battle.BattleHintMgr>.Instance.notifyUserPhase();
		}
		Scriptor scriptorDraw = null;
		this.loadScriptor(out scriptorDraw, DIRECT_USERPHASE_FILE_PATH, null);
		// The hand set is not shown by this method; the script shows it when it raises
		// "ShowHandSet".
		scriptorDraw.AddSignalFunc("ShowHandSet", new ScriptorBase.SignalFunc(this.notifySignalShowHandSet));
		this.m_direct_list.Add(scriptorDraw);
		scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyUserPhase(scriptorDraw);
		}
	}

	public virtual void notifyInputStart()
	{
		this.inputStart();
		Scriptor scriptorDraw = null;
		// The input-start script is optional. When loadScriptor returns false, nothing further
		// happens and no end callback is raised. When it loads, it is started without being added
		// to m_direct_list.
		if (this.loadScriptor(out scriptorDraw, DIRECT_INPUTSTART_FILE_PATH, null))
		{
			scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		}
	}

	public virtual void notifyInputEnd()
	{
		this.inputEnd();
		Scriptor scriptorDraw = null;
		// Also optional and silent on failure. Here the script is started first and only then
		// added to m_direct_list.
		if (this.loadScriptor(out scriptorDraw, DIRECT_INPUTEND_FILE_PATH, null))
		{
			scriptorDraw.AddSignalFunc("HideHandSet", new ScriptorBase.SignalFunc(this.notifySignalHideHandSet));
			scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
			this.m_direct_list.Add(scriptorDraw);
		}
	}

	/// <summary>
	/// This and the similar pass-throughs below do nothing when m_extend_direction is null.
	/// </summary>
	public void notifyCardPlay()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyCardPlay();
		}
	}

	public void notifyCardPlayAuto()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyCardPlayAuto();
		}
	}

	public void notifyCardPlayPlan()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyCardPlayPlan();
		}
	}

	public void notifyOperateModeChange()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyOperateModeChange();
		}
	}

	public void notifyPlayerChange()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyPlayerChange();
		}
	}

	public void notifyUpDownHandSlotSet()
	{
		// Both the hand slot set and the enemy set are updated whether or not an extension exists.
		TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.notifyUpDownHandSlotSet();
		TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyUpDownHandSlotSet();
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyUpDownHandSlotSet();
		}
	}

	public void notifyBurstSkillExec()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyBurstSkillExec();
		}
	}

	public void notifyCardPlayDirection()
	{
		TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.notifyCardPlayDirection();
	}

	public virtual void notifyUserAttack()
	{
		// Sets the attack step and clears battle memory before the panels, skill info, hint
		// manager and sphere window are told about the attack.
		this.m_step = BattleDirectionBase.STEP.USER_PHASE_ATTACK;
		TSingleton<battle.BattleMgr>.Instance.clearMemory();
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyUserAttack();
		TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyUserAttack();
		TSingleton<ui.battle.SkillInfoPanelMgr>.Instance.notifyUserAttack();
		if (TSingleton<battle.BattleHintMgr>.Instance != null)
		{
			TSingleton<battle.BattleHintMgr>.Instance.notifyUserAttack();
		}
		TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.Instance.notifyUserAttack();
		Scriptor scriptorDraw = null;
		// If the attack script does not load, no end callback is raised from here.
		if (this.loadScriptor(out scriptorDraw, DIRECT_USERATTACK_FILE_PATH, null))
		{
			this.m_direct_list.Add(scriptorDraw);
			scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		}
		if (this.m_extend_direction != null)
		{
			// The extension is called whether or not loading succeeded, with whatever loadScriptor
			// left in scriptorDraw.
			this.m_extend_direction.notifyUserAttack(scriptorDraw);
		}
	}

	public virtual void notifyUserPhaseEnd()
	{
		this.m_step = BattleDirectionBase.STEP.USER_PHASE_END;
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyUserPhaseEnd();
		TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.Instance.notifyUserPhaseEnd();
		// The resurrect timing flag is cleared when the user phase ends; notifyEnemyPhaseEnd does
		// the same for the enemy side.
		TSingleton<battle.BattleMgr>.Instance.isResurrectTiming = false;
		Scriptor scriptorDraw = null;
		if (this.loadScriptor(out scriptorDraw, DIRECT_USERPHASEEND_FILE_PATH, null))
		{
			this.m_direct_list.Add(scriptorDraw);
			scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		}
		else
		{
			// Without an end script, the end is reported synchronously so the flow does not wait
			// on a script that never started.
			this.cbActionDirectEnd(null);
		}
	}

	public virtual void notifyChaliceSphrExecUserPhase()
	{
		// No script runs: the step is set, the Arthur panel set is notified and the end is
		// reported at once. The three methods that follow work the same way.
		this.m_step = BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_USER_PHASE_START;
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyChaliceSphrExecUserPhase();
		this.cbActionDirectEnd(null);
	}

	public virtual void notifyChaliceSphrExecUserPhaseEnd()
	{
		this.m_step = BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_USER_PHASE_END;
		TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.Instance.notifyChaliceSphrExecUserPhaseEnd();
		this.cbActionDirectEnd(null);
	}

	public virtual void notifyEnemyPhase()
	{
		this.m_step = BattleDirectionBase.STEP.ENEMY_PHASE_START;
		Scriptor scriptorDraw = null;
		// If the script is missing, cbActionDirectEnd runs synchronously, before the extension is
		// notified below.
		if (this.loadScriptor(out scriptorDraw, DIRECT_ENEMYPHASE_FILE_PATH, null))
		{
			this.m_direct_list.Add(scriptorDraw);
			scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		}
		else
		{
			this.cbActionDirectEnd(null);
		}
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyEnemyPhase();
		}
	}

	public virtual void notifyEnemyAttack()
	{
		// Unlike the other phase notifications here, this neither starts a script nor calls
		// cbActionDirectEnd. It only sets the step, clears memory and notifies the Arthur panel
		// set and the sphere window.
		this.m_step = BattleDirectionBase.STEP.ENEMY_PHASE_ATTACK;
		TSingleton<battle.BattleMgr>.Instance.clearMemory();
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyEnemyAttack();
		TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.Instance.notifyEnemyAttack();
	}

	public virtual void notifyEnemyPhaseEnd()
	{
		// Mirrors notifyUserPhaseEnd for the enemy side: it notifies the panels, clears resurrect
		// timing and either runs the end script or reports the end directly.
		this.m_step = BattleDirectionBase.STEP.ENEMY_PHASE_END;
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyEnemyPhaseEnd();
		TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.Instance.notifyEnemyPhaseEnd();
		TSingleton<battle.BattleMgr>.Instance.isResurrectTiming = false;
		Scriptor scriptorDraw = null;
		if (this.loadScriptor(out scriptorDraw, DIRECT_ENEMYPHASEEND_FILE_PATH, null))
		{
			this.m_direct_list.Add(scriptorDraw);
			scriptorDraw.start(false, new ScriptorBase.EndFunc(this.cbActionDirectEnd));
		}
		else
		{
			this.cbActionDirectEnd(null);
		}
	}

	public virtual void notifyChaliceSphrExecEnemyPhase()
	{
		this.m_step = BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_START;
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyChaliceSphrExecEnemyPhase();
		this.cbActionDirectEnd(null);
	}

	public virtual void notifyChaliceSphrExecEnemyPhaseEnd()
	{
		this.m_step = BattleDirectionBase.STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_END;
		TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.Instance.notifyChaliceSphrExecEnemyPhaseEnd();
		this.cbActionDirectEnd(null);
	}

	public virtual void notifyContinue()
	{
		// Opens the continue UI and reports no end here. The end is reported by notifyContinueEnd,
		// and the UI is closed again by notifyUserPhase or notifyDisconnect.
		this.m_step = BattleDirectionBase.STEP.CONTINUE_PHASE;
		this.openContinue();
	}

	public virtual void notifyContinueEnd()
	{
		this.m_step = BattleDirectionBase.STEP.CONTINUE_PHASE_END;
		this.cbActionDirectEnd(null);
	}

	public virtual void notifyDisconnect()
	{
		this.m_step = BattleDirectionBase.STEP.DISCONNECT;
		// The continue UI is closed and the buddy slots are told of the disconnect, but no end
		// callback is raised.
		this.closeContinue();
		TMonoBehaviourSingleton<ui.battle.BuddySlotSet>.Instance.notifyDisconnect();
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyDisconnect();
		}
	}

	public virtual void notifyComebackResult()
	{
		this.m_step = BattleDirectionBase.STEP.COMEBACK_WAIT;
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyComebackResult();
		}
	}

	public virtual void notifyRoomComeback()
	{
		this.m_step = BattleDirectionBase.STEP.COMEBACK_EXEC;
		Scriptor scriptorDraw = null;
		// When the script loads, it is given the battle UI object, the battle mode, the current
		// battle index and progress, and the comeback index and progress. It starts with a null
		// end callback and is not added to m_direct_list, so its end does not pass through
		// cbActionDirectEnd.
		if (this.loadScriptor(out scriptorDraw, DIRECT_COMEBACK_FILE_PATH, null))
		{
			scriptorDraw.AddSignalFunc("InUI", new ScriptorBase.SignalFunc(this.notifySignalInUI));
			scriptorDraw.setValue(DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject(this.m_battle_ui, false));
			scriptorDraw.setValue(DIRECT_BTL_MODE_VALUE_NAME, new ScriptorVariableInt((int)TSingleton<battle.BattleMgr>.Instance.battleMode));
			scriptorDraw.setValue(DIRECT_BTL_IDX_VALUE_NAME, new ScriptorVariableInt(TSingleton<battle.BattleMgr>.Instance.battleFunction.BattleIdx));
			scriptorDraw.setValue(DIRECT_PROGRESS_VALUE_NAME, new ScriptorVariableInt(TSingleton<battle.BattleMgr>.Instance.battleFunction.Progress));
			scriptorDraw.setValue(DIRECT_COMEBACK_BTL_IDX_VALUE_NAME, new ScriptorVariableInt(TSingleton<battle.BattleMgr>.Instance.comebackBattleIdx));
			scriptorDraw.setValue(DIRECT_COMEBACK_PROGRESS_VALUE_NAME, new ScriptorVariableInt(TSingleton<battle.BattleMgr>.Instance.comebackBattleProgress));
			scriptorDraw.start(false, null);
		}
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyRoomComeback();
		}
	}

	public virtual void notifyComebackFailed()
	{
		this.m_step = BattleDirectionBase.STEP.COMEBACK_FAILED;
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyComebackFailed();
		}
	}

	public virtual void notifyReadyToComeback()
	{
		this.m_step = BattleDirectionBase.STEP.COMEBACK_READY;
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyReadyToComeback();
		}
	}

	public virtual void notifyPreExecComeback()
	{
		// Runs the battle-start handling, activates the battle UI, then clears gameStart. Because
		// the flag is cleared after notifyBattleStart, it overwrites whatever that call left in
		// it, so the next notifyTurnPhase skips the hand, buddy and cost refresh and passes 0 to
		// its script.
		this.notifyBattleStart();
		this.m_battle_ui.SetActive(true);
		TSingleton<battle.BattleParamMgr>.Instance.gameStart = false;
		this.showUI(true);
	}

	public virtual void notifyOpenSynchroWait()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyOpenSynchroWait();
		}
	}

	public virtual void notifyCloseSynchroWait()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyCloseSynchroWait();
		}
	}

	public virtual void notifyOpenComeback()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyOpenComeback();
		}
	}

	public virtual void notifyCloseComeback()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyCloseComeback();
		}
	}

	public virtual void notifyArthurSelectEnd()
	{
		// The hand slots are switched to IN mode and their selection refreshed only when
		// changePlayerSelectEnd returns 0. The extension is notified in every case.
		if (TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.changePlayerSelectEnd() == 0)
		{
			TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.setMode(ui.battle.HandSlotSet.MODE.IN);
			TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.updateHandSelect();
		}
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyArthurSelectEnd();
		}
	}

	public virtual void notifyLimitTime()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyLimitTime();
		}
	}

	public virtual void notifySelectArthurTimerStart()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifySelectArthurTimerStart();
		}
	}

	public virtual void notifySelectArthurTimerEnd()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifySelectArthurTimerEnd();
		}
	}

	public virtual void notifyGimmickPreview()
	{
		if (this.m_extend_direction != null)
		{
			// The base has no data for the gimmick notifications, so it passes null and 0 to the
			// extension's parameters; the methods below do the same.
			this.m_extend_direction.notifyGimmickPreview(null, 0);
		}
	}

	public virtual void notifyGimmickPhase()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyGimmickPhase(null, 0);
		}
	}

	public virtual void notifyGimmickPhaseEnd()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyGimmickPhaseEnd(null);
		}
	}

	public virtual void notifyGimmickFix()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyGimmickFix(null, 0);
		}
	}

	public virtual void notifyRaceMessage()
	{
		if (this.m_extend_direction != null)
		{
			this.m_extend_direction.notifyRaceMessage(null);
		}
	}

	/// <summary>
	/// Signal handlers: a running script calls these by the name registered with AddSignalFunc and
	/// passes itself as the argument.
	/// </summary>
	public void notifySignalInUI(ScriptorBase a)
	{
		this.inoutUI(true);
	}

	public void notifySignalOutUI(ScriptorBase a)
	{
		this.inoutUI(false);
	}

	/// <summary>
	/// Fast-slides the UI in and, if the enemy set reports an entry target, plays that enemy's
	/// entry and writes its target_index into the script. Otherwise it writes -1.
	/// </summary>
	public void notifySignalEnemyEntry(ScriptorBase a)
	{
		ui.battle.Enemy entryTarget = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEntryTarget();
		this.fastInOutUI(true);
		if (null == entryTarget)
		{
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		}
		else
		{
			entryTarget.directEntry();
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(entryTarget.target_index));
		}
	}

	/// <summary>
	/// Same logic as notifySignalEnemyEntry, but virtual so that derived directions can override
	/// it.
	/// </summary>
	public virtual void notifySignalFastEnemyEntry(ScriptorBase a)
	{
		ui.battle.Enemy entryTarget = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEntryTarget();
		this.fastInOutUI(true);
		if (null == entryTarget)
		{
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		}
		else
		{
			entryTarget.directEntry();
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(entryTarget.target_index));
		}
	}

	public virtual void notifySignalShowEnemyUI(ScriptorBase a)
	{
		// Activates every enemy and restarts its HP set animation. Stop comes before Play so a
		// clip already running starts over from the beginning.
		for (int i = 0; i < TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.enemyList.Count; i++)
		{
			ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.enemyList[i];
			enemy.gameObject.SetActive(true);
			if (null != enemy.hpset)
			{
				enemy.hpset.gameObject.SetActive(true);
				if (enemy.is_boss)
				{
					enemy.hpset.GetComponent<Animation>().Stop();
					// Bosses play a named clip chosen by dualMode, while other enemies play their
					// default clip.
					enemy.hpset.GetComponent<Animation>().Play((!enemy.dualMode) ? BattleDirectionBase.ENHP_IN00_ANIM_NAME : BattleDirectionBase.ENHPL_IN00_ANIM_NAME);
				}
				else
				{
					enemy.hpset.GetComponent<Animation>().Stop();
					enemy.hpset.GetComponent<Animation>().Play();
				}
			}
		}
	}

	public void notifySignalEnemyCharge(ScriptorBase a)
	{
		// Reads the target index written by the charge script. If the variable is absent, or the
		// index is out of range, or the slot holds null, the handler writes -1 and raises both
		// global visibility flags.
		ScriptorVariableInt targetIdxValue = a.getValue<global::ScriptorVariableInt>(DIRECT_TARGET_IDX_VALUE_NAME);
		if (null == targetIdxValue)
		{
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
			ui.battle.Enemy.m_globalVisible = true;
			ui.battle.EnemySet.m_globalVisible = true;
		}
		else
		{
			int targetIdx = targetIdxValue.getInt();
			if (targetIdx >= 0 && targetIdx < TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.enemyList.Count)
			{
				ui.battle.Enemy enemy = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.enemyList[targetIdx];
				if (null != enemy)
				{
					// Example: the script passes 2 and enemyList[2] has target_index 2. If
					// directCharge returns null, the script receives 3; if it returns an object,
					// the script receives -1. The early return skips the fallback below.
					bool charged = enemy.directCharge() != null;
					a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt((!charged) ? (enemy.target_index + 1) : -1));
					return;
				}
			}
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
			ui.battle.Enemy.m_globalVisible = true;
			ui.battle.EnemySet.m_globalVisible = true;
		}
	}

	public void notifySignalInput(ScriptorBase a)
	{
		this.input();
	}

	public void notifySignalShowHandSet(ScriptorBase a)
	{
		this.showHandSet(true);
	}

	public void notifySignalHideHandSet(ScriptorBase a)
	{
		this.showHandSet(false);
	}

	public void notifySignalCostHeal(ScriptorBase a)
	{
		// Writes 1 when playCostHeal returns true and 0 otherwise; notifySignalCostAdd does the
		// same for playCostAdd.
		a.setValue(DIRECT_COST_HEAL_VALUE_NAME, new ScriptorVariableInt((!TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.playCostHeal()) ? 0 : 1));
	}

	public void notifySignalCostAdd(ScriptorBase a)
	{
		a.setValue(DIRECT_COST_ADD_VALUE_NAME, new ScriptorVariableInt((!TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.playCostAdd()) ? 0 : 1));
	}

	public void notifySignalDraw(ScriptorBase a)
	{
		// -1 is written first, so the calling script still sees -1 when there is no draw target or
		// the draw script fails to load.
		a.setValue(DIRECT_HAND_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		ui.battle.HandSlot handSlotFromDrawTarget = TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.getHandSlotFromDrawTarget();
		if (null != handSlotFromDrawTarget)
		{
			// The draw target's slot is un-hidden and refreshed before its own draw script is
			// loaded.
			handSlotFromDrawTarget.drawHide = false;
			handSlotFromDrawTarget.set();
			string drawFilePath = DIRECT_DRAW_FILE_PATH;
			Scriptor scriptorDraw = null;
			if (this.loadScriptor(out scriptorDraw, drawFilePath, null))
			{
				int rarityRank = 0;
				if (handSlotFromDrawTarget.hand.cardDefine != null)
				{
					// Rarity maps to a rank: NORMAL, HIGHNORMAL and RARE give 0, SUPERRARE gives
					// 1, ULTRARARE gives 2, MILLIONRARE and EXRARE give 3. Any other value, or a
					// null cardDefine, leaves 0.
					switch ((RARITY)handSlotFromDrawTarget.hand.cardDefine.rarity)
					{
					case RARITY.NORMAL:
					case RARITY.HIGHNORMAL:
					case RARITY.RARE:
						rarityRank = 0;
						break;
					case RARITY.SUPERRARE:
						rarityRank = 1;
						break;
					case RARITY.ULTRARARE:
						rarityRank = 2;
						break;
					case RARITY.MILLIONRARE:
					case RARITY.EXRARE:
						rarityRank = 3;
						break;
					}
				}
				// The hand object is deactivated before it is passed to the draw script.
				handSlotFromDrawTarget.hand.gameObject.SetActive(false);
				scriptorDraw.setValue(DIRECT_HAND_VALUE_NAME, new ScriptorVariableGameObject(handSlotFromDrawTarget.hand.gameObject, false));
				scriptorDraw.setValue(DIRECT_HAND_IDX_VALUE_NAME, new ScriptorVariableInt(handSlotFromDrawTarget.index));
				scriptorDraw.setValue(DIRECT_CARD_RARITYRANK_VALUE_NAME, new ScriptorVariableInt(rarityRank));
				// The draw script starts with no end callback and is not added to m_direct_list.
				// The slot index is then written back to the calling script as well.
				scriptorDraw.start(false, null);
				a.setValue(DIRECT_HAND_IDX_VALUE_NAME, new ScriptorVariableInt(handSlotFromDrawTarget.index));
			}
		}
	}

	public void notifySignalUpdateHoldUI(ScriptorBase a)
	{
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.updateHoldUI();
	}

	public void notifySignalGetResultCmdTarget(ScriptorBase a)
	{
		// The target index and the result command name are required; the role index is optional.
		// If either required value is missing, or the index is negative, both the result-command
		// index and the target index are set to -1.
		ScriptorVariableInt targetIdxValue = a.getValue<global::ScriptorVariableInt>(DIRECT_TARGET_IDX_VALUE_NAME);
		ScriptorVariableString resultCmdValue = a.getValue<global::ScriptorVariableString>(DIRECT_TARGET_RESULTCMD_VALUE_NAME);
		ScriptorVariableInt roleIdxValue = a.getValue<global::ScriptorVariableInt>(DIRECT_TARGET_ROLE_IDX_VALUE_NAME);
		if (null == targetIdxValue || null == resultCmdValue)
		{
			a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
			a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
		}
		else
		{
			int targetIdx = targetIdxValue.getInt();
			if (targetIdx >= 0)
			{
				// The command name is parsed into BATTLE5_RESULT_CMD, with ERR used when parsing
				// fails.
				BATTLE5_RESULT_CMD resultCmdType = Global.parseEnum<BATTLE5_RESULT_CMD>(resultCmdValue.getString(), BATTLE5_RESULT_CMD.ERR);
				global::ScriptorVariableResultCmd scriptorVariableResultCmd = null;
				int idx = -1;
				BATTLE5_MEMBER_TYPE memberType = BATTLE5_MEMBER_TYPE.NONE;
				BATTLE5_CARD_TYPE cardType = BATTLE5_CARD_TYPE.NONE;
				BATTLE5_SPHR_SLOT sphrSlot = BATTLE5_SPHR_SLOT.NONE;
				// Only group-child commands are looked up. For any other command, memberType stays
				// NONE and the branches below decide on that value.
				if (battle.BattleDefs.isResultCmdGroupChild(resultCmdType))
				{
					// When the script supplies no role index, -1 is passed as the group index.
					int group_idx = -1;
					if (null != roleIdxValue)
					{
						group_idx = roleIdxValue.getInt();
					}
					// getScriptorVaribleResultCmd also fills idx through ref. A null result ends
					// the handler with both indices set to -1.
					scriptorVariableResultCmd = this.getScriptorVaribleResultCmd(ref idx, a, resultCmdType, targetIdx, group_idx);
					if (null == scriptorVariableResultCmd)
					{
						a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
						a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
						return;
					}
					battle.ResultCmd resultCmd = scriptorVariableResultCmd.getResultCmd();
					// Element 0 of the result command gives the member type. For CARD_BUFF aimed
					// at a player member, element 2 is read as the card type.
					memberType = battle.BattleDefs.cnvMemberType(resultCmd[0]);
					if (resultCmdType == BATTLE5_RESULT_CMD.CARD_BUFF)
					{
						if (battle.BattleDefs.isPlayerMemberType(memberType))
						{
							cardType = (BATTLE5_CARD_TYPE)resultCmd[2];
						}
					}
				}
				if (battle.BattleDefs.isUserMember(memberType))
				{
					// A user member needs a matching Arthur panel; without one, both indices
					// become -1 and the handler returns.
					ui.battle.ArthurPanelBase arthurPanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.getArthurPanel(memberType);
					if (null == arthurPanel)
					{
						a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
						a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
						return;
					}
					a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
					if (cardType != BATTLE5_CARD_TYPE.NONE || sphrSlot != BATTLE5_SPHR_SLOT.NONE)
					{
						ui.common.BattleCardIcon battleCardIcon = null;
						BattleDirectionBase.STEP step = this.m_step;
						// During the three input steps, the card icon is taken from the hand slot
						// set, and only for player members. In any other step it comes from the
						// panel's selected card.
						if (step == BattleDirectionBase.STEP.USER_PHASE_INPUTSTART || step == BattleDirectionBase.STEP.USER_PHASE_INPUT || step == BattleDirectionBase.STEP.USER_PHASE_INPUTEND)
						{
							if (battle.BattleDefs.isPlayerMemberType(memberType))
							{
								ui.battle.Hand hand = TMonoBehaviourSingleton<ui.battle.HandSlotSet>.Instance.getHand(cardType, sphrSlot);
								if (null != hand)
								{
									battleCardIcon = hand.icon;
								}
							}
						}
						else
						{
							ui.battle.ArthurSelectCard selectCard = arthurPanel.getSelectCard(cardType, sphrSlot);
							if (null != selectCard)
							{
								battleCardIcon = selectCard.icon;
							}
						}
						a.setValue(DIRECT_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)memberType));
						a.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)cardType));
						a.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt((int)sphrSlot));
						// If no icon was found, a null GameObject is stored, so the script gets
						// the member, card and slot values without an icon.
						a.setValue(DIRECT_CARD_ICON_VALUE_NAME, new ScriptorVariableGameObject((!(null != battleCardIcon)) ? null : battleCardIcon.gameObject, false));
					}
					else
					{
						// Without a card or sphere slot, both are written as 0 and the panel fills
						// in its common values.
						a.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt(0));
						a.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt(0));
						arthurPanel.setScriptorCommonValue(a);
					}
				}
				else if (battle.BattleDefs.isEnemyMember(memberType))
				{
					// An enemy member is resolved through the enemy set. If none matches, both
					// indices become -1; otherwise the handler writes idx, zeroes the card and
					// slot values and lets the enemy fill its common values.
					ui.battle.Enemy enemyForMemberType = TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType(memberType);
					if (null == enemyForMemberType)
					{
						a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
						a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
						return;
					}
					a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(idx));
					a.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt(0));
					a.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt(0));
					enemyForMemberType.setScriptorCommonValue(a);
				}
				else
				{
					// A member type that is neither a user member nor an enemy member gets -1 for
					// both indices.
					a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
					a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
				}
			}
			else
			{
				a.setValue(DIRECT_RESULTCMD_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
				a.setValue(DIRECT_TARGET_IDX_VALUE_NAME, new ScriptorVariableInt(-1));
			}
		}
	}
}

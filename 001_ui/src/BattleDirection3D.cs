using UnityEngine;
using System;
using System.Collections.Generic;

using ui;
using ui.battle;
using battle;


/// <summary>
/// バトル３Ｄシーンのディレクションを処理するクラス.
/// </summary>
public class BattleDirection3D : BattleDirectionBase
{
	// Whether each user model is acting or charging; the direction counts as acting while either user acts.
	private bool m_is_user1_action;
	private bool m_is_user2_action;
	private bool m_is_user1_charge;
	private bool m_is_user2_charge;
	private bool m_is_action { get { return m_is_user1_action || m_is_user2_action; } }

	//-------------------------------------------------------
	/** 演出ファイル：３Ｄディレクション用格納フォルダパス */
	protected static readonly string DIRECT_3D_HEAD_PATH	= "script/battle/3d/";
	/* プレイヤー用スペル前口上演出：演出ファイル名. */
	protected static readonly string DIRECT_PLAYER_SKILLCUTIN_FILE_PATH	= "player_skillcutin";
	/* エネミー用スペル前口上演出：演出ファイル名. */
	protected static readonly string DIRECT_ENEMY_SKILLCUTIN_FILE_PATH	= "enemy_skillcutin";
	/* カメラ演出：演出ファイル名. */
	protected static readonly string DIRECT_CAMEAR_SET_FILE_PATH		= "camera_set";

	int m_action_num = 0;


	/// <summary>
	/// 初期化処理
	/// </summary>
	public override bool initialize(BATTLE5_MODE a_mode)
	{
		bool is_success = base.initialize(a_mode);
		if (!is_success) {
			return false;
		}

		m_head_path_list.Insert(0, DIRECT_3D_HEAD_PATH);

		if (m_extend_direction != null) {
			return m_extend_direction.initialize();
		}
		return true;
	}

	/// <summary>
	/// カメラオブジェクト取得
	/// </summary>
	public override GameObject getCameraObj()
	{
		return (BattleManageBase<BattleCameraManage>.instance != null)
		     ? BattleManageBase<BattleCameraManage>.instance.cameraObject : null;
	}

	/// <summary>
	/// カメラ取得
	/// </summary>
	public override Camera getCamera()
	{
		return (BattleManageBase<BattleCameraManage>.instance != null)
		     ? BattleManageBase<BattleCameraManage>.instance.cameraScript : null;
	}

	/// <summary>
	/// 演出をスキップする
	/// </summary>
	public override void skipDirect()
	{
		Dbg.LogBattle("■BattleDirection3D::skipDirect", true);

		m_is_directskip = true;
		m_rescmdgrp_list.Clear();
		m_postpone_rescmdgrp_list.Clear();

		BattleDamageMgr.instance.clearDamageData();

		//-待機モーション状態に戻す.
		for (int i=0; i<Const.BATTLE5_USER_MAX; ++i) {
			BattleModelManage.ModelInfo model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.USER1 + i);
			if (model_info != null && model_info.modelControl != null) {
				model_info.modelControl.playWaitAnimation(false, false);
			}
		}

		if (isDirect()) {
			while (m_direct_list.Count >0 ) {
				ScriptorBase direct = m_direct_list[0];
				m_direct_list.Remove(direct);
				direct.destroy(true);
				direct.setEndFunc(null);
			}
			Time.timeScale = App.instance.timescale;
		}

		if (isAction()) {
			BattleActionMgr.instance.ForceExitAction();
		}
		foreach (ArthurPanelBase panel in ArthurPanelSet.instance.arthurpanels) {
			panel.updateHP();
			panel.updateBuffData();
		}
		foreach (Enemy enemy in EnemySet.instance.enemyList) {
			enemy.updateHP();
			enemy.updateBuffData();
		}
		
		for (int i=0; i<Const.BATTLE5_ENEMY_MAX; ++i) {
			MemberData member = BattleParamMgr.instance.getMemberData(BATTLE5_MEMBER_TYPE.ENEMY1+i);
			if (member == null) {
				continue;
			}
			if (member.enemy == null) {
				continue;
			}
			for (int j=0; j<member.enemy.drop_data_list.Count; ++j) {
				DropData drop = member.enemy.drop_data_list[j];
				drop.is_direct = true;
			}
		}
		
		GetItemSet.instance.update(false);

		//なるべく残留エフェクトを無くしておく
		EffectMgr.instance.execDestroy();
		//SE停止.
		ServiceLocator<SoundMgr>.instance.execDestroy();

		//勝っている場合は敵を死亡状態にしておく
		BattleModelManage.ModelInfo enemy_model = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
		if (enemy_model != null && enemy_model.modelControl != null) {
			if (enemy_model.modelControl.nowAnimType == ModelCmnAnimData.ANIMATION_TYPE.down) {
				Action tmp = enemy_model.modelControl.currentDownEndCallback;
				enemy_model.modelControl.downEndCallback = null;
				if (tmp != null) tmp();
			}
		}

		return;
	}

	/// <summary>
	/// 演出を強制終了する.
	/// 不正通信検知等の非常時に使われる.
	/// </summary>
	public override void forceExitDirect()
	{
		Dbg.LogBattle("■BattleDirection3D::forceExitDirect", true);

		m_rescmdgrp_list.Clear();
		m_postpone_rescmdgrp_list.Clear();

		BattleDamageMgr.instance.clearDamageData();

		if (isDirect()) {
			while (m_direct_list.Count >0 ) {
				ScriptorBase direct = m_direct_list[0];
				m_direct_list.Remove(direct);
				direct.destroy(true);
				direct.setEndFunc(null);
			}
			Time.timeScale = App.instance.timescale;
		}

		if (isAction()) {
			BattleActionMgr.instance.ForceExitAction();
		}
		foreach (ArthurPanelBase panel in ArthurPanelSet.instance.arthurpanels) {
			panel.updateHP();
			panel.updateBuffData();
		}
		foreach (Enemy enemy in EnemySet.instance.enemyList) {
			enemy.updateHP();
			enemy.updateBuffData();
		}
		
		for (int i=0; i<Const.BATTLE5_ENEMY_MAX; ++i) {
			MemberData member = BattleParamMgr.instance.getMemberData(BATTLE5_MEMBER_TYPE.ENEMY1+i);
			if (member == null) {
				continue;
			}
			if (member.enemy == null) {
				continue;
			}
			for (int j=0; j<member.enemy.drop_data_list.Count; ++j) {
				DropData drop = member.enemy.drop_data_list[j];
				drop.is_direct = true;
			}
		}
		
		GetItemSet.instance.update(false);

		//なるべく残留エフェクトを無くしておく
		EffectMgr.instance.execDestroy();
		//SE停止.
		ServiceLocator<SoundMgr>.instance.execDestroy();
	}

	/// <summary>
	/// モデルアクション中か照会.
	/// </summary>
	public override bool isAction()
	{
		return ((m_action_num > 0) || m_is_action) ? true : false;
	}

	/// <summary>
	/// バトル開始前演出終了コールバック.
	/// </summary>
	public override void cbBattleStartDirectEnd(ScriptorBase a_direct)
	{
		m_direct_list.Remove(a_direct);

		if (isDirect()) {
			return;
		}

		//-NPCイベント再生判定.
		if (m_extend_direction != null) {
			Scriptor direct = m_extend_direction.loadNPCEventScriptor();
			if (direct != null) {
				if (Chat.instance != null && Chat.instance.isWindowInOut()) {
					Chat.instance.SwitchInOut();
				}
				direct.start(false, delegate(ScriptorBase scriptor) {
					m_extend_direction.cbBattleStartDirectEnd();
					showUI(true);
					BattleDirectionMgr.instance.notifyDirectionEnd();
				});
			} else {
				m_extend_direction.cbBattleStartDirectEnd();
				showUI(true);
				BattleDirectionMgr.instance.notifyDirectionEnd();
			}
		} else {
			showUI(true);
			BattleDirectionMgr.instance.notifyDirectionEnd();
		}
	}

	/// <summary>
	/// バトル勝利演出開始コールバック.
	/// </summary>
	private void cbBattleWinDirectStart()
	{
		if (m_touch_screen != null) {
			m_touch_screen.Callback = null;
			if (m_touch_screen.IsTouchScreen) {
				m_touch_screen.close();
			}
		}

		//-待機モーション状態に戻す.
		for (int i=0; i<Const.BATTLE5_USER_MAX; ++i) {
			BattleModelManage.ModelInfo model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.USER1 + i);
			if (model_info != null && model_info.modelControl != null) {
				model_info.modelControl.playWaitAnimation(false, false);
			}
		}
		BattleActionMgr.instance.ChangeActionAllCamera(delegate(){
			base.notifyBattleEnd();
		});
	}

	/// <summary>
	/// チャージ演出終了コールバック.
	/// </summary>
	public override void cbChargeDirectEnd(ScriptorBase a_direct)
	{
		m_direct_list.Remove(a_direct);
		BattleActionMgr.instance.ChangeActionTargetCamera(delegate(){
			cbActionDirectEnd(null);
		});
	}

	/// <summary>
	/// アクション演出終了コールバック.
	/// </summary>
	public override void cbActionDirectEnd(ScriptorBase a_direct)
	{
		m_direct_list.Remove(a_direct);

		if (isDirect()) {
			return;
		}

		if (popActionDirect()) {
			return;
		}

		if(BattleDamageMgr.instance !=null){
			BattleDamageMgr.instance.notifyUIDirectEnd();
			if(!BattleDamageMgr.instance.isEmptyDamageData()){
				return;
			}
		}
		
		if (isDirect()) {
			return;
		}

		if (isAction()) {
			return;
		}
		
		if (EnemySet.instance != null) {
			EnemySet.instance.onExecSkillEnd();
		}

		//後回し演出.
		if (popPostponeActionDirect()) {
			return;
		}

		//-NPCイベント再生判定.
		if (m_extend_direction != null) {
			Scriptor direct = m_extend_direction.loadNPCEventScriptor();
			if (direct != null) {
				switch (m_step) {
				case STEP.USER_PHASE_INPUTSTART:
					direct.AddSignalFunc("Input", this.notifySignalInput);
					break;
				}
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));
				for (int i=0; i<Const.ENEMY_BATTLE_MAX; ++i) {
					if (i >= EnemySet.instance.enemyList.Count) {
						break;
					}
					Enemy enemy = EnemySet.instance.enemyList[i];
					direct.setValue(DIRECT_ENEMY_TARGET_POS_VALUE_NAME+i.ToString("d"), new ScriptorVariableVector3(enemy.getTargetPos()));
				}
				m_direct_list.Add(direct);
				direct.start(false, _cbActionDirectEnd);
				return;
			}
		}

		//アクション中の次の処理に移らない場合の待ちがあればコールバック登録.
		if (AddCallbackIfWait(a_direct, cbActionDirectEnd)) {
			return;
		}
		
		//-ディレクション最終処理.
		_cbActionDirectEnd(a_direct);
	}
	
	/// <summary>
	/// アクション演出終了コールバック２.
	/// </summary>
	public override void _cbActionDirectEnd(ScriptorBase a_direct)
	{
		ScriptorBase direct = a_direct;
		m_direct_list.Remove(direct);

		switch (m_step) {
		case STEP.TURN_PHASE_START:
			m_step = STEP.TURN_PHASE;
			break;
		case STEP.USER_PHASE_INPUTSTART:
			input();
			break;
		case STEP.ENEMY_PHASE_START:
			BattleDirectionMgr.instance.notifyEnemyAttack();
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

		switch (m_step) {
		case STEP.TURN_PHASE_END:
			if (! BattleParamMgr.instance.isChaliceSphrExecuting) {
				notifyChargeDirection();
				return;
			}
			break;
		case STEP.USER_PHASE_ATTACK:
			for (int i=0; i<Const.BATTLE5_USER_MAX; ++i) {
				BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.USER1 + i;
				ArthurPanelBase panel = ArthurPanelSet.instance.getArthurPanel(member_type);
				panel.setActive(false);
			}
			break;
		case STEP.CHALICE_SPHR_EXEC_ENEMY_PHASE_END:
			turnEnd();
			BattleActionMgr.instance.ChangeActionAllCamera(delegate(){
				base._cbActionDirectEnd(direct);
			});
			return;
		}
		base._cbActionDirectEnd(direct);
	}

	/// <summary>
	/// モデルアクション演出終了コールバック
	/// </summary>
	private void cbModelActionDirectEnd()
	{
		--m_action_num;
		cbActionDirectEnd(null);
	}


	/// <summary>
	/// バトル開始前カメラ位置移動演出終了通知.
	/// </summary>
	public override void notifyBattleStartEnd()
	{
		base.notifyBattleStartEnd();
		showUI(false);

		m_is_user1_action = false;
		m_is_user2_action = false;
		Scriptor direct = null;
		loadScriptor(out direct, DIRECT_START_FILE_PATH);
		direct.AddSignalFunc("EnemyEntry", this.notifySignalFastEnemyEntry);
		direct.setValue(DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject(m_battle_ui, false));
		m_direct_list.Add(direct);
		direct.start(false, cbBattleStartDirectEnd);
	}

	/// <summary>
	/// バトル終了演出開始.
	/// 勝利演出ではない.
	/// </summary>
	public override void notifyBattleEnd()
	{
		if (!m_is_directskip) {
			BattleModelManage.ModelInfo enemy_model = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
			if (enemy_model != null && enemy_model.modelControl != null) {
				if (enemy_model.modelControl.nowAnimType == ModelCmnAnimData.ANIMATION_TYPE.down) {
					enemy_model.modelControl.downEndCallback = new Action(this.cbBattleWinDirectStart);
					return;
				}
			}
		}
		cbBattleWinDirectStart();
	}

	/// <summary>
	/// チャージ演出開始.
	/// </summary>
	public override void notifyChargeDirection()
	{
		m_step = STEP.CHARGE;

		m_is_user1_charge = false;
		m_is_user2_charge = false;
		Scriptor direct = null;
		loadScriptor(out direct, DIRECT_CHARGE_FILE_PATH);
		direct.AddSignalFunc("EnemyCharge", this.notifySignalEnemyCharge);
		m_direct_list.Add(direct);
		direct.start(false, cbChargeDirectEnd);
	}


	/// <summary>
	/// 事前登録アクションの実行通知.
	/// </summary>
	public void notifySignalPlayPreRegistAction(ScriptorBase a_direct)
	{
		++m_action_num;
		BattleActionMgr.instance.playPreRegistAction();
	}


	/// <summary>
	/// ディレクションのバトル開始処理.
	/// </summary>
	protected override void battleStart()
	{
		base.battleStart();
		HandSlotSet.instance.initialize();
		EnemySet.instance.initialize(false);

		m_direct_list.Clear();
		m_rescmdgrp_list.Clear();
		m_postpone_rescmdgrp_list.Clear();
		m_skilldirection.clear();
		m_action_num = 0;

		//スキル詳細情報パネルの初期化.
		if(TSingleton<SkillInfoPanelMgr>.instanceNoCreate == null){
			TSingleton<SkillInfoPanelMgr>.instance.initialize();
		}

		m_battle_ui.SetActive(false);
	}

	/// <summary>
	/// ディレクションのバトル終了処理.
	/// </summary>
	protected override void battleEnd()
	{
		BATTLE_END_TYPE end_type = BattleParamMgr.instance.battle_end_type;
		if( end_type == BATTLE_END_TYPE.USER_WIN){
			BattleActionMgr.instance.ChangeActionWin(delegate(){
				base.battleEnd();
			});
		}
		else{
			base.battleEnd();
		}
	}
	
	/// <summary>
	/// アクションコマンドの演出を実行
	/// </summary>
	/// <param name="a_list"></param>
	protected override void execActionDirect(List<ResultCmdGroup> a_list)
	{
		while (a_list.Count > 0) {
			ResultCmdGroup rescmdgrp = a_list[0];
			Scriptor direct = null;
			bool is_break = false;
			a_list.RemoveAt(0);

			switch (rescmdgrp.m_root.cmd) {
			case BATTLE5_RESULT_CMD.TURN:
				if (TSingleton<BattleParamMgr>.instance.battle_mode == BATTLE5_MODE.NORMAL) {
					if (loadScriptor(out direct, DIRECT_TURNCOUNT_FILE_PATH)) {
						direct.setValue(DIRECT_TURN_NUM_VALUE_NAME, new ScriptorVariableInt(BattleParamMgr.instance.turn));
						direct.setValue(DIRECT_TURN_LIMIT_NUM_VALUE_NAME, new ScriptorVariableInt(BattleParamMgr.instance.limit_turn));
						m_direct_list.Add(direct);
						direct.start(false, cbActionDirectEnd);
						is_break = true;
					}
				}
				break;
			
			case BATTLE5_RESULT_CMD.HP:
			case BATTLE5_RESULT_CMD.BASE_PARAM:
			case BATTLE5_RESULT_CMD.BATTLE_PARAM:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;
			case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
				if (loadScriptor(out direct, DIRECT_MSG_WAIT_FILE_PATH)) {
					direct.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.m_root.cmd.ToString()));
					m_direct_list.Add(direct);
					direct.start(false, cbActionDirectEnd);
					is_break = true;
				}
				break;
			case BATTLE5_RESULT_CMD.CONTINUE:
				BATTLE5_MEMBER_TYPE member_type0 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				ArthurPanelBase panel0 = ArthurPanelSet.instance.getArthurPanel(member_type0);
				closeContinue();
				direct = (panel0 != null) ? panel0.directExecContinue() : null;
				if (direct != null) {
					m_direct_list.Add(direct);
					direct.setEndFunc(cbActionDirectEnd);
					is_break = true;
				}
				break;
			case BATTLE5_RESULT_CMD.COST:
				BATTLE5_MEMBER_TYPE member_type = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				if (BattleDefs.isPlayerMemberType(member_type)) {
					if (loadScriptor(out direct, DIRECT_COST_FILE_PATH)) {
						direct.AddSignalFunc("CostHeal", this.notifySignalCostHeal);
						direct.AddSignalFunc("CostAdd", this.notifySignalCostAdd);
						m_direct_list.Add(direct);
						direct.start(false, cbActionDirectEnd);
						is_break = true;
					}
					else{
						CostSet.instance.updateCost();
					}
				}
				break;
			case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;

			case BATTLE5_RESULT_CMD.CARD_DECK:
				BATTLE5_MEMBER_TYPE member_type2 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				int card_type2 = rescmdgrp.m_root[2];
				popActionDirectCardDeck(member_type2, card_type2, ref direct, ref is_break);
				break;

			case BATTLE5_RESULT_CMD.CARD_PLAY:
				BATTLE5_MEMBER_TYPE member_type3 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_CARD_TYPE card_type3 = (BATTLE5_CARD_TYPE)rescmdgrp.m_root[1];
				int count3 = rescmdgrp.m_root[3];
				int next_card_id3 = rescmdgrp.m_root[4];
				popActionDirectCardPlay(member_type3, card_type3, BATTLE5_SPHR_SLOT.NONE, count3, next_card_id3, ref direct);
				break;

			case BATTLE5_RESULT_CMD.CARD_UPDATE2:
			case BATTLE5_RESULT_CMD.CARD_UPDATE:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;
				
			case BATTLE5_RESULT_CMD.CARD_PASS:
				BATTLE5_MEMBER_TYPE member_type4 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				popActionDirectCardPass(member_type4, ref direct);
				break;

			case BATTLE5_RESULT_CMD.CARD_PLAY_PLAN:
				BATTLE5_MEMBER_TYPE member_type5 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_CARD_TYPE card_type5 = (BATTLE5_CARD_TYPE)rescmdgrp.m_root[1];
				int result5 = rescmdgrp.m_root[5];
				int count5 = rescmdgrp.m_root[6];
				popActionDirectCardPlayPlan(member_type5, card_type5, BATTLE5_SPHR_SLOT.NONE, result5, count5);
				break;

			case BATTLE5_RESULT_CMD.SPHR_PLAY:
				BATTLE5_MEMBER_TYPE member_type6 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_SPHR_SLOT sphr_slot6 = (BATTLE5_SPHR_SLOT)rescmdgrp.m_root[1];
				popActionDirectCardPlay(member_type6, BATTLE5_CARD_TYPE.NONE, sphr_slot6, 0, 0, ref direct);
				break;
			
			case BATTLE5_RESULT_CMD.SPHR_PLAY_PLAN:
				BATTLE5_MEMBER_TYPE member_type7 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_SPHR_SLOT sphr_slot7 = (BATTLE5_SPHR_SLOT)rescmdgrp.m_root[1];
				popActionDirectCardPlayPlan(member_type7, BATTLE5_CARD_TYPE.NONE, sphr_slot7, 0, 0);
				break;

			case BATTLE5_RESULT_CMD.SPHR_UPDATE:
			case BATTLE5_RESULT_CMD.SPHR_UPDATE2:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;

			case BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION:
				if (a_list.Count == 0 || !isExistResCmd(BATTLE5_RESULT_CMD.SPHR_PLAY_CONDITION)) {
					SphereBtn.instance.update();
					HandSlotSet.instance.updateHandSlots(HandSlotSet.TARGET.SPHERE);
				}
				break;

			case BATTLE5_RESULT_CMD.HOLD_SET:
				execResultCmdChild(null, rescmdgrp);
				break;
				
			case BATTLE5_RESULT_CMD.HOLD_STORE:
				BATTLE5_MEMBER_TYPE hold_member_type = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				if (BattleDefs.isUserMember(hold_member_type)) {
					ArthurPanelBase panel = ArthurPanelSet.instance.getArthurPanel(hold_member_type);
					direct = panel.directHoldStore();
				}
				else if (BattleDefs.isEnemyMember(hold_member_type)) {
					Enemy enemy = EnemySet.instance.getEnemyForMemberType(hold_member_type);
					direct = enemy.directHoldStore();
				}
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);

				bool is_store_execute = false;
				for (int j=0; j<a_list.Count; ++j) {
					if (a_list[j].m_root.cmd == BATTLE5_RESULT_CMD.HOLD_STORE) {
						is_store_execute = true;
						break;
					}
				}
				if (!is_store_execute) {
					is_break = true;
				}
				break;
				
			case BATTLE5_RESULT_CMD.HOLD_LOST:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;
				
			case BATTLE5_RESULT_CMD.HOLD_RELEASE:
				execResultCmdChild(null, rescmdgrp);
				break;

			case BATTLE5_RESULT_CMD.CHALICE_SPHR_RESERVE:
				BATTLE5_MEMBER_TYPE member_type8 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_SPHR_SLOT sphr_slot8 = (BATTLE5_SPHR_SLOT)rescmdgrp.m_root[1];
				popActionChaliceSphrReserve(member_type8, sphr_slot8);
				break;

			case BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION:
				if (a_list.Count == 0 || !isExistResCmd(BATTLE5_RESULT_CMD.BURST_SKILL_PLAY_CONDITION)) {
					BuddySlotSet.instance.update();
				}
				break;

			case BATTLE5_RESULT_CMD.HAND_DISCARD:
				BATTLE5_MEMBER_TYPE member_type9 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				MemberData member_data = BattleParamMgr.instance.getMemberData(member_type9);
				MemberData owner_data = BattleParamMgr.instance.getSelfMemberData();
				execResultCmdChild(null, rescmdgrp);
				if (member_data != null && owner_data != null) {
					if (member_data.member_type != owner_data.member_type) {
						break;
					}
					if (loadScriptor(out direct, DIRECT_PLAYER_DISCARD_DRAW)) {
						direct.AddSignalFunc("BuddyUIClose", this.notifySignalBuddyUIClose);
						m_direct_list.Add(direct);
						direct.start(false, cbActionDirectEnd);
						is_break = true;
					}
				}
				break;
				
			case BATTLE5_RESULT_CMD.CHARM:
			case BATTLE5_RESULT_CMD.STAN:
				BATTLE5_MEMBER_TYPE member_type0a = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				if (loadScriptor(out direct, DIRECT_MSG_WAIT_FILE_PATH)) {
					direct.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.m_root.cmd.ToString()));
					direct.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getTargetName(member_type0a)));
					m_direct_list.Add(direct);
					direct.start(false, cbActionDirectEnd);
					is_break = true;
				}
				break;
				
			case BATTLE5_RESULT_CMD.REWRITE:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;
				
			case BATTLE5_RESULT_CMD.SKILL:
				BATTLE5_MEMBER_TYPE member_type11 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				int deck_idx11 = rescmdgrp.m_root[1];
				BATTLE5_MEMBER_TYPE tgt_member_type11 = BattleDefs.cnvMemberType(rescmdgrp.m_root[2]);
				SKILL_TARGET target_kind11 = (SKILL_TARGET)rescmdgrp.m_root[4];
				int actual_skill_lv11 = rescmdgrp.m_root[5];
				bool is_force_heal11 = (rescmdgrp.m_root[6] != 0) ? true : false;
				m_skilldirection.initialize(member_type11, tgt_member_type11, deck_idx11, actual_skill_lv11, target_kind11, is_force_heal11, false, false);
				
				if (!m_skilldirection.isValid()) {
					break;
				}
				if (!String.IsNullOrEmpty(m_skilldirection.role_csvdata.direct.playlist_name)) {
					if (!loadSkillScriptor(out direct, DIRECT_ENEMY_SKILLCUTIN_FILE_PATH, rescmdgrp)) {
						break;
					}
				}
				else {
					execResultCmdChild(null, rescmdgrp);
					break;
				}
				if (EnemySet.instance != null) {
					EnemySet.instance.onExecSkillBegin(member_type11);
				}

				direct.AddSignalFunc("PlayPreRegistAction", this.notifySignalPlayPreRegistAction);
				direct.setValue(DIRECT_CUTIN_KIND_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.cutin_script_name));
				direct.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
				direct.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);

				BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.Enemy, rescmdgrp, cbModelActionDirectEnd);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.CARD_SKILL:
				BATTLE5_MEMBER_TYPE member_type12 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_CARD_TYPE card_type12 = (BATTLE5_CARD_TYPE)rescmdgrp.m_root[1];
				int card_id12 = rescmdgrp.m_root[2];
				BATTLE5_MEMBER_TYPE tgt_member_type12 = BattleDefs.cnvMemberType(rescmdgrp.m_root[3]);
				int actual_skill_lv12 = rescmdgrp.m_root[4];
				SKILL_TARGET target_kind12 = (SKILL_TARGET)rescmdgrp.m_root[5];
				BATTLE_CUTIN cutin_kind12 = (BATTLE_CUTIN)rescmdgrp.m_root[6];
				int skill_chain_count12 = rescmdgrp.m_root[7];
				int physics_type12 = rescmdgrp.m_root[8];
				int isDelay12 = rescmdgrp.m_root[9];
				bool is_force_heal12 = (rescmdgrp.m_root[10] != 0) ? true : false;
				MemberData member_data12 = BattleParamMgr.instance.getMemberData(member_type12);
				bool is_burst_skill_effect12 = (rescmdgrp.m_root[11] != 0) ? true : false;
				if (member_data12 != null && member_data12.arthur != null && !is_force_heal12) {
					member_data12.arthur.execSkill(card_type12, BATTLE5_SPHR_SLOT.NONE, 0);
				}
				m_skilldirection.initialize(member_type12, tgt_member_type12, card_id12, physics_type12, target_kind12, is_force_heal12, false, is_burst_skill_effect12);

				if (!m_skilldirection.isValid()) {
					break;
				}
				if (!String.IsNullOrEmpty(m_skilldirection.role_csvdata.direct.playlist_name)) {
					if (!loadSkillScriptor(out direct, DIRECT_PLAYER_SKILLCUTIN_FILE_PATH, rescmdgrp)) {
						break;
					}
				}
				else {
					execResultCmdChild(null, rescmdgrp);
					break;
				}

				ArthurPanelBase panel12 = ArthurPanelSet.instance.getArthurPanel(member_type12);
				int battle_card_id12 = -1;
				CardCsvData card_csv = null;
				bool is_self12 = BattleDefs.isPlayerMemberType(member_type12);
				bool is_help12 = false;
				string invoke_comment = String.Empty;
				int invoke_voice = 0;
				int isAgree = 0;
				int isBuddyEffect = 0;

				if (BattleDefs.isUserMember(member_type12)) {
					battle_card_id12 = member_data12.arthur.deck_data.getCardBattleData(card_type12).data.cardid;
				}
				else if (BattleDefs.isHelpCardMember(member_type12)) {
					HelpCardBattleData help_data12 = BattleParamMgr.instance.getHelpCardBattleData(member_type12);
					battle_card_id12 = (help_data12 != null) ? help_data12.data.card.cardid : -1;
					 is_help12 = true;
				}
				card_csv = CardDataContainer.instance.getCardCsvData(battle_card_id12);
				invoke_comment = card_csv.GetSkillInvokeComment(m_skilldirection.skill_csvdata.kind);
				invoke_voice = card_csv.GetSkillInvokeVoiceID(m_skilldirection.skill_csvdata.kind);
				if (cutin_kind12 == BATTLE_CUTIN.AGREE_SKILL || CardUtility.GetArthurType(card_csv) == ARTHUR_TYPE.SINGER) {
					isAgree = 1;
				}

				if (member_data12 != null && member_data12.arthur != null
				 && member_data12.arthur.deck_data.isSetBuddy()) {
					isBuddyEffect = member_data12.arthur.deck_data.buddybattle_datas[0].data.buddyid;
				}

				direct.AddSignalFunc("UpdateHoldUI", this.notifySignalUpdateHoldUI);
				direct.AddSignalFunc("PlayPreRegistAction", this.notifySignalPlayPreRegistAction);
				direct.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type12));
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt(m_is_solo ? 1 : 0));
				direct.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(is_self12 ? 1 : 0));
				direct.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt(is_help12 ? 1 : 0));
				direct.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
				direct.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(isAgree)));
				direct.setValue(DIRECT_CUTIN_KIND_VALUE_NAME, new ScriptorVariableInt(card_csv.skill_id.cutin_kind));
				direct.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(skill_chain_count12));
				direct.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((isDelay12 != 0) ? 1 : 0));
				direct.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.isDelay() ? 1 : 0));
				if (panel12 != null && BattleDefs.isHandCard(card_type12)) {
					ArthurSelectCard select_card = panel12.getSelectCard(card_type12, BATTLE5_SPHR_SLOT.NONE);
					if (select_card != null) {
						direct.setValue(DIRECT_CARD_ICON_VALUE_NAME + "0", new ScriptorVariableGameObject(select_card.icon.gameObject, false));
						direct.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(1));		//-1:ハンド.
					}
					else {
						direct.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(panel12.SwitchHoldBtn, false));
						direct.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(3));		//-3:ホールドボタン.
					}
				}
				direct.setValue(DIRECT_CARD_ID_VALUE_NAME, new ScriptorVariableInt(battle_card_id12));
				direct.setValue(DIRECT_CARD_NAME_VALUE_NAME, new ScriptorVariableString(card_csv.name));
				direct.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)card_type12));
				direct.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
				direct.setValue(DIRECT_SKILL_INVOKEWORD_VALUE_NAME, new ScriptorVariableString(invoke_comment));
				direct.setValue(DIRECT_SKILL_INVOKEVOICE_ID_VALUE_NAME, new ScriptorVariableInt(invoke_voice));
				direct.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
				direct.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
				direct.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(actual_skill_lv12));
				direct.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)target_kind12));
				direct.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
				direct.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
				direct.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
				direct.setValue(DIRECT_IS_BURST_SKILL_EFFECT_VALUE_NAME, new ScriptorVariableInt(is_burst_skill_effect12 ? 1 : 0));
				direct.setValue(DIRECT_BURST_DECK_LEADER_ID_VALUE_NAME, new ScriptorVariableInt(isBuddyEffect));
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				if (panel12 != null) {
					panel12.setActive(true);
				}

				List<int> continus_carsphr_id12 = new List<int>();
				continus_carsphr_id12.Add(card_id12);
				for (int i=0; i<m_postpone_rescmdgrp_list.Count; ++i) {
					ResultCmdGroup res_cmd = m_postpone_rescmdgrp_list[i];
					if ((res_cmd.m_root.cmd != BATTLE5_RESULT_CMD.CARD_SKILL) && (res_cmd.m_root.cmd != BATTLE5_RESULT_CMD.SPHR_SKILL)) {
						continue;
					}
					continus_carsphr_id12.Add(res_cmd.m_root[2]);
				}
				BattleActionMgr.instance.SetContinuousPlay(ref continus_carsphr_id12);
				BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.CardSkill, rescmdgrp, cbModelActionDirectEnd);

				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.BUFF_EFFECT:
				bool is_player = BattleDefs.isUserMember(BattleDefs.cnvMemberType(rescmdgrp.m_root[0]));
				int skill_id13 = rescmdgrp.m_root[2];

				m_skilldirection.clear();
				for (int i=0; i<m_postpone_rescmdgrp_list.Count;) {
					ResultCmdGroup res_cmd = m_postpone_rescmdgrp_list[i];
					if (res_cmd.m_root.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT) {
						int buff_skill_id = res_cmd.m_root[2];
						if (buff_skill_id == skill_id13) {
							while (res_cmd.res_cmd_list.Count > 0) {
								rescmdgrp.res_cmd_list.Add(res_cmd.res_cmd_list[0]);
								res_cmd.res_cmd_list.RemoveAt(0);
							}
							m_postpone_rescmdgrp_list.RemoveAt(i);
						}
						else {
							break;
						}
					}
					else {
						++i;
					}
				}
				BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.Reaction, rescmdgrp, cbModelActionDirectEnd);
				notifySignalPlayPreRegistAction(null);
				if (skill_id13 == 209) {	//-ラスボス＞スキル名「虚空穿孔」のカメラワーク.
					if (BattleManageBase<BattleCameraManage>.instance.cameraType == BattleCameraManage.CAMERA_TYPE.Animation
					 || BattleManageBase<BattleCameraManage>.instance.cameraType == BattleCameraManage.CAMERA_TYPE.Target) {
						BattleManageBase<BattleFieldSetter>.instance.SettingCamera(BattleCameraManage.CAMERA_TYPE.Back);
					}
					BattleManageBase<BattleFieldSetter>.instance.SettingCamera(BattleCameraManage.CAMERA_TYPE.All);
				}
				string file_path = is_player ? 
					String.Format(DIRECT_PLAYER_BUFFEFFECT_FILE_PATH_FMT, skill_id13)
					: String.Format(DIRECT_ENEMY_BUFFEFFECT_FILE_PATH_FMT, skill_id13);
				if (!loadSkillScriptor(out direct, file_path, rescmdgrp)) {
					break;
				}
				direct.AddSignalFunc("GetResultCmdTarget", this.notifySignalGetResultCmdTarget);
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(0));
				setResultCmdValue(ref direct, rescmdgrp);
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.SPHR_SKILL:
				BATTLE5_MEMBER_TYPE member_type14 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_SPHR_SLOT sphr_slot14 = (BATTLE5_SPHR_SLOT)rescmdgrp.m_root[1];
				int sphr_id14 = rescmdgrp.m_root[2];
				BATTLE5_MEMBER_TYPE tgt_member_type14 = BattleDefs.cnvMemberType(rescmdgrp.m_root[3]);
				int actual_skill_lv14 = rescmdgrp.m_root[4];
				SKILL_TARGET target_kind14 = (SKILL_TARGET)rescmdgrp.m_root[5];
				BATTLE_CUTIN cutin_kind14 = (BATTLE_CUTIN)rescmdgrp.m_root[6];
				int skill_chain_count14 = rescmdgrp.m_root[7];
				int physics_type14 = rescmdgrp.m_root[8];
				int isDelay14 = rescmdgrp.m_root[9];
				bool is_force_heal14 = (rescmdgrp.m_root[10] != 0) ? true : false;
				
				MemberData member_data14 = BattleParamMgr.instance.getMemberData(member_type14);
				if (member_data14 != null && member_data14.arthur != null && !is_force_heal14) {
					member_data14.arthur.execSkill(BATTLE5_CARD_TYPE.NONE, sphr_slot14, 0);
				}
				m_skilldirection.initialize(member_type14, tgt_member_type14, sphr_id14, physics_type14, target_kind14, is_force_heal14, false, false);

				if (!m_skilldirection.isValid()) {
					break;
				}
				
				if (!String.IsNullOrEmpty(m_skilldirection.role_csvdata.direct.playlist_name)) {
					if (!loadSkillScriptor(out direct, DIRECT_PLAYER_SKILLCUTIN_FILE_PATH, rescmdgrp)) {
						break;
					}
				}
				else {
					execResultCmdChild(null, rescmdgrp);
					break;
				}

				ArthurPanelBase panel14 = ArthurPanelSet.instance.getArthurPanel(member_type14);
				int battle_sphr_id14 = -1;
				SphrCsvData sphr_csv = null;
				bool is_self14 = BattleDefs.isPlayerMemberType(member_type14);
				bool is_help14 = false;
				int isAgree14 = 0;
				if (BattleDefs.isUserMember(member_type14)) {
					battle_sphr_id14 = member_data14.arthur.deck_data.getSphrBattleData(sphr_slot14).info.sphrid;
				}
				sphr_csv = SphrContainer.instance.getData(battle_sphr_id14);
				if (cutin_kind14 == BATTLE_CUTIN.AGREE_SKILL) {
					isAgree14 = 1;
				}

				direct.AddSignalFunc("UpdateHoldUI", this.notifySignalUpdateHoldUI);
				direct.AddSignalFunc("PlayPreRegistAction", this.notifySignalPlayPreRegistAction);
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt(m_is_solo ? 1 : 0));
				direct.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(is_self14 ? 1 : 0));
				direct.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt(is_help14 ? 1 : 0));
				direct.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
				direct.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(isAgree14)));
				direct.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(skill_chain_count14));
				direct.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((isDelay14 != 0) ? 1 : 0));
				direct.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.isDelay() ? 1 : 0));

				if (panel14 != null) {
					ArthurSelectCard select_card = panel14.getSelectCard(BATTLE5_CARD_TYPE.NONE, sphr_slot14);
					if (select_card != null) {
						direct.setValue(DIRECT_CARD_ICON_VALUE_NAME + "0", new ScriptorVariableGameObject(select_card.icon.gameObject, false));
						direct.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(2));		//-2:スフィア.
					}
					else {
						direct.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(panel14.SwitchHoldBtn, false));
						direct.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(4));		//-4:ホールドボタン.
					}
				}
				
				direct.setValue(DIRECT_SPHR_ID_VALUE_NAME, new ScriptorVariableInt(battle_sphr_id14));
				direct.setValue(DIRECT_SPHR_NAME_VALUE_NAME, new ScriptorVariableString(sphr_csv != null ? sphr_csv.name : String.Empty));
				direct.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt((int)sphr_slot14));
				direct.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
				direct.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
				direct.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
				direct.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(actual_skill_lv14));
				direct.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)target_kind14));
				direct.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
				direct.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
				direct.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				if (panel14 != null) {
					panel14.setActive(true);
				}

				if (!sphr_csv.isGrail()) {
					List<int> continus_carsphr_id14 = new List<int>();
					continus_carsphr_id14.Add(sphr_id14);
					for (int i=0; i<m_postpone_rescmdgrp_list.Count; ++i) {
						ResultCmdGroup res_cmd = m_postpone_rescmdgrp_list[i];
						if ((res_cmd.m_root.cmd != BATTLE5_RESULT_CMD.CARD_SKILL) && (res_cmd.m_root.cmd != BATTLE5_RESULT_CMD.SPHR_SKILL)) {
							continue;
						}
						continus_carsphr_id14.Add(res_cmd.m_root[2]);
					}
					BattleActionMgr.instance.SetContinuousPlay(ref continus_carsphr_id14);
					BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.CardSkill, rescmdgrp, cbModelActionDirectEnd);
				}
				else {
					popActionChaliceSphrSkill(member_type14);
					BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.CardSkill, rescmdgrp, cbModelActionDirectEnd);
				}
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.HOLD_SKILL:
				BATTLE5_MEMBER_TYPE member_type15 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_CARD_TYPE card_type15 = (BATTLE5_CARD_TYPE)rescmdgrp.m_root[1];
				int sphr_card_id15 = rescmdgrp.m_root[2];
				int deck_idx15 = rescmdgrp.m_root[3];
				BATTLE5_MEMBER_TYPE tgt_member_type15 = BattleDefs.cnvMemberType(rescmdgrp.m_root[4]);
				int actual_skill_lv15 = rescmdgrp.m_root[5];
				SKILL_TARGET target_kind15 = (SKILL_TARGET)rescmdgrp.m_root[6];
				int is_cancel15 = rescmdgrp.m_root[7];
				int physics_type15 = rescmdgrp.m_root[8];
				int isCounter15 = rescmdgrp.m_root[9];
				bool is_force_heal15 = (rescmdgrp.m_root[10] != 0) ? true : false;
				MemberData member_data15 = BattleParamMgr.instance.getMemberData(tgt_member_type15);
				m_skilldirection.initialize(member_type15, tgt_member_type15, deck_idx15, physics_type15, target_kind15, is_force_heal15, false, false);
				m_skilldirection.member_type = tgt_member_type15;

				
				if (!m_skilldirection.isValid()) {
					break;
				}
				
				if (!String.IsNullOrEmpty(m_skilldirection.role_csvdata.direct.playlist_name)) {
					if (!loadSkillScriptor(out direct, DIRECT_PLAYER_SKILLCUTIN_FILE_PATH, rescmdgrp)) {
						break;
					}
				}
				else {
					execResultCmdChild(null, rescmdgrp);
					break;
				}
				
				ArthurPanelBase panel15 = ArthurPanelSet.instance.getArthurPanel(tgt_member_type15);
				TerritoryData.Hold hold_data = (member_data15.arthur != null) ? member_data15.arthur.territory_data.getHold(card_type15, BATTLE5_SPHR_SLOT.NONE, sphr_card_id15) : null;
				bool is_self15 = BattleDefs.isPlayerMemberType(tgt_member_type15);
				bool is_help15 = false;
				int isAgree15 = 0;
				direct.AddSignalFunc("UpdateHoldUI", this.notifySignalUpdateHoldUI);
				direct.AddSignalFunc("PlayPreRegistAction", this.notifySignalPlayPreRegistAction);
				direct.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)tgt_member_type15));
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt(m_is_solo ? 1 : 0));
				direct.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(is_self15 ? 1 : 0));
				direct.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt(is_help15 ? 1 : 0));
				direct.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
				direct.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(isAgree15)));
				direct.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(is_cancel15));
				direct.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((isCounter15 != 0) ? 1 : 0));
				direct.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.isDelay() ? 1 : 0));

				if (panel15 != null) {
					direct.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(panel15.SwitchHoldBtn, false));
					direct.setValue(DIRECT_SKILL_MAT_VALUE_NAME, new ScriptorVariableInt(5));		//-5:ホールドボタン.
				}

				direct.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)card_type15));
				direct.setValue(DIRECT_SPHR_SLOT_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
				direct.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
				direct.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
				direct.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(actual_skill_lv15));
				direct.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)target_kind15));
				direct.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
				direct.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
				direct.setValue(DIRECT_POWER_VALUE_NAME, new ScriptorVariableInt(((hold_data != null)) ? hold_data.power : -1));
				direct.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
				direct.setValue(DIRECT_IS_BURST_SKILL_EFFECT_VALUE_NAME, new ScriptorVariableInt(0));
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				if (panel15 != null) {
					panel15.setActive(true);
				}

				BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.CardSkill, rescmdgrp, cbModelActionDirectEnd);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.BURST_SKILL:
				BATTLE5_MEMBER_TYPE member_type17 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				BATTLE5_BURST_SKILL_SLOT slot_type17 = (BATTLE5_BURST_SKILL_SLOT)rescmdgrp.m_root[1];
				int member_id17 = rescmdgrp.m_root[2];
				BATTLE5_MEMBER_TYPE tgt_member_type17 = BattleDefs.cnvMemberType(rescmdgrp.m_root[3]);
				int actual_skill_lv17 = rescmdgrp.m_root[4];
				SKILL_TARGET target_kind17 = (SKILL_TARGET)rescmdgrp.m_root[5];
				BATTLE_CUTIN cutin_kind17 = (BATTLE_CUTIN)rescmdgrp.m_root[6];
				int skill_chain_count17 = rescmdgrp.m_root[7];
				int physics_type17 = rescmdgrp.m_root[8];
				int isDelay17 = rescmdgrp.m_root[9];
				bool is_force_heal17 = (rescmdgrp.m_root[10] != 0) ? true : false;
				
				MemberData member_data17 = BattleParamMgr.instance.getMemberData(member_type17);
				m_skilldirection.initialize(member_type17, tgt_member_type17, member_id17, physics_type17, target_kind17, is_force_heal17, true, false);

				if (!m_skilldirection.isValid()) {
					break;
				}

				string file_name17 = is_force_heal17 ? String.Empty : DIRECT_PLAYER_BURST_SKILL_FILE_PATH;
				if (!loadSkillScriptor(out direct, file_name17, rescmdgrp)) {
					break;
				}

				ArthurPanelBase panel17 = ArthurPanelSet.instance.getArthurPanel(member_type17);
				bool is_self17 = BattleDefs.isPlayerMemberType(member_type17);
				int isAgree17 = 0;
				int buddyId17 = 0;
				if (!is_self17 && member_data17 != null && member_data17.arthur != null) {
					DeckData.BuddyBattleData buddyData = member_data17.arthur.deck_data.getBuddyBattleData(BATTLE5_BUDDY_TYPE.BUDDY1);
					if (buddyData != null) {
						buddyId17 = buddyData.data.buddyid;
					}
				}
				direct.AddSignalFunc("UpdateHoldUI", this.notifySignalUpdateHoldUI);
				direct.AddSignalFunc("GetResultCmdTarget", this.notifySignalGetResultCmdTarget);
				direct.AddSignalFunc("ExecResultCmd", this.notifySignalExecResultCmd);
				direct.setValue(DIRECT_OWNER_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type17));
				direct.setValue(DIRECT_CAMERA_VALUE_NAME, new ScriptorVariableGameObject(getCameraObj(), false));
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(1));
				direct.setValue(DIRECT_IS_SOLO_VALUE_NAME, new ScriptorVariableInt(m_is_solo ? 1 : 0));
				direct.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(is_self17 ? 1 : 0));
				direct.setValue(DIRECT_IS_HELP_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
				direct.setValue(DIRECT_SKILL_TYPE_VALUE_NAME, new ScriptorVariableInt(SkillTypeConv(isAgree17)));
				direct.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt(skill_chain_count17));
				direct.setValue(DIRECT_IS_BOOST_VALUE_NAME, new ScriptorVariableInt((isDelay17 != 0) ? 1 : 0));
				direct.setValue(DIRECT_IS_COUNTER_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.isDelay() ? 1 : 0));
				direct.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(m_skilldirection.skill_csvdata.id));
				direct.setValue(DIRECT_SKILL_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.name));
				direct.setValue(DIRECT_SKILL_SUBNAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.skill_csvdata.sub_name));
				direct.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(actual_skill_lv17));
				direct.setValue(DIRECT_SKILL_TARGET_VALUE_NAME, new ScriptorVariableInt((int)target_kind17));
				direct.setValue(DIRECT_SKILL_ATTR_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.attr));
				direct.setValue(DIRECT_SKILL_PHYSICS_TYPE_VALUE_NAME, new ScriptorVariableInt((int)m_skilldirection.skill_csvdata.physics_type));
				direct.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(getSkillTargetName(m_skilldirection.tgt, m_skilldirection.tgt_member_type)));
				direct.setValue(DIRECT_MOVIE_NAME_VALUE_NAME, new ScriptorVariableString(m_skilldirection.role_csvdata.direct.movie_name));
				direct.setValue(DIRECT_PLAYER_PANEL_VALUE_NAME, new ScriptorVariableGameObject(panel17.gameObject, false));
				direct.setValue(DIRECT_BUDDY_ID_VALUE_NAME, new ScriptorVariableInt(buddyId17));
				direct.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(1));
				setResultCmdValue(ref direct, rescmdgrp);
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);

				is_break = true;
				break;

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
				execResultCmdChild(null, rescmdgrp);
				break;
			
			case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;

			case BATTLE5_RESULT_CMD.BUFF_LOST:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;

			case BATTLE5_RESULT_CMD.CHARGE_START:
				BATTLE5_MEMBER_TYPE member_type20 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				Enemy enemy20 = EnemySet.instance.getEnemyForMemberType(member_type20);
				enemy20.status.charge.turn = 1;
				break;

			case BATTLE5_RESULT_CMD.PARTS_BREAK:
				execResultCmdChild(null, rescmdgrp);
				is_break = true;
				break;
			case BATTLE5_RESULT_CMD.ENEMY_BREAK:
				execResultCmdChild(null, rescmdgrp);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.GAME_OVER:
				execResultCmdChild(null, rescmdgrp);
				break;
				
			case BATTLE5_RESULT_CMD.ENEMY_INITIATIVE:
				if (loadScriptor(out direct, DIRECT_INITIATIVE_FILE_PATH)) {
					direct.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.m_root.cmd.ToString()));
					m_direct_list.Add(direct);
					direct.start(false, cbActionDirectEnd);
					is_break = true;
				}
				break;

			case BATTLE5_RESULT_CMD.ENEMY_ATTACK_SIGN:
				BATTLE5_MEMBER_TYPE member_type26 = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				Enemy enemy26 = EnemySet.instance.getEnemyForMemberType(member_type26);
				enemy26.status.attack_sign = rescmdgrp.m_root[1];
				break;

			case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE:
				execResultCmdChild(null, rescmdgrp);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_REACTION:
			case BATTLE5_RESULT_CMD.ENEMY_OVER_HEAT_REMAINDER:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;

			case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE_EFFECT:
				m_skilldirection.clear();
				BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.Reaction, rescmdgrp, cbModelActionDirectEnd);
				notifySignalPlayPreRegistAction(null);
				if (!loadSkillScriptor(out direct, DIRECT_ENEMY_TRANCE_FILE_PATH, rescmdgrp)) {
					break;
				}
				direct.AddSignalFunc("GetResultCmdTarget", this.notifySignalGetResultCmdTarget);
				direct.setValue(DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(0));
				direct.setValue(DIRECT_IS_SKILL_VALUE_NAME, new ScriptorVariableInt(0));
				setResultCmdValue(ref direct, rescmdgrp);
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE:
				USER_BURST_GAUGE_STATE burst_gauge_state = (USER_BURST_GAUGE_STATE)rescmdgrp.m_root[1];
				if (burst_gauge_state != USER_BURST_GAUGE_STATE.BREAK) {
					for (int j=0; j<a_list.Count; ++j) {
						ResultCmdGroup tmp_rescmdgrp = a_list[j];
						if (tmp_rescmdgrp.m_root.cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE) {
							if (tmp_rescmdgrp.m_root[1] == 3) { //BREAKのチェック.
								ResultCmdGroup tmp = rescmdgrp;
								rescmdgrp = tmp_rescmdgrp;
								burst_gauge_state = (USER_BURST_GAUGE_STATE)tmp_rescmdgrp.m_root[1];
								
								a_list.RemoveAt(j);
								a_list.Insert(0, tmp);
								break;
							}
						}
						else {
							break;
						}
					}
				}
				//-同じステートが続いた場合はまとめる.
				for (int j=0; j<a_list.Count;) {
					ResultCmdGroup tmp_rescmdgrp = a_list[j];
					if (tmp_rescmdgrp.m_root.cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE
					 && tmp_rescmdgrp.m_root[1] == (int)burst_gauge_state) {
						while (tmp_rescmdgrp.res_cmd_list.Count > 0) {
							rescmdgrp.res_cmd_list.Add(tmp_rescmdgrp.res_cmd_list[0]);
							tmp_rescmdgrp.res_cmd_list.RemoveAt(0);
						}
						a_list.RemoveAt(j);
					}
					else {
						++j;
					}
				}

				switch (burst_gauge_state) {
				case USER_BURST_GAUGE_STATE.BURST:
					if (!loadScriptor(out direct, DIRECT_PLAYER_BURST_ENTRY_FILE_PATH)) {
						direct = null;
						break;
					}
					BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.Burst, rescmdgrp, cbModelActionDirectEnd);
					break;
				case USER_BURST_GAUGE_STATE.BREAK:
					if (!loadScriptor(out direct, DIRECT_PLAYER_BURST_BREAK_FILE_PATH)) {
						direct = null;
						break;
					}
					BattleActionMgr.instance.preregistAction(BattleActionMgr.ACTION_TYPE.Burst, rescmdgrp, cbModelActionDirectEnd);
					break;
				case USER_BURST_GAUGE_STATE.NORMAL:
					if (!loadScriptor(out direct, DIRECT_PLAYER_BURST_NORMAL_FILE_PATH)) {
						direct = null;
						break;
					}
					break;
				}
				if (direct == null) {
					break;
				}
				direct.AddSignalFunc("PlayPreRegistAction", this.notifySignalPlayPreRegistAction);
				direct.AddSignalFunc("BurstCutin", this.notifySignalBurstCutin);
				direct.AddSignalFunc("BurstChangeModel", this.notifySignalBurstChangeModel);
				direct.AddSignalFunc("GetResultCmdTarget", this.notifySignalGetResultCmdTarget);
				direct.AddSignalFunc("ExecResultCmd", this.notifySignalExecResultCmd);
				direct.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.m_root.cmd.ToString()));
				setResultCmdValue(ref direct, rescmdgrp);
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.USER_BURST_GAUGE_REACTION:
				execResultCmdGrandson(null, null, rescmdgrp.m_root);
				break;

			case BATTLE5_RESULT_CMD.RESUME_BUFF:
			case BATTLE5_RESULT_CMD.RESUME_ENEMY:
			case BATTLE5_RESULT_CMD.RESUME_GAME_OVER:
				execResultCmdChild(null, rescmdgrp);
				break;

			case BATTLE5_RESULT_CMD.RESUME_HOLD:
				execResultCmdChild(null, rescmdgrp);
				break;

			case BATTLE5_RESULT_CMD.HOLD_SKILL_END:
				if (!loadSkillScriptor(out direct, DIRECT_CAMEAR_SET_FILE_PATH, rescmdgrp)) {
					break;
				}
				direct.setValue(DIRECT_TARGET_RESULTCMD_VALUE_NAME, new ScriptorVariableString(rescmdgrp.m_root.cmd.ToString()));
				m_direct_list.Add(direct);
				direct.start(false, cbActionDirectEnd);
				is_break = true;
				break;

			case BATTLE5_RESULT_CMD.PLAY_LOG_RECALL_RESULT:
				BATTLE5_MEMBER_TYPE play_log_member_type = BattleDefs.cnvMemberType(rescmdgrp.m_root[0]);
				ArthurPanelBase play_log_panel = ArthurPanelSet.instance.getArthurPanel(play_log_member_type);
				if (play_log_panel != null) {
					play_log_panel.updatePlaylog();
				}
				break;
			}

			//----------------------------.
			//　ループを抜けるか.
			if (is_break) {
				break;
			}
		}
	}
}

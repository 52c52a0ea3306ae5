/*
 * Plays a reaction for a result command group. AnalizeResultCmd counts each command it reacts to
 * as a pending end callback and hands the group to BattleDamageMgr, with EndCallback as the
 * animation-end callback. OnActionStart then starts the buff-effect or trance display. When the
 * count reaches zero, the damage manager callbacks are cleared and Update waits WAIT_TIME seconds
 * before Exit.
 */
using UnityEngine;

namespace battle{
	public class BattleActionReaction : BattleActionBase {
		/// <summary>
		/// Seconds counted down with Time.deltaTime after the last end callback, before the action
		/// exits.
		/// </summary>
		private const float WAIT_TIME = 0.2f;
		enum REACTION_TYPE{
			NONE = 0,
			BUFF_EFFECT,		//-- バフ・デバフの効果
			TRANCE,				//-- トランスゲージ関連
		}
		
		enum UPDATE_TYPE{
			NONE = 0,
			WAIT,
		}
		
		private REACTION_TYPE m_reaction_type;
		private UPDATE_TYPE m_update_type;
		private float m_wait_time;
		private ResultCmdGroup m_rescmdgrp = new ResultCmdGroup();
		
		public BattleActionReaction() {
		}
		
		public override void SetResultCmdGroup( ResultCmdGroup rescmdgrp ){
			m_rescmdgrp = rescmdgrp;
		}
		
		public override void Init(){
			base.Init();
			m_reaction_type = REACTION_TYPE.NONE;
			m_update_type = UPDATE_TYPE.NONE;
			m_wait_time = 0f;
			OnInitWait();
		}
		
		public override void Exit(){
			m_rescmdgrp = null;
			m_reaction_type = REACTION_TYPE.NONE;
			m_update_type = UPDATE_TYPE.NONE;
			m_wait_time = 0f;
			base.Exit();
		}
		
		public override void Update() {
			// The wait countdown only advances while the action is executing.
			if( !IsExecAction ){
				return;
			}
			
			switch( m_update_type ){
				case UPDATE_TYPE.WAIT:
					m_wait_time -= Time.deltaTime;
					if( m_wait_time <= 0.0f ){
						Exit();
					}
					break;
			}
		}
		
		protected override void OnActionStart() {
			m_entry_end_callback_num = 0;
			m_reaction_type = REACTION_TYPE.NONE;
			m_update_type = UPDATE_TYPE.NONE;
			m_wait_time = 0f;
			// If no command matches, EndCallback drops the count from 0 to -1 with the type still
			// NONE, so the action exits at once without waiting.
			if( !AnalizeResultCmd() ){
				EndCallback();
				return;
			}
			
			switch( m_reaction_type ){
				case REACTION_TYPE.BUFF_EFFECT:
					BattleDamageMgr.Instance.BuffEffect(DAMAGE_TYPE.Upper);
					break;
				case REACTION_TYPE.TRANCE:
					BattleDamageMgr.Instance.Trance(DAMAGE_TYPE.Upper);
					break;
			}
		}
		
		//-- コマンド解析 --//
		private bool AnalizeResultCmd(){
			if( m_rescmdgrp == null ){
				return false;
			}
			
			if( BattleDamageMgr.Instance == null ){
				return false;
			}

			ResultCmd cmd = null;
			// A later matching command overwrites the reaction type, while each match adds one
			// pending callback. For example, DMG then ENEMY_TRANCE_GAUGE_STATE_CHANGE gives TRANCE
			// with a count of 2.
			for( int i=0; i<m_rescmdgrp.res_cmd_list.Count; i++ ){
				cmd = m_rescmdgrp.res_cmd_list[i];
				switch( cmd.cmd ){
						case BATTLE5_RESULT_CMD.DMG:				//-- ダメージ
						case BATTLE5_RESULT_CMD.HEAL:				//-- 回復
						case BATTLE5_RESULT_CMD.HP_CUT:				//-- HPを現在量を固定して削る
						case BATTLE5_RESULT_CMD.BUFF_EFFECT:		//-- バフ・デバフの効果
						case BATTLE5_RESULT_CMD.SKILL_REVIVE:		//-- 気絶から復活（バフ関連）
							m_reaction_type = REACTION_TYPE.BUFF_EFFECT;
							m_entry_end_callback_num++;
							break;

						case BATTLE5_RESULT_CMD.ENEMY_TRANCE_GAUGE_STATE_CHANGE:	//-- 敵のトランスゲージ状態が変化
							m_reaction_type = REACTION_TYPE.TRANCE;
							m_entry_end_callback_num++;
							break;
				}
			}
			
			if( m_reaction_type == REACTION_TYPE.NONE ){
				return false;
			}
			
			BattleDamageMgr.Instance.SetAnimStartCallback = null;
			BattleDamageMgr.Instance.SetAnimEndCallback = EndCallback;
			// EndCallback is registered before setDamageData so the damage manager can report the
			// end of each animation back to this action.
			BattleDamageMgr.Instance.setDamageData( BATTLE5_MEMBER_TYPE.NONE, -1, m_rescmdgrp );
	
			return true;
		}
		
		protected override void EndCallback(){
			m_entry_end_callback_num--;
			
			if( m_entry_end_callback_num <= 0 ){
				BattleDamageMgr.Instance.SetAnimStartCallback = null;
				BattleDamageMgr.Instance.SetAnimEndCallback = null;
				
				if( m_reaction_type != REACTION_TYPE.NONE ){
					m_wait_time = WAIT_TIME;
					m_update_type = UPDATE_TYPE.WAIT;
				}else{
					Exit();
				}
			}
		}
	}
}

/*
 * Plays a list of battle action infos one entry at a time. SetPlayList resolves each name in the
 * play list through BattleActionMgr into m_actioninfo_list. Init takes the first entry as the
 * current action info, and OnActionStart either skips it or applies the camera, player, enemy and
 * other settings. When the pending end callbacks reach zero, EndCallback passes the rest of the
 * list and the saved end callback to BattleActionMgr.ChangeActionInfoList. Once the list is empty,
 * it puts the target model into a wait or down pose and reports the play-list end.
 */
using System.Collections.Generic;
using UnityEngine;


namespace battle{
	public class BattleActionListBase : BattleActionInfoBase {
		protected List<BattleActionMgr.ActionInfo> m_actioninfo_list;
		
		public BattleActionListBase(){
			m_actioninfo_list = null;
		}
		
		public bool IsValid(){
			if( m_actioninfo_list == null || m_actioninfo_list.Count <= 0 ){
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// The list is rebuilt from scratch, and entries are added only as each GetActionInfo
		/// callback runs. For an ENEMY1 target, the enemy model's rotation is also reset to
		/// identity. The early returns inside the switch skip only that reset, because the list is
		/// already built by then.
		/// </summary>
		public override void SetPlayList( string prefix_name, BattleActionMgr.PlayList a_play_list ){
			m_actioninfo_list = null;
			if( a_play_list == null ){
				return;
			}
			
			m_actioninfo_list = new List<BattleActionMgr.ActionInfo>();
			for( int i = 0; i<a_play_list.actioninfo_name_list.Count; i++ ){
				BattleActionMgr.Instance.GetActionInfo( prefix_name, a_play_list.actioninfo_name_list[i], delegate(BattleActionMgr.ActionInfo action_info){
					m_actioninfo_list.Add( action_info );
				} );
			}
			
			if( BattleActionMgr.Instance != null ){
				BATTLE5_MEMBER_TYPE member_type = BattleActionMgr.Instance.TargetType;
				switch( member_type ){
					case BATTLE5_MEMBER_TYPE.ENEMY1:
						BattleModelManage mng = BattleModelManage.Instance;
						if( mng == null ){
							return;
						}
						
						BattleModelManage.ModelInfo m_info = mng.GetModelInfo( BATTLE5_MEMBER_TYPE.ENEMY1 );
						if( m_info == null || m_info.modelControl == null || m_info.model_id == string.Empty ){
							return;
						}
						m_info.SetRotation( Quaternion.identity );
						break;
				}
			}
		}
		
		public override void SetActionInfoList( List<BattleActionMgr.ActionInfo> a_action_info_list ){
			m_actioninfo_list = a_action_info_list;
		}
		
		public override void Init(){
			base.Init();

			// Init consumes the head of the list. For example, with [A, B, C], A becomes the
			// current action info and [B, C] stays for EndCallback to pass on. With a null or
			// empty list, the action info is set to null, so OnActionStart goes straight to
			// EndCallback.
			if( IsValid() ){
				BattleActionMgr.ActionInfo m_info = m_actioninfo_list[0];
				m_actioninfo_list.RemoveAt( 0 );
				SetActionInfo( m_info );
				OnInitWait();
			}else{
				SetActionInfo( null );
				OnInitWait();
			}
		}
		
		public override void Exit(){
			m_actioninfo_list = null;
			
			base.Exit();
		}
		
		public override void ForceExit(){
			BattleActionMgr.Instance.OnPlayListEnd();
			
			base.ForceExit();
		}
		
		public override void Cancel() {
			BattleActionMgr.Instance.OnPlayListEnd();
			
			base.Cancel();
		}
		
		public override void Omit(){
			m_actioninfo_list = null;			
			base.Omit();
		}
		
		protected override void OnActionStart(){
			m_entry_end_callback_num = 0;
			if( m_action_info != null ){
				//-- 演出がOMITされている場合 --//
				bool omit_action = BattleActionMgr.Instance.IsCallOmit;
				//-- eventがskipされている場合 --//
				bool event_skip = BattleActionMgr.Instance.EventSkipMode;
				// When the action is not being omitted, an entry flagged not_omit_skip force-ends
				// the whole play list through ForceExit, which reports OnPlayListEnd.
				if( !omit_action && m_action_info.not_omit_skip ){
					ForceExit();
					return;
				}
				//-- 演出がOMITされていて、演出のOMITを許可している場合、もしくは eventがskipされていて、演出がskip可能な場合 --//
				if( omit_action && m_action_info.omit_skip || (event_skip && IsCanSkip()) ){
					EndCallback();
					return;
				}
				
				// The counter was reset to zero above. If it is still zero after these settings,
				// nothing is waiting, and EndCallback runs immediately instead of showing or
				// hiding the skip UI.
				SettingCamera();
				SettingPlayer( omit_action );
				SettingEnemy( omit_action );
				SettingOther();
				//-- skipボタンを表示するかどうか --//
				if( m_entry_end_callback_num > 0 ){
					//-- skipボタンを表示 --//
					if( IsCanSkip() ){
						BattleActionMgr.Instance.ShowSkipUI();
					//-- skipボタンを非表示 --//
					}else{
						BattleActionMgr.Instance.HideSkipUI();
					}
				}else{
					EndCallback();
				}
			}else{
				EndCallback();
			}
			
		}
		
		
		
		protected override void EndCallback(){
			// Each finished callback decrements the counter. The list moves on only when the
			// counter reaches zero or below, so early callbacks just count down.
			m_entry_end_callback_num--;
			
			if( m_entry_end_callback_num <= 0 ){
				
				//-- 次のリストに移る --//
				if( m_actioninfo_list != null && m_actioninfo_list.Count > 0 ){
					// The list and the end callback are taken before Exit, because Exit sets
					// m_actioninfo_list to null. The end callback is moved to the next list rather
					// than left on this action.
					List<BattleActionMgr.ActionInfo> next_list = m_actioninfo_list;
					System.Action temp_delegate = m_end_callback;
					m_end_callback = null;
					Exit();
					BattleActionMgr.Instance.ChangeActionInfoList( next_list, temp_delegate );
				//-- もう次のリストがない場合は演出終了 --//
				}else{
					// The final pose is skipped for play lists whose name contains the enemy death
					// or enemy awake play-list names.
					bool set_winpose = true;
					string play_list_name = BattleActionMgr.Instance.ActionPlayListName;
					if( !string.IsNullOrEmpty(play_list_name) ){
						if( play_list_name.Contains(BattleDefs.ENEMY_DEATH_PLAYLIST_NAME) || play_list_name.Contains(BattleDefs.ENEMY_AWAKE_PLAYLIST_NAME) ){
							set_winpose = false;
						}
					}
					
					if( set_winpose && BattleModelManage.Instance != null ){
						BattleModelManage.ModelInfo m_info = BattleModelManage.Instance.GetModelInfo( BattleActionMgr.Instance.TargetType );
						if( m_info != null ){

							// Defaults to the wait animation. A user target's alive state comes
							// from its Arthur panel and an enemy's from EnemySet. A missing panel
							// or enemy keeps the default.
							bool play_wait_anim = true;
							if( BattleDefs.isUserMember(BattleActionMgr.Instance.TargetType) ){
								{
									if( ui.battle.ArthurPanelSet.Instance != null ){
										ui.battle.ArthurPanelBase arthurPanel = ui.battle.ArthurPanelSet.Instance.getArthurPanel(BattleActionMgr.Instance.TargetType);
										if (arthurPanel != null) {
											play_wait_anim = arthurPanel.isAlive;
										}
									}
								}
							}else{
								{
									if( ui.battle.EnemySet.Instance != null ){
										ui.battle.Enemy enemy = ui.battle.EnemySet.Instance.getEnemyForMemberType(BattleActionMgr.Instance.TargetType);
										if (enemy != null) {
											play_wait_anim = enemy.is_alive;
										}
									}
								}
							}
							
							// 倒れている限り自動的にはWaitにならないシステムの対応
							if( play_wait_anim ) {
						   	    m_info.modelControl.playWaitAnimation(false, false);
							} else {
								// A target that is not alive plays the down animation instead. The
								// play-list end and Exit happen only when that animation
								// completes, so the return skips the immediate end below.
								m_info.modelControl.playDownAnimation(null,()=>{
									BattleActionMgr.Instance.OnPlayListEnd();
									Exit();
								});
								return;
							}
						}
					}
					
					BattleActionMgr.Instance.OnPlayListEnd();
					Exit();
				}
			}

		}
	}
}

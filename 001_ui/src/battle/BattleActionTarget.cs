/*
 * Shows the target scene. On start, the camera switches to the stored CameraInfo with EndCallback
 * as its completion, and every present user model plus ENEMY1 is made active in the wait
 * animation. Only the camera change receives EndCallback, so without camera_info or a camera
 * manager, nothing here calls it. The return values of the three Change methods are ignored.
 */
using UnityEngine;

namespace battle{
	public class BattleActionTarget : BattleActionBase {
		private BattleCameraManage.CameraInfo camera_info;
		
		public BattleActionTarget() {
			camera_info = null;
		}
		
		public override void SetCameraInfo( BattleCameraManage.CameraInfo a ){
			camera_info = a;
		}
		
		public override void Init(){
			base.Init();
			OnInitWait();
		}
		
		protected override void OnActionStart() {
			m_entry_end_callback_num = 0;
			ChangeCamera();
			ChangePlayer();
			ChangeEnemy();
		}
		
		//-------------------------------------------------//
		//-- Camera
		//-------------------------------------------------//
		protected bool ChangeCamera(){
			if( BattleCameraManage.Instance == null ){
				return false;
			}
			
			if( camera_info == null ){
				return false;
			}
			
			return BattleCameraManage.Instance.ChangeCamera( camera_info, EndCallback );
		}
		
		
		//-------------------------------------------------//
		//-- Player
		//-------------------------------------------------//
		protected bool ChangePlayer(){
			BattleModelManage mng = BattleModelManage.Instance;
			BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;
			BattleModelManage.ModelInfo m_info = null;
			
			if( mng == null ){
				return false;
			}
			
			//-- プレイヤーオブジェの状態をチェンジ --//
			for( int user_idx=0; user_idx<Const.BATTLE5_USER_MAX; user_idx++ ){
				// The member type is derived as USER1 plus the index. For example, index 2 gives
				// the enum value two above USER1, for BATTLE5_USER_MAX consecutive user slots.
				member_type = (BATTLE5_MEMBER_TYPE)(((int)BATTLE5_MEMBER_TYPE.USER1) + user_idx);
				m_info = mng.GetModelInfo( member_type );
				
				if( m_info == null || m_info.modelControl == null ){
					continue;
				}
				
				// Slots with no model info or model control are skipped. Each remaining model is
				// shown and reset to the wait animation.
				m_info.modelControl.SetActive( true );
				m_info.modelControl.playWaitAnimation(false, false);
			}
			
			return true;
		}
		
		protected bool ChangeEnemy(){
			BattleModelManage mng = BattleModelManage.Instance;
			if( mng == null ){
				return false;
			}
			
			BattleModelManage.ModelInfo m_info = mng.GetModelInfo( BATTLE5_MEMBER_TYPE.ENEMY1 );
			if( m_info == null || m_info.modelControl == null ){
				return false;
			}
			
			m_info.modelControl.SetActive( true );
			m_info.modelControl.playWaitAnimation(false, false);
			
			return true;
		}
	}
}

/*
 * Prepares the battle field. Awake makes sure placement, model and camera managers exist, adding
 * the missing ones as components on this GameObject, and sets up the camera. The public Setting
 * methods load the placement and map, and create or reuse player and enemy models positioned
 * through BattlePlacementManage. Results are reported through callbacks, with false when a manager
 * is missing, the member type is invalid or model creation fails. A matching existing model is
 * only reset in animation and position. Otherwise, the model in that slot is deleted and a new one
 * is requested asynchronously.
 */
using System.Linq;

using UnityEngine;

namespace battle {
	public class BattleFieldSetter : BattleManageBase<BattleFieldSetter>
	{
		//-------------------------------------------------//
		//-- 背景
		//-------------------------------------------------//
		public void SettingPlacement(string placement_name_, System.Action<bool> callback_)
		{
			if( BattlePlacementManage.Instance == null )
			{
                // Without a placement manager, the callback reports false and nothing loads.
                if (callback_ != null) callback_(false);
                return;
			}
			if( string.IsNullOrEmpty(placement_name_) )
			{
				// A null or empty name falls back to the default placement name.
				placement_name_ = "placement_small";
			}
			BattlePlacementManage.Instance.LoadPlacement(placement_name_,callback_);
		}
		
		public void SettingMap( int a_map_id, System.Action a )
		{
			System.Action end_callback = a;
			// Negative map ids fall back to map 1000.
			if( a_map_id < 0 )
			{
				a_map_id = 1000;
			}
			
			// A map model that is already available completes immediately. Otherwise, all map
			// models are released before the asynchronous load, whose completion calls the end
			// callback.
			var m_info = MapLoader.instance.GetMapModel( a_map_id );
			if( m_info != null )
			{
				end_callback();
				return;
			}
			MapLoader.instance.ReleaseAllMapModels();
			MapLoader.instance.LoadMapModelAsync( a_map_id, delegate( MapModel model_ ){
				end_callback();
			} );
		}
		
		//-------------------------------------------------//
		//-- プレイヤーオブジェクト
		//-------------------------------------------------//
		public void SettingPlayer(int user_index_, BATTLE5_MEMBER_TYPE member_type_, ARTHUR_TYPE chara_type_, int nChangeID_, int[] change_face_id_, bool isMatching_, System.Action<bool> res_callback_)
		{
			if( BattleModelManage.Instance == null )
			{
				if( res_callback_ != null )
				{
					res_callback_(false);
				}
                return;
			}
			
			if( !BattleDefs.isUserMember(member_type_) )
			{
				//-- 無効な値が与えられた。 --//
				if( res_callback_ != null )
				{
					res_callback_(false);
				}
                return;
			}

			BattleModelManage.ModelInfo m_info = BattleModelManage.Instance.GetModelInfo( member_type_ );
			// Reuse requires an existing chara_model that isSameModel reports as matching the
			// type, change ID and face ids. Any mismatch goes to delete-and-create below.
			if( m_info != null && m_info.chara_model != null && m_info.isSameModel( chara_type_, nChangeID_, change_face_id_) )
			{
				//-- バトルモデルが生成済み --//
				if( m_info.modelControl != null )
				{
					//-- Waitアニメーションに戻しておく --//
					bool anim_set = true;
					// 倒れている限り自動的にはWaitにならないシステムの対応
					if (scene.SimpleSceneMgr.Instance.nowSceneID == (int)scene.SCENE_ID.SCENE_BATTLE){
						// Only in the battle scene is a downed model left as it is. Elsewhere, the
						// status is always cleared and the model returns to wait.
						if( m_info.modelControl.isDownState() ){
							anim_set = false;
						}
					}
					
					if( anim_set ){
						m_info.modelControl.clearStatus();
						m_info.modelControl.playWaitAnimation(false, false);
					}
				}
				if( BattlePlacementManage.Instance != null )
				{
					//-- 座標の初期化 --//
					m_info.SetPosition( BattlePlacementManage.Instance.GetPlayerPosition(member_type_));
					
					//-- 回転を初期化 --//
					m_info.SetRotation(Quaternion.identity);
					// Rotation is reset to identity and then set to face the enemy position in the
					// XZ plane.
					m_info.SetRotation( m_info.CalcQuaternionDirectionToPositionXZ( BattlePlacementManage.Instance.GetEnemyPosition() ) );
				}
				if( res_callback_ != null )
				{
					res_callback_(true);
				}
                return;
			}
			
			//-- バトルモデルが生成されていない --//
			
			//-- 指定座標にまだモデルがいる場合は、モデル削除 --//
			DeleteModel(member_type_);
			
			//-- プレイヤーキャラの新規モデル生成を依頼 --//
			BattleModelManage.Instance.CreatePlayer(user_index_, chara_type_, nChangeID_, change_face_id_, member_type_, delegate(BattleModelManage.ModelInfo model_info_) {
				// The creation callback runs with null on failure, which is reported as false.
				// Only on success is isMatching_ passed to the wait animation, followed by the
				// same position and facing as the reuse path.
				if( model_info_ == null )
				{
					//-- モデル生成に失敗している --//
					if( res_callback_ != null )
					{
						res_callback_(false);
					}
                    return;
				}

				if( model_info_.modelControl != null )
				{
					model_info_.modelControl.playWaitAnimation(false, isMatching_);
				}
				
				if( BattlePlacementManage.Instance != null )
				{
					//-- 座標の初期化 --//
					model_info_.SetPosition( BattlePlacementManage.Instance.GetPlayerPosition(member_type_));
					
					//-- 回転を初期化 --//
					model_info_.SetRotation(Quaternion.identity);
					model_info_.SetRotation( model_info_.CalcQuaternionDirectionToPositionXZ( BattlePlacementManage.Instance.GetEnemyPosition() ) );
				}
				
				if( res_callback_ != null )
				{
					res_callback_(true);
				}
                return;	
			});
		}

		public Vector3 GetPlayerPosition(BATTLE5_MEMBER_TYPE member_type_){
			string member_type_name = member_type_.ToString();
			// The check is based on the enum's name: it must contain USER but not CARD. Other
			// types, or a missing placement manager, give Vector3.zero.
			if( member_type_name.Contains("USER") && !member_type_name.Contains("CARD") && BattlePlacementManage.Instance != null ){
				return BattlePlacementManage.Instance.GetPlayerPosition(member_type_);
			}
			
			return Vector3.zero;
		}
		
		//-------------------------------------------------//
		//-- エネミーオブジェクト
		//-------------------------------------------------//
		public void SettingEnemy(int index_, BATTLE5_MEMBER_TYPE member_type_, string model_id_, int enemyID_, System.Action<bool> res_callback_)
		{
			if( BattleModelManage.Instance == null )
			{
				if( res_callback_ != null )
				{
					res_callback_(false);
				}
                return;
			}
			
			if( !BattleDefs.isEnemyMember(member_type_) )
			{
				//-- 無効な値が与えられた。 --//
				if( res_callback_ != null )
				{
					res_callback_(false);
				}
                return;
			}

			BattleModelManage.ModelInfo m_info = BattleModelManage.Instance.GetModelInfo( member_type_ );
			// An enemy is reused when the model id matches. The enemy ID is reapplied because the
			// same model can serve a different enemy.
			if( m_info != null && m_info.chara_model != null && m_info.isSameModel(model_id_) )
			{
				//-- バトルモデルが生成済み --//
				if( m_info.modelControl != null )
				{
					//-- Waitアニメーションに戻しておく --//
					m_info.modelControl.clearStatus();
					m_info.modelControl.setEnemyID( enemyID_ );
		 			m_info.modelControl.playWaitAnimation(false, false);
				}
				
				if( BattlePlacementManage.Instance != null )
				{
					//-- 座標の初期化 --//
					m_info.SetPosition( BattlePlacementManage.Instance.GetEnemyPosition() );
				}
				if( res_callback_ != null )
				{
					res_callback_(true);
				}
                return;
			}
			
			//-- バトルモデルが生成されていない --//
			
			//-- 指定座標にまだモデルがいる場合は、モデル削除 --//
			DeleteModel(member_type_);
			//-- エネミーキャラの新規モデル生成を依頼 --//
			BattleModelManage.Instance.CreateEnemy(index_, model_id_, member_type_, delegate(BattleModelManage.ModelInfo model_info_) {
				// Same flow as the player creation: null is reported as false; otherwise the enemy
				// ID, wait animation and position are set before reporting true.
				if( model_info_ == null )
				{
					//-- モデル生成に失敗している --//
					if( res_callback_ != null )
					{
						res_callback_(false);
					}
                    return;
				}
				
				if( model_info_.modelControl != null )
				{
					model_info_.modelControl.setEnemyID( enemyID_ );
					model_info_.modelControl.playWaitAnimation(false, false);
				}
				
				if( BattlePlacementManage.Instance != null )
				{
					//-- 座標の初期化 --//
					model_info_.SetPosition( BattlePlacementManage.Instance.GetEnemyPosition() );
				}
				
				if( res_callback_ != null )
				{
					res_callback_(true);
				}
                return;	
			});

			
		}


		//-------------------------------------------------//
		//-- Model
		//-------------------------------------------------//
		public void DeleteModel( BATTLE5_MEMBER_TYPE member_type_ )
		{
			// Quietly does nothing when there is no model manager.
			if( BattleModelManage.Instance == null )
			{
                return;
			}
			BattleModelManage.Instance.DeleteModel( member_type_ );
		}
		
		//-------------------------------------------------//
		//-- Camera
		//-------------------------------------------------//
		public bool SettingCamera( BattleCameraManage.CAMERA_TYPE camera_type_, float camera_move_time_ = 0.0f )
		{
			// Builds a CameraInfo with no completion callback and returns whether ChangeCamera
			// accepted it.
			BattleCameraManage.CameraInfo camera_info_ = new BattleCameraManage.CameraInfo();
			camera_info_.type = camera_type_;
			camera_info_.move_time = camera_move_time_;
			return BattleCameraManage.Instance.ChangeCamera( camera_info_, null );
		}

        //-------------------------------------------------//
        //-- Placement
        //-------------------------------------------------//
        protected virtual bool SettingPlacementManage()
        {
            if (BattlePlacementManage.Instance == null)
            {
                // The component is added to this GameObject and Instance is checked again. The
                // method returns false if it is still null.
                gameObject.AddComponent<BattlePlacementManage>();
                if (BattlePlacementManage.Instance == null)
                {
                    return false;
                }
            }
            return true;
        }
		
        //-------------------------------------------------//
        //-- Model
        //-------------------------------------------------//
        protected bool SettingModelManage()
        {
            if (BattleModelManage.Instance == null)
            {
                gameObject.AddComponent<BattleModelManage>();
                if (BattleModelManage.Instance == null)
                {
                    return false;
                }
            }
            return true;
        }
		
        //-------------------------------------------------//
        //-- Camera
        //-------------------------------------------------//
        protected bool SettingCameraManage()
        {
            if (BattleCameraManage.Instance == null)
            {
                gameObject.AddComponent<BattleCameraManage>();
                if (BattleCameraManage.Instance == null)
                {
                    return false;
                }
            }
			//-- まずセットしないと、カメラを切り替えられない --//
            if (!BattleCameraManage.Instance.Setting())
            {
                return false;
            }
			
			// The camera mode is set only after Setting has succeeded.
			BattleCameraManage.Instance.SettingCameraMode();
			
            return true;
        }
		
        protected override void Awake()
        {
            // The managers are ensured in the order placement, model, then camera. Their return
            // values are ignored.
            base.Awake();

			SettingPlacementManage();//配置は変えられるので、初期で呼ぶ
            SettingModelManage();
            SettingCameraManage();
        }

	}
}

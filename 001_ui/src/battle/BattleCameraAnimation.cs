/*
 * Defines battle camera behaviours that share one lifecycle: SetCameraInfo and SetEndCallback,
 * then Init, repeated Exec with IsDone polling, then Exit. The base class holds the camera info
 * and a one-shot end callback, and gives helpers that reparent the camera and aim it at a point
 * through BattleCameraManage.instance. The animation behaviour hands playback to the camera
 * manager, which calls back when playback finishes. The normal behaviour runs a Wait/Move state
 * machine: when the manager's camera type changes, it blends position, target, field of view and
 * near clip from the old placement camera to the new one over the info's move time.
 */
using System;
using UnityEngine;

namespace battle
{
	// バトル機能：カメラアニメーションクラス
	public class BattleCameraAnimation : BattleCameraBase
	{

		public BattleCameraAnimation()
		{
			
		}

		// カメラアニメーション変更
		private bool ChangeAnimation()
		{
			// カメラ管理
			if( BattleCameraManage.instance == null )
			{
				return false;
			}
			// カメラアニメーション変更
			if( BattleCameraManage.instance.ChangeAnimation( camera_info.anim, EndCallback ) == false )
			{
				return false;
			}
			// イベントアニメーション変更
			BattleCameraManage.instance.ChangeEventAnimation( camera_info.event_anim );

			return true;
		}

		// アニメーション中止
		private void StopAnimation()
		{
			// カメラ管理
			if( BattleCameraManage.instance != null )
			{
				BattleCameraManage.instance.StopAnimation();
			}
		}

		/// <summary>
		/// With no manager this reports done, so nothing that polls it waits forever.
		/// </summary>
		public override bool IsDone()
		{
			// カメラ管理
			if( BattleCameraManage.instance != null )
			{
				// カメラアニメーション再生中
				return ( BattleCameraManage.instance.IsPlayAnimation() == false );
			}
			return true;
		}
		
		// コールバック
		private void EndCallback()
		{
			// コールバック呼び出し
			CalcEndCallback();
		}

		public override void Init()
		{
			base.Init();

			// カメラ親変更
			ChangeParent( camera_info.parent );
			// アニメーション変更
			ChangeAnimation();
		}
		
		public override void Exec()
		{
			base.Exec();
		}
		
		public override void Exit( bool self_cancel )
		{
			base.Exit( self_cancel );

			// base.Exit has already cleared the info and fired the end callback. Playback is
			// stopped only when self_cancel is false.
			if( self_cancel == false )
			{
				// アニメーション中止
				StopAnimation();
			}
		}
	}

	// バトル機能：カメラ基礎クラス
	public class BattleCameraBase
	{
		protected BattleCameraManage.CameraInfo		camera_info;
		protected System.Action					end_callback;

		public BattleCameraBase()
		{
			
		}

		// ビジュアル指定情報
		public void SetCameraInfo( BattleCameraManage.CameraInfo camera_info )
		{
			this.camera_info = camera_info;
		}
		// 終了ハンドラー
		public void SetEndCallback( System.Action callback )
		{
			end_callback = callback;
		}
		
		public virtual bool IsDone()
		{
			return true;
		}

		public virtual void Init()
		{

		}
		
		public virtual void Exec()
		{

		}
		
		/// <summary>
		/// The info is cleared before the callback fires. A callback already fired by the end of an
		/// animation is not fired again, because CalcEndCallback clears it first.
		/// </summary>
		public virtual void Exit( bool myself_cancel )
		{
			// データ廃棄
			camera_info = null;

			// 終了通知
			CalcEndCallback();
		}

		protected void CalcEndCallback()
		{
			if( end_callback != null )
			{
				// The field is cleared before the call, so each callback runs at most once. A
				// callback may also install a new one through SetEndCallback without it being
				// wiped afterwards.
				System.Action temp_delegate = end_callback;
				end_callback = null;
				temp_delegate();
			}
		}

		// カメラ親変更
		protected bool ChangeParent( CAMERA_PARENT parent )
		{
			// カメラ管理
			if( BattleCameraManage.instance == null )
			{
				return false;
			}
			return BattleCameraManage.instance.ChangeCameraParent( parent );
		}

		// unity用回転計算
		protected bool CalcRotate( Vector3 target_position )
		{
			GameObject obj = null;

			if( BattleCameraManage.instance != null )
			{
				obj = BattleCameraManage.instance.cameraObject;
			}

			if( obj == null )
			{
				return false;
			}

			// Yaw comes from the horizontal part of the direction, turned about the world up axis.
			// Pitch comes from the height against the horizontal distance, turned about
			// Vector3.left, so the result has no roll.
			Vector3 direction = target_position - obj.transform.position;

			Vector3 n_direction = new Vector3( direction.x, 0, direction.z );
			// A target straight above or below has no horizontal length, so the rotation stays as
			// it was.
			if( n_direction.magnitude <= 0 )
			{
				return false;
			}
			float x_angle = StaticFunctionBattle.CalcVectorXZ2Angle( Vector3.forward, n_direction );
			Quaternion dir_x_q = Quaternion.AngleAxis( x_angle, Vector3.up );
			
			float y_angle = StaticFunctionBattle.CalcAtan2Deg( direction.y, n_direction.magnitude );
			Quaternion dir_y_q = Quaternion.AngleAxis( y_angle, Vector3.left );

			obj.transform.rotation = dir_x_q * dir_y_q;
			return true;
		}
	}

	// バトル機能：カメラ通常クラス
	public class BattleCameraNormal : BattleCameraBase
	{
		public UPDATE_MODE				update_mode;
		public enum UPDATE_MODE
		{
			Wait,
			Move,
			None,
		};
		
		private Action[]				m_updateFunctions;
		private Action[] updateFunctions
		{
			get
			{
				if( m_updateFunctions == null )
				{
					// The table is sized by None; the constructor fills the Wait and Move slots,
					// and Exec reads the field directly.
					m_updateFunctions = new Action[(int)UPDATE_MODE.None];
					for( int i = 0 ; i < (int)UPDATE_MODE.None ; ++i )
					{
						m_updateFunctions[i] = null;
					}
				}
				return m_updateFunctions;
			}
		}
		
		private BattleCameraManage.CAMERA_TYPE		camera_type;
		private BattlePlacementManage.PlacementInfo.Camera	camera_s;
		private BattlePlacementManage.PlacementInfo.Camera	camera_e;
		private float					move_time;
		private float					update_time;
		
		public BattleCameraNormal()
		{
			if( updateFunctions != null )
			{
				m_updateFunctions[(int)UPDATE_MODE.Wait] = UpdateWait;
				m_updateFunctions[(int)UPDATE_MODE.Move] = UpdateMove;
			}
		}

		// 移動計算
		private bool CalcMove()
		{
			// A zero move time, from a skip or from the info, snaps straight to the end camera and
			// avoids dividing by zero.
			if( move_time <= 0 )
			{
				// 終点を指定して、最後は終わる
				SetCamera( camera_e );
				return false;
			}
			// 減らしてこ
			update_time -= Time.deltaTime;
			
			
			if( update_time <= 0 )
			{
				// 終点を指定して、最後は終わる
				SetCamera( camera_e );
				return false;
			}

			// 残り時間
			float remaindTime = update_time / move_time;
			
			// 値算出
			BattlePlacementManage.PlacementInfo.Camera camera_work = new BattlePlacementManage.PlacementInfo.Camera();
			camera_work.camera_position	= camera_e.camera_position	+ ( ( camera_s.camera_position		- camera_e.camera_position ) 		) * remaindTime;
			camera_work.target_position	= camera_e.target_position	+ ( ( camera_s.target_position		- camera_e.target_position ) 		) * remaindTime;
			camera_work.field_of_view	= camera_e.field_of_view		+ ( ( camera_s.field_of_view			- camera_e.field_of_view ) 		) * remaindTime;
			camera_work.near_clip		= camera_e.near_clip			+ ( ( camera_s.near_clip				- camera_e.near_clip ) 			) * remaindTime;

			// カメラセット
			SetCamera( camera_work );

			return true;
		}
		
		// Wait中
		private void UpdateWait()
		{
			// カメラ変更指示が入ったら
			if( ChangeCamera() )
			{
				// 移動中に切り替え
				ChangeMode( UPDATE_MODE.Move );
			}
			else
			{
				// In Wait with no change this fires the end callback; since the callback is
				// one-shot, only the first such Exec has an effect.
				CalcEndCallback();
			}
		}
		
		// Move中
		private void UpdateMove()
		{
			// カメラ変更処理
			// 移動終わって
			if( !CalcMove() )
			{
				// 変更指示がはいってなかったら
				if( !ChangeCamera() )
				{
					// 待機に切り替え
					ChangeMode( UPDATE_MODE.Wait );
				}
			}
		}

		// UpdateModeを切り替え
		private void ChangeMode( UPDATE_MODE next_mode )
		{
			if( update_mode != next_mode )
			{
				update_mode = next_mode;
			}
		}
		
		// カメラ変更
		private bool ChangeCamera()
		{
			BattleCameraManage			camera_man	= BattleCameraManage.instance;
			BattlePlacementManage	placement_man	= BattlePlacementManage.instance;
			if( (placement_man == null)|| (camera_man == null) )
			{
				return false;
			}

			// カメラが同じだったら
			if( camera_type == camera_man.cameraType )
			{
				// 変更無し
				return false;
			}
			// 次のカメラ
			camera_e			= placement_man.GetCamera( camera_man.cameraType );
			// camera_type stays unchanged when the new camera is missing, so the change is tried
			// again on the next call.
			if( camera_e == null )
			{
				return false;
			}
			// 前のカメラ
			camera_s			= placement_man.GetCamera( camera_type );
			if( camera_s == null )
			{
				// With no previous camera, start equals end and the camera holds at the target for
				// the whole move time.
				camera_s	= camera_e;
			}

			move_time			= !camera_s.move_skip ? camera_info.move_time : 0f;	// skipするときの補間は行なわない
			
			update_time		= move_time;
			camera_type		= camera_man.cameraType;
			return true;
		}
		
		private bool SetCamera( BattlePlacementManage.PlacementInfo.Camera camera_info )
		{
			if( camera_info == null )
			{
				return false;
			}
			BattlePlacementManage placement_man = BattlePlacementManage.instance;
			if( placement_man == null )
			{
				return false;
			}
			BattleCameraManage camera_man = BattleCameraManage.instance;
			if( camera_man == null )
			{
				return false;
			}

			GameObject obj_camera = BattleCameraManage.instance.cameraObject;

			camera_man.fieldOfView	= camera_info.field_of_view;
			camera_man.nearClipPlane		= camera_info.near_clip;
			// Placement positions and targets are offsets from the placement root.
			obj_camera.transform.position	= placement_man.GetRootPosition() + camera_info.camera_position;

			CalcRotate( placement_man.GetRootPosition() + camera_info.target_position );
			return true;
		}

		// 完了したか
		public override bool IsDone()
		{
			return ( ( update_mode == UPDATE_MODE.Wait ) ? true : false );
		}

		// 初期化
		public override void Init()
		{
			base.Init();

			BattleCameraManage			camera_man			= BattleCameraManage.instance;
			BattlePlacementManage	placement_man		= BattlePlacementManage.instance;

			// Init reparents to the root, snaps to the current camera without blending, and
			// records its type so that the first Wait sees no change. If that camera is missing,
			// camera_type keeps its earlier value.
			ChangeParent( CAMERA_PARENT.Root );

			// 現在の状態を即時反映
			if( placement_man != null && camera_man != null )
			{
				BattlePlacementManage.PlacementInfo.Camera placement_camera = placement_man.GetCamera( camera_man.cameraType );
				if( placement_camera != null )
				{
					SetCamera( placement_camera );
					camera_type = camera_man.cameraType;
				}
			}
			ChangeMode( UPDATE_MODE.Wait );
		}	
		
		public override void Exec()
		{
			base.Exec();

			// 状態ごとの関数
			if( m_updateFunctions != null && update_mode < UPDATE_MODE.None )
			{
				if( m_updateFunctions[ (int)update_mode ] != null )
				{
					m_updateFunctions[ (int)update_mode ]();
				}
			}
		}

		public override void Exit( bool myself_cancel )
		{
			base.Exit( myself_cancel );
		}
	}
}

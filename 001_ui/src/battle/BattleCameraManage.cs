/*
 * Runs the battle's main camera. Setting finds the camera tagged MainCamera and moves it under a
 * new root object, which sits under this manager. It adds an Animation to the camera for camera
 * clips and another to the root for event clips. Clips load asynchronously from a path built from
 * the clip name and are registered under that name. ChangeCamera hands a CameraInfo to one of the
 * mode objects stored in an array indexed by CAMERA_MODE. Update runs the active mode each frame
 * and fires the stored end callback once the camera animation stops. OnDestroy puts the camera
 * back on its saved parent and pose.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace battle
{
	//--------------------------------------------------------------------------
	public enum CAMERA_PARENT
	{
		/// <summary>
		/// ConvertString2CameraParent casts each loop index to this enum, so these values must stay
		/// consecutive from zero.
		/// </summary>
		Player,
		Enemy,
		Root,
	}

	//--------------------------------------------------------------------------
	public class BattleCameraManage : BattleManageBase<BattleCameraManage>
	{
		//--------------------------------------------------------------------------
		public class CameraInfo
		{
			public			CAMERA_TYPE			type;
			/// <summary>
			/// anim names a clip for the camera's own Animation, and event_anim names a clip for
			/// the root's event Animation; both are parsed by _ReadyModelAnimClip.
			/// </summary>
			public			string				anim;
			public			string				event_anim;
			public			float				move_time;
			public			CAMERA_PARENT		parent;

			public CameraInfo()
			{
				type = CAMERA_TYPE.All;
				anim = string.Empty;
				event_anim = string.Empty;
				move_time = 0.1f;
				parent = CAMERA_PARENT.Root;
			}

			/// <summary>
			/// Copies every field; the strings are immutable, so the copy is independent of the
			/// source.
			/// </summary>
			public CameraInfo( CameraInfo a )
			{
				type = a.type;
				anim = a.anim;
				event_anim = a.event_anim;
				move_time = a.move_time;
				parent = a.parent;
			}

			/// <summary>
			/// Both clip names are left empty, so ReadyChangeCamera with these settings loads
			/// nothing: an empty name splits into one part, and _ReadyModelAnimClip skips loading
			/// and just calls back.
			/// </summary>
			public void Settings2D()
			{
				type = CAMERA_TYPE.Target;
				anim = string.Empty;
				event_anim = string.Empty;
				move_time = 0;
				parent = CAMERA_PARENT.Root;
			}
		}

		//--------------------------------------------------------------------------
		public enum CAMERA_TYPE
		{
			/// <summary>
			/// ConvertString2CameraType tests indices below Animation, so these values must stay
			/// consecutive, and Animation must remain the last one, acting as the fallback.
			/// </summary>
			All,
			Target,
			Select,
			Back,
			Room,
			Matching,
			Player,
			Animation,
		}

		//--------------------------------------------------------------------------
		public enum CAMERA_MODE
		{
			Normal,
			Animation,

			/// <summary>
			/// None is both the "no mode" value and the length of m_cameraList, so any new mode
			/// must be declared before it.
			/// </summary>
			None,
		}

		//! カメラタイプ
		public			CAMERA_TYPE				cameraType;

		//! カメラモード
		private			CAMERA_MODE				cameraMode;

		//! カメラ管理
		private			BattleCameraBase[]		m_cameraList;

		//! カメラオブジェクト
		private			GameObject				m_cameraObject;


		//! カメラアニメーション用ObjectのAnimation
		private			Animation				m_cameraAnimation;
		//! カメラアニメーション用オブジェクト
		private			GameObject				m_cameraRoot;


		//! 通常アニメーションのAnimation
		private			Animation				m_eventAnimation;

		//! 通常アニメーションのイベント管理
		private			AnimationBattleEventCall	m_battleEventCall;



		//! アニメーション名称
		private			string					now_anim;

		//! カメラコンポーネント
		private			Camera					m_cameraScript;
		/// <summary>
		/// Filled lazily by fovConvertAspect, which adds the component to the camera if it is
		/// missing.
		/// </summary>
		private			CameraFOVConvertAspect	m_fovConvertAspect	= null;

		//! 終了時のコールバック
		private			Action					end_callback;

		/* カメラを3D用でなく普通のカメラとして使用する為にバックアップする情報 */
		private			struct BackupCameraInfo
		{
			public	Transform					parent;
			public	Vector3						position;
			public	Quaternion					rotation;
		};
		/// <summary>
		/// Captured in SettingCamera before the camera is reparented, and restored in
		/// DisableCameraSetting.
		/// </summary>
		private			BackupCameraInfo		backupCameraInfo;


		//--------------------------------------------------------------------------
		private			BattleCameraBase[]		cameraList
		{
			get
			{
				// Allocated on first access with one slot per mode before None (two slots).
				// GetCameraBase reads m_cameraList directly, so it returns null until
				// AddCameraMode has gone through this property.
				if ( m_cameraList == null ) {
					m_cameraList	= new BattleCameraBase[ (int)CAMERA_MODE.None ];

					for ( int i = 0; i < (int)CAMERA_MODE.None; i++ ) {
						m_cameraList[i]	= null;
					}
				}
				return m_cameraList;
			}
		}

		//--------------------------------------------------------------------------
		public Action			EndCallback
		{
			// Replaces any pending callback without invoking it.
			set { end_callback = value; }
		}

		//--------------------------------------------------------------------------
		public GameObject		cameraObject
		{
			get { return m_cameraObject; }
		}

		//--------------------------------------------------------------------------
		public string			BattleEventStr
		{
			set {
				// Forwards the tag to the event-call component on the camera root; this is ignored
				// until Setting has created that component.
				if ( m_battleEventCall != null ) {
					m_battleEventCall._ActionTag	= value;
				}
			}
		}

		//--------------------------------------------------------------------------
		public Camera			cameraScript
		{
			get
			{
				// Cached after the first lookup; Unity's overloaded null check also treats a
				// destroyed component as null, which triggers a new lookup.
				if ( m_cameraScript == null && cameraObject != null ) {
					m_cameraScript	= m_cameraObject.GetComponent<Camera>();
				}
				return m_cameraScript;
			}
		}

		//--------------------------------------------------------------------------
		public CameraFOVConvertAspect	fovConvertAspect
		{
			get
			{
				// Merely reading this property attaches a CameraFOVConvertAspect to the camera
				// when it has none.
				if ( m_fovConvertAspect == null && cameraObject != null ) {
					m_fovConvertAspect	= m_cameraObject.GetComponent<CameraFOVConvertAspect>();
					if ( m_fovConvertAspect == null ) {
						m_fovConvertAspect	= m_cameraObject.AddComponent<CameraFOVConvertAspect>();
					}
				}

				return m_fovConvertAspect;
			}
		}

		//--------------------------------------------------------------------------
		public float			fieldOfView
		{
			get
			{
				// Prefers the aspect converter. Because reading it adds one whenever a camera
				// object exists, the plain Camera branch is used only when no converter can be
				// obtained; with neither, 0 is returned.
				if ( fovConvertAspect != null ) {
					return m_fovConvertAspect.field_of_view;
				}
				else if ( cameraScript != null ) {
					return m_cameraScript.fieldOfView;
				}

				return 0.0f;
			}

			set
			{
				if ( fovConvertAspect != null ) {
					m_fovConvertAspect.SetFieldOfView( value );
				}
				else if ( cameraScript != null ) {
					m_cameraScript.fieldOfView	= value;
				}
			}
		}

		//--------------------------------------------------------------------------
		public float			nearClipPlane
		{
			get
			{
				if ( cameraScript != null ) {
					return m_cameraScript.nearClipPlane;
				}

				return 0;
			}

			set
			{
				if ( cameraScript != null ) {
					m_cameraScript.nearClipPlane	= value;
				}
			}
		}

		//--------------------------------------------------------------------------
		public static CAMERA_PARENT ConvertString2CameraParent( string str )
		{
			// Requires an exact, case-sensitive match on the enum name. For example, "Enemy" gives
			// Enemy, while "enemy" or any unknown text falls back to Root.
			for ( int i = 0; i < System.Enum.GetNames( typeof( CAMERA_PARENT ) ).Length; i++ )
			{
				CAMERA_PARENT _type = (CAMERA_PARENT)i;

				if ( str.CompareTo( _type.ToString() ) == 0 )
				{
					return _type;
				}
			}
			return CAMERA_PARENT.Root;
		}

		//--------------------------------------------------------------------------
		public static CAMERA_TYPE ConvertString2CameraType( string str )
		{
			// For example, "Select" gives Select. The text "Animation", or any unmatched text,
			// falls back to Animation, which ChangeCamera routes to the animation mode.
			for ( int i = 0; i < (int)CAMERA_TYPE.Animation; i++ )
			{
				CAMERA_TYPE _type = (CAMERA_TYPE)i;

				if ( str.CompareTo( _type.ToString() ) == 0 )
				{
					return _type;
				}
			}
			return CAMERA_TYPE.Animation;
		}


		//--------------------------------------------------------------------------
		public bool			Setting()
		{
			if ( SettingCamera() != true ) {
				return false;
			}

			return true;
		}

		//--------------------------------------------------------------------------
		public void			SettingCameraMode()
		{
			// Until this runs, every mode slot is empty and ChangeCamera, IsDone and Update have
			// no mode object to use.
			AddCameraMode( CAMERA_MODE.Normal, new BattleCameraNormal() );
			AddCameraMode( CAMERA_MODE.Animation, new BattleCameraAnimation() );
		}

		//--------------------------------------------------------------------------
		public void			ReadyChangeCamera( CameraInfo cameraInfo, Action callback )
		{
			// Loads the camera clip first, then the event clip inside its completion, then calls
			// the caller's callback. info is the same object as the argument, so event_anim is
			// read only when the first load finishes.
			var info	= cameraInfo;
			var cb		= callback;

			_ReadyModelAnimClip( info.anim, false, () =>
			{
				_ReadyModelAnimClip( info.event_anim, true, cb );
			}
			);
		}

		//--------------------------------------------------------------------------
		protected void	_ReadyModelAnimClip( string clip_name, bool Is_Event, Action callback )
		{
			// Splits on underscores. The first two parts form the bundle name and the rest is
			// rejoined as the target, so "a_b_c_d" gives bundle "a_b" and target "c_d". Names with
			// fewer than three parts skip loading but still call back.
			string[]		_nameSplit = clip_name.Split( new char[]{ '_' } );

			string			_bundleName;
			string			_targetName;
			string 			_animPath;

			if ( _nameSplit.Length < 3 ) {
				callback();
				return;
			}

			_bundleName		= _nameSplit[0] + "_" + _nameSplit[1];

			_targetName		= string.Empty;
			for ( int i = 2; i < _nameSplit.Length; i++ ) {
				if ( i != 2 ) _targetName += "_";
				_targetName	+= _nameSplit[i];
			}

			_animPath	=  "01_Character_Assets/";
			// Any "em" anywhere in the clip name selects the enemy path. After "sphere/" is
			// removed, the bundle name must have at least seven characters or Substring throws.
			if ( clip_name.Contains( "em" ) ) 	// enemy
			{
				bool isSphere	= _bundleName.Contains( "sphere" );
				// Trace: "sphere/em12345_x_cam" gives bundle "sphere/em12345_x", then "em12345_x",
				// then "em12345". The path becomes
				// 01_Character_Assets/enemy/sphere/em12345/camera/cam.
				string enemy	= _bundleName.Replace( "sphere/", null );
				enemy			= enemy.Substring( 0, 7 );

				_animPath		+= "enemy/";
				if ( isSphere ) {
					_animPath	+= "sphere/";
				}
				_animPath		+= enemy;
			}
			else {
				_animPath		= _animPath + "player/" + _bundleName;
			}

			if (Is_Event) {
				_animPath	= _animPath + "/camera_event/";
			} else {
				_animPath	= _animPath + "/camera/";
			} 
			_animPath	= _animPath + _targetName;

			// The loaded clip is registered under the full clip_name, so later ChangeAnimation or
			// ChangeEventAnimation calls must use that name. The callback runs even when the
			// result is not an AnimationClip.
			ServiceLocator<FileLoader>.instance.loadAsync( _animPath, (path, res) => {
				AnimationClip clip = (res as AnimationClip);
				if ( clip != null ) {
					if (Is_Event){
						SetEventAnimation( clip_name, clip );
					}else{
						SetAnimation( clip_name, clip );
					}
				}

				callback();
				return;
            }, null, 0, false );
		}

		//--------------------------------------------------------------------------
		public bool			ChangeCamera( CameraInfo cameraInfo, Action callback )
		{
			// Returns true only when the animation mode is chosen; any other type goes to Normal
			// and returns false. So the result reports the mode, not success.
			switch( cameraInfo.type ) {
			case CAMERA_TYPE.Animation:
				ChangeMode( CAMERA_MODE.Animation, cameraInfo, callback );
				return true;

			default:
				ChangeMode( CAMERA_MODE.Normal, cameraInfo, callback );
				break;
			}

			return false;
		}

		//--------------------------------------------------------------------------
		public bool			IsDone()
		{
			// Reports done when no mode is active or the active slot is empty.
			BattleCameraBase	cameraBase	= GetCameraBase( cameraMode );
			if ( cameraBase != null ) {
				return cameraBase.IsDone();
			}

			return true;
		}

		//--------------------------------------------------------------------------
		public bool			SetAnimation( string key, AnimationClip clip )
		{
			if ( clip == null ) {
				return false;
			}
			if ( m_cameraAnimation == null ) {
				return false;
			}

			if ( string.IsNullOrEmpty( key ) ) {
				return false;
			}

			// A clip already registered under this key is kept, and a second clip with the same
			// key is ignored.
			if ( m_cameraAnimation.GetClip( key ) == null ) {
				m_cameraAnimation.AddClip( clip, key );
			}

			return	true;
		}

		//--------------------------------------------------------------------------
		public bool			ChangeAnimation( string key )
		{
			return ChangeAnimation( key, null );
		}

		//--------------------------------------------------------------------------
		public bool			ChangeAnimation( string key, Action callback )
		{
			if ( m_cameraAnimation == null ) {
				return false;
			}

			if ( string.IsNullOrEmpty( key ) ) {
				return false;
			}

			AnimationClip	clip	= m_cameraAnimation.GetClip( key );
			if ( clip == null ) {
				return false;
			}

			AnimationClip	now_clip	= m_cameraAnimation.GetClip( now_anim );

			// When switching away from a clip that is still playing, the old clip's callback is
			// fired before the new one is stored. The camera then cross-fades to the new clip
			// instead of cutting.
			if ( now_clip != null && m_cameraAnimation.IsPlaying( now_anim ) ) {
				// 最初のコールバックを実行してあげる必要がある
				CalcEndCallback();


				m_cameraAnimation.CrossFade( key );
			}
			else if ( m_cameraAnimation.Play( key ) != true ) {
				return false;
			}

			// The stored callback fires from Update when the camera animation stops, from
			// StopAnimation, or from the next cross-fade. A failed Play returns earlier and leaves
			// both now_anim and the callback unchanged.
			end_callback		= callback;

			now_anim			= key;

			return true;
		}

		//--------------------------------------------------------------------------
		public bool			IsPlayAnimation()
		{
			if ( m_cameraAnimation != null ) {
				return m_cameraAnimation.isPlaying;
			}

			return false;
		}

		//--------------------------------------------------------------------------
		public bool			SetEventAnimation( string key, AnimationClip clip )
		{
			if ( clip == null ) {
				return false;
			}
			if ( m_eventAnimation == null ) {
				return false;
			}

			if ( string.IsNullOrEmpty( key ) ) {
				return false;
			}

			if ( m_eventAnimation.GetClip( key ) == null ) {
				m_eventAnimation.AddClip( clip, key );
			}

			return true;
		}

		//--------------------------------------------------------------------------
		public bool			ChangeEventAnimation( string key )
		{
			if ( m_eventAnimation == null ) {
				return false;
			}

			if ( string.IsNullOrEmpty( key ) ) {
				return false;
			}

			// The result of Play is not checked, so this returns true even when no clip is
			// registered under the key.
			m_eventAnimation.Stop();
			m_eventAnimation.Play( key );

			return true;
		}

		//--------------------------------------------------------------------------
		public void			StopAnimation()
		{
			// The pending end callback is fired only when the camera Animation exists; stopping
			// only the event animation fires nothing.
			if ( m_eventAnimation != null ) {
				m_eventAnimation.Stop();
			}
			if ( m_cameraAnimation != null ) {
				m_cameraAnimation.Stop();

				CalcEndCallback();
			}
		}

		//--------------------------------------------------------------------------
		public void			CancelEndCallback()
		{
			// Drops the pending callback without invoking it.
			end_callback	= null;
		}

		//--------------------------------------------------------------------------
		public bool			ChangeCameraParent( CAMERA_PARENT parent )
		{
			// Root uses this manager's transform. Player and Enemy both use the model of
			// BattleActionMgr's current ActorType, so the argument does not choose between those
			// two. An ActorType of zero or a missing model returns false and leaves the parent
			// unchanged.
			if ( m_cameraRoot == null ) {
				return false;
			}

			Transform		parentTransform	= null;

			switch ( parent )
			{
			case CAMERA_PARENT.Root:
				parentTransform = transform;
				break;

			case CAMERA_PARENT.Player:
			case CAMERA_PARENT.Enemy:
				if ( BattleModelManage.instance != null ) {
					if ( (int)TSingleton<BattleActionMgr>.instance.ActorType != 0 ) {
						BattleModelManage.ModelInfo	targetInfo = BattleModelManage.instance.GetModelInfo( TSingleton<BattleActionMgr>.instance.ActorType );
						if ( targetInfo != null ) {
							parentTransform		= targetInfo.modelTransform;
						}
					}
				}
				break;
			}

			if ( parentTransform == null ) {
				return false;
			}


			// The local pose is reset only when the parent actually changes, so repeated calls
			// with the same parent keep the root's current local offset.
			if ( m_cameraRoot.transform.parent != parentTransform ) {
				m_cameraRoot.transform.parent		= parentTransform;
				m_cameraRoot.transform.localPosition	= Vector3.zero;
				m_cameraRoot.transform.localRotation	= Quaternion.identity;
			}

			return true;
		}

		#region	-------- カメラ情報設定 --------

		//--------------------------------------------------------------------------
		/**
		* カメラ情報設定
		*/
		private bool		SettingCamera()
		{
			// The resulting hierarchy is manager, then Camera Root (event Animation and event
			// call), then the camera (camera Animation). The camera is zeroed locally so it starts
			// at the root's origin.
			GameObject	cameraObject	= GameObject.FindGameObjectWithTag( "MainCamera" );

			if ( cameraObject == null ) {
				return false;
			}

			Camera		camera	= cameraObject.GetComponent<Camera>();

			if ( camera == null ) {
				return	false;
			}

			m_cameraObject	= camera.gameObject;
			m_cameraAnimation	= m_cameraObject.AddComponent<Animation>();

			backupCameraInfo.parent		= m_cameraObject.transform.parent;
			backupCameraInfo.position	= m_cameraObject.transform.position;
			backupCameraInfo.rotation	= m_cameraObject.transform.rotation;


			m_cameraRoot		= new GameObject();
			m_cameraRoot.name	= "Camera Root";

			m_eventAnimation	= m_cameraRoot.AddComponent<Animation>();
			m_battleEventCall	= m_cameraRoot.AddComponent<AnimationBattleEventCall>();

			m_cameraRoot.transform.parent			= transform;
			m_cameraRoot.transform.localPosition	= Vector3.zero;
			m_cameraRoot.transform.localRotation	= Quaternion.identity;
			m_cameraRoot.transform.localScale		= Vector3.one;


			m_cameraObject.transform.parent		= m_cameraRoot.transform;
			m_cameraObject.transform.localPosition	= Vector3.zero;
			m_cameraObject.transform.localRotation	= Quaternion.identity;

			return true;
		}

		//--------------------------------------------------------------------------
		/**
		* カメラ情報 解除
		*/
		private void		DisableCameraSetting()
		{
			// 終了
			var cameraBase = GetCameraBase( cameraMode );
			if ( cameraBase != null ) {
				// Leaves the active mode with false, then puts the camera back on its saved parent
				// and world pose before every reference is dropped.
				cameraBase.Exit( false );
			}

			if ( m_cameraObject != null ) {
				m_cameraObject.transform.parent		= ( backupCameraInfo.parent != null ) ? backupCameraInfo.parent : null;
				m_cameraObject.transform.position	= backupCameraInfo.position;
				m_cameraObject.transform.rotation	= backupCameraInfo.rotation;
			}

			m_cameraList		= null;

			m_cameraObject		= null;

			m_cameraAnimation	= null;
			m_eventAnimation	= null;
			m_cameraRoot		= null;
		}

		//--------------------------------------------------------------------------
		/**
		* モード追加
		*/
		private bool		AddCameraMode( CAMERA_MODE mode, BattleCameraBase option )
		{
			// Rejects None and any value past it, as well as a null mode object; a later call for
			// the same mode overwrites the slot.
			if ( (int)mode >= (int)CAMERA_MODE.None ) {
				return		false;
			}

			if ( option == null ) {
				return		false;
			}

			if ( cameraList != null && (int)mode < (int)CAMERA_MODE.None ) {
				cameraList[(int)mode]	= option;
			}

			return		true;
		}

		//--------------------------------------------------------------------------
		/**
		* モード切替
		*/
		private void		ChangeMode( CAMERA_MODE mode, CameraInfo cameraInfo, Action callback )
		{
			BattleCameraBase Modebattlecamera	= null;

			// Animation mode is always re-entered, even when it is requested again. It exits with
			// true when staying and false when switching, then Init runs on the new mode. Staying
			// in Normal only updates the info and callback without Init. From None there is
			// nothing to exit.
			if ( cameraMode == CAMERA_MODE.Animation || cameraMode != mode ) {
				Modebattlecamera	= GetCameraBase( cameraMode );
				if ( Modebattlecamera != null ) {
					// 終了
					Modebattlecamera.Exit( cameraMode == mode );
				}

				cameraMode			= mode;
				cameraType			= cameraInfo.type;

				Modebattlecamera	= GetCameraBase( cameraMode );
				if ( Modebattlecamera != null ) {
					Modebattlecamera.SetCameraInfo( cameraInfo );
					Modebattlecamera.SetEndCallback( callback );

					// 初期化
					Modebattlecamera.Init();
				}
			}
			else {
				Modebattlecamera	= GetCameraBase( cameraMode );
				if ( Modebattlecamera != null ) {
					Modebattlecamera.SetCameraInfo( cameraInfo );
					Modebattlecamera.SetEndCallback( callback );
				}

				cameraType			= cameraInfo.type;
			}
		}

		//--------------------------------------------------------------------------
		/**
		* アニメーションのクリップを取得
		*/
		private AnimationClip		GetNowClip()
		{
			// Returns null before any clip has been played through ChangeAnimation.
			if ( m_cameraAnimation == null ) {
				return	null;
			}

			if ( string.IsNullOrEmpty( now_anim ) ) {
				return	null;
			}

			return  m_cameraAnimation.GetClip( now_anim );
		}

		//--------------------------------------------------------------------------
		/**
		* 終了時の処理を計算させる
		*/
		private void		CalcEndCallback()
		{
			// The callback is cleared before it is invoked. This keeps it from running twice and
			// lets it install a new callback without that being wiped afterwards.
			if ( end_callback != null ) {
				var temp_callback = end_callback;
				end_callback = null;

				temp_callback();
			}
		}

		//--------------------------------------------------------------------------
		/**
		* カメラモード管理
		*/
		private BattleCameraBase	GetCameraBase( CAMERA_MODE mode )
		{
			// Returns null for None, before any mode is added, or after DisableCameraSetting.
			if ( m_cameraList != null ) {
				if ( (int)mode < (int)CAMERA_MODE.None ) {
					return m_cameraList[(int)mode];
				}
			}

			return null;
		}
		#endregion

		// --------------------------------------------------------------------------
		/**
		* アウェイク
		*/
		protected override void Awake()
		{
			base.Awake();

			// Starting at None makes Update and IsDone do nothing mode-related until ChangeCamera
			// selects a mode.
			m_cameraList	= null;
			cameraMode		= CAMERA_MODE.None;

			m_battleEventCall	= null;
		}

		// --------------------------------------------------------------------------
		public void		ClearCameraMode()
		{
			// Deselects the mode without calling Exit on it.
			cameraMode = CAMERA_MODE.None;
		}

		// --------------------------------------------------------------------------
		void Update()
		{
			//完了計算
			BattleCameraBase	cameraBase	= GetCameraBase( cameraMode );

			// Runs the active mode every frame; with no mode set, only the callback check below
			// runs.
			if ( cameraBase != null ) {
				cameraBase.Exec();
			}

			// Fires on the first frame the camera animation is not playing. A callback set through
			// EndCallback while nothing plays therefore fires on the next Update.
			if ( end_callback != null ) {
				if ( m_cameraAnimation != null && m_cameraAnimation.isPlaying != true ) {
					CalcEndCallback();
				}
			}
		}

		// --------------------------------------------------------------------------
		/**
		* 削除時の処理
		*/
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Restores the camera's saved parent and pose before this manager is gone.
			DisableCameraSetting();
		}
	}
}

/*
 * A singleton retire or pause button for battles, set up from BattleMgr's battle mode when it
 * wakes. In PvP, online PvP and team race it loads one PvP retire window asynchronously, and a
 * click opens it. In explore and team battle it stores the pause mode, and a click opens the pause
 * window, loading it first if no instance exists. Any other mode, or a missing BattleMgr, destroys
 * the button. setLock blocks clicks, and OnDestroy also destroys any pause window.
 */
using UnityEngine;
using ui;
using battle;

namespace ui.battle {
	public class RetireBtn : TMonoBehaviourSingleton<RetireBtn> {
		private static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
		private static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";
		
		[SerializeField] private GameObject[]				normalUIObj;
		[SerializeField] private GameObject[]				buddyUIObj;

		// モードによって開く各種ウィンドウが違うので保持
		private ui.cmn.CmnWindowPause.MODE					m_mode;
		
		private bool										m_is_lock							= false;

		protected override void Awake()
		{	
			base.Awake();

			if ( BattleMgr.Instance == null )
			{
				Destroy(gameObject);
			}
			else
			{
				switch( BattleMgr.Instance.battleMode )
				{
					case BATTLE5_MODE.PVP:
					case BATTLE5_MODE.PVP_ONLINE:
					case BATTLE5_MODE.TEAMRACE:	//	スピード対戦
						// An existing retire window is reused, so waking again creates no
						// duplicate.
						if ( PvP_RetireWindow.getInstance() != null ) { return; }

						UIMgr.create2DAsync( "Cmn_Window02", Global.getAnchor(  Global.ANCHOR.C ).transform , ( GameObject retire_window_obj ) => 
						{
							// If the loaded object is null, no window is set up, and later clicks
							// find no instance and return.
							if ( retire_window_obj == null ) { return; }

							PvP_RetireWindow m_retire = retire_window_obj.AddComponent< PvP_RetireWindow >();
							m_retire.initialize();
						}, null);
						break;

					case BATTLE5_MODE.EXPLORE:
						m_mode = ui.cmn.CmnWindowPause.MODE.SOLOBATTLE;
						break;

					case BATTLE5_MODE.TEAMBATTLE:
						m_mode = ui.cmn.CmnWindowPause.MODE.TEAMBATTLE;
						break;

					default:
						Destroy(gameObject);
						break;
				}
			}
		}

		protected override void OnDestroy()
		{
			//	シーンをまたいで残っている可能性があるため
			if (  ui.cmn.CmnWindowPause.Instance != null ) { GameObject.Destroy( ui.cmn.CmnWindowPause.Instance.gameObject ); }
			
			base.OnDestroy();
		}
		public void inout( bool b) {
			if( b) {
				// Skipped while the same clip is already playing, so repeated calls don't restart
				// it.
				if (!GetComponent<Animation>().IsPlaying(IN_ANIM_NAME))
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play( IN_ANIM_NAME);
				}
			}
			else {
				if (!GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME))
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Play(OUT_ANIM_NAME);
				}
			}
	}

		public void setLock( bool b) {
			m_is_lock = b;
		}

		public void SetBuddy( bool isBuddy ) {
			//	アニメを積まないようにUIコンポーネント毎にオンオフ
			if ( normalUIObj != null )
			{
				// Null arrays and null entries are skipped. Normal objects show when isBuddy is
				// false, and buddy objects show when it is true.
				for( int i = 0; i < normalUIObj.Length; ++i )
				{
					if ( normalUIObj[ i ] != null )
					{
						normalUIObj[ i ].SetActive( !isBuddy );
					}
				}
			}
			
			if ( buddyUIObj != null )
			{
				for( int i = 0; i < buddyUIObj.Length; ++i )
				{
					if ( buddyUIObj[ i ] != null )
					{
						buddyUIObj[ i ].SetActive( isBuddy );
					}
				}
			}
		}
		
		
		public void onClick() {
			if ( m_is_lock == true ) { return; }
			
			switch( BattleMgr.Instance.battleMode )
			{
				case BATTLE5_MODE.PVP :
				case BATTLE5_MODE.PVP_ONLINE : 
				case BATTLE5_MODE.TEAMRACE:
					// Ignored until the window loaded in Awake exists.
					if ( PvP_RetireWindow.getInstance() == null ) { return; }
					
					PvP_RetireWindow.getInstance().open();
				break;

				case BATTLE5_MODE.EXPLORE :
				case BATTLE5_MODE.TEAMBATTLE :
					if ( isCanOpenPause() == false ) { return; }

					if ( cmn.CmnWindowPause.Instance != null )
					{				
						cmn.CmnWindowPause.Instance.setMode( m_mode );
						cmn.CmnWindowPause.Instance.Open();
					}
					else
					{
						// This branch loads Cmn_WindowHint and the default branch loads
						// Cmn_WindowPause, yet both callbacks use CmnWindowPause.Instance, which
						// must exist once the load completes.
						UIMgr.create2DAsync( "Cmn_WindowHint", Global.getAnchor( Global.ANCHOR.C ).transform, ( GameObject retire_window_obj ) =>
						{
							// Checked again because a continue window may have opened while the
							// load was pending.
							if ( isCanOpenPause() == false ) { return; }
							
							cmn.CmnWindowPause.Instance.setMode( m_mode );
							cmn.CmnWindowPause.Instance.Open();

						} , null);
					}

				break;

				default :
					if ( isCanOpenPause() == false ) { return; }

					if ( cmn.CmnWindowPause.Instance != null )
					{				
						cmn.CmnWindowPause.Instance.setMode( m_mode );
						cmn.CmnWindowPause.Instance.Open();
					}
					else
					{
						UIMgr.create2DAsync( "Cmn_WindowPause", Global.getAnchor( Global.ANCHOR.C ).transform, ( GameObject retire_window_obj ) =>
						{
							if ( isCanOpenPause() == false ) { return; }
							
							cmn.CmnWindowPause.Instance.setMode( m_mode );
							cmn.CmnWindowPause.Instance.Open();

						} , null);
					}

				break;
			}
		}
		
		//	PvPのバトル中フォーカスを失ったため棄権ボタン禁止
		public void RetirePvPWindowClose()
		{
			if ( PvP_RetireWindow.getInstance() == null ) { return; }
			
			PvP_RetireWindow.getInstance().close();
		}
		
		private bool isCanOpenPause()
		{
			//	コンティニューウィンドウの終了待ち中なら開かない
			if ( cmn.CmnWindowContinue.Instance != null && cmn.CmnWindowContinue.Instance.IsOpened == true ) { return false; }
			
			return true;
		}
	}
}

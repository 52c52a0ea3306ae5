/*
 * A singleton side button that alternates between profile and status modes. setMode stores the
 * mode and swaps the sprite, and onClick dispatches on that same stored mode to the matching
 * BuddyInfoScene handler, so the picture shown and the action taken come from one field. Awake
 * starts it in PROFILE mode.
 */
using UnityEngine;
using ui;
using ui.common;

namespace ui
{
	namespace buddyinfo
	{
		public class BuddyInfoBtn : TMonoBehaviourSingleton<BuddyInfoBtn>
		{
			//=====================================================================================
			// データメンバ
			[SerializeField] private UISprite m_img;
	
			private static readonly string PROFILE_SPRITE_NAME = "SideBtn_CardInfo_00";
			private static readonly string STATUS_SPRITE_NAME = "SideBtn_CardInfo_01";
	
			private MODE m_mode;		// ボタンモード
			
			public enum MODE 
			{
				PROFILE,
				STATUS,
			}
			//=====================================================================================
			// メソッド
			protected override void Awake()
			{
				base.Awake();
				setMode( MODE.PROFILE );
			}
			
			public void setMode( MODE mode )
			{
				m_mode = mode;
				
				switch( m_mode )
				{
					case BuddyInfoBtn.MODE.PROFILE:
						m_img.spriteName = PROFILE_SPRITE_NAME;
					break;
				
					case BuddyInfoBtn.MODE.STATUS:
						m_img.spriteName = STATUS_SPRITE_NAME;
					break;
				}
			}
	
			//=====================================================================================
			public void onClick() {
				// In PROFILE mode a click calls onClickProfile, and in STATUS mode it calls
				// onClickStatus; the enum has no other value.
				switch( m_mode )
				{
					case BuddyInfoBtn.MODE.PROFILE:
						BuddyInfoScene.Instance.onClickProfile();
					break;
				
					case BuddyInfoBtn.MODE.STATUS:
						BuddyInfoScene.Instance.onClickStatus();
					break;
				}
			}
		}
	}
}

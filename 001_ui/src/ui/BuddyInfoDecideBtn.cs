/*
 * A singleton decide button with FUSION and OK modes: in FUSION a click calls the scene's
 * evolution-and-experience handler, and in OK it closes BuddyInfoScene. Awake starts it in FUSION.
 */
using UnityEngine;
using ui;
using ui.common;

namespace ui
{
	namespace buddyinfo
	{
		public class BuddyInfoDecideBtn : TMonoBehaviourSingleton<BuddyInfoDecideBtn>
		{
			//=====================================================================================
			// データメンバ
			[SerializeField] UISprite m_img;
	
			private static readonly string OK_SPRITE_NAME = "SideBtn_Ok_10";
			private static readonly string FUSION_SPRITE_NAME = "SideBtn_ExpEvo_00";
	
			private MODE m_mode = MODE.FUSION;
			
			public enum MODE 
			{
				NONE,
				FUSION,
				OK,	
			}
			//=====================================================================================
			// メソッド
			protected override void Awake()
			{
				base.Awake();
				setMode( MODE.FUSION );
			}
			
			public void setMode( MODE mode )
			{
				m_mode = mode;
				// Only OK gets its own sprite; FUSION and NONE both show the fusion sprite.
				if ( m_mode == BuddyInfoDecideBtn.MODE.OK )
				{
					m_img.spriteName = OK_SPRITE_NAME;
				}
				else
				{
					m_img.spriteName = FUSION_SPRITE_NAME;
				}
			}
	
			//=====================================================================================
			public void onClick() {
				// NONE matches no case, so the button looks like fusion but a click does nothing.
				switch( m_mode )
				{
					case BuddyInfoDecideBtn.MODE.FUSION:
						BuddyInfoScene.Instance.onClickEvoAndExp();
					break;
				
					case BuddyInfoDecideBtn.MODE.OK:
						BuddyInfoScene.Instance.Close();
					break;
				}
			}
		}
	}
}

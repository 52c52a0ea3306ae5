/*
 * A singleton side button whose mode picks one of three sprites (back, close, next) and whose
 * click raises onCloseFunc. Awake starts it in BACK mode. setMode only swaps the sprite, and
 * onClick ignores the mode, so every mode fires the same event.
 */
using System;
using UnityEngine;
using ui;
using ui.common;

namespace ui
{
	namespace buddyinfo
	{
		public class BuddyInfoBackBtn : TMonoBehaviourSingleton<BuddyInfoBackBtn>
		{
			//=====================================================================================
			// データメンバ
			[SerializeField] private UISprite m_img;
	
			private static readonly string BACK_SPRITE_NAME = "SideBtn_Back_00";
			private static readonly string CLOSE_SPRITE_NAME = "SideBtn_Close_00";
			private static readonly string NEXT_SPRITE_NAME = "SideBtn_Next_00";

			/// <summary>
			/// Raised by onClick. It has no subscribers until a caller adds one, and a click with
			/// none does nothing.
			/// </summary>
			public event Action onCloseFunc;
	
			private MODE m_mode;		// ボタンモード
			
			public enum MODE 
			{
				BACK,		// 戻る
				CLOSE,		// 閉じる
				NEXT,		//	次
			}
			//=====================================================================================
			// メソッド
			protected override void Awake()
			{
				base.Awake();
				// Runs after base.Awake so the sprite already matches BACK before the button is
				// used.
				setMode( MODE.BACK );
			}
			
			public void setMode( MODE mode )
			{
				m_mode = mode;
				
				switch( m_mode )
				{
					case BuddyInfoBackBtn.MODE.BACK:
						m_img.spriteName = BACK_SPRITE_NAME;
					break;
				
					case BuddyInfoBackBtn.MODE.CLOSE:
						m_img.spriteName = CLOSE_SPRITE_NAME;
					break;	
			
					case BuddyInfoBackBtn.MODE.NEXT:
						m_img.spriteName = NEXT_SPRITE_NAME;
					break;
				}
			}
	
			//=====================================================================================
			public void onClick() {
				if ( onCloseFunc != null )
				{
					onCloseFunc();
				}
			}
		}
	}
}

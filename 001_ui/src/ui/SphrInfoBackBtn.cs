/*
 * Singleton side button whose sprite follows a mode: back, close or next. It starts in BACK mode
 * after Awake.
 */
using UnityEngine;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoBackBtn : TMonoBehaviourSingleton<SphrInfoBackBtn>
		{
			private static readonly string BACK_SPRITE_NAME = "SideBtn_Back_00";
			private static readonly string CLOSE_SPRITE_NAME = "SideBtn_Close_00";
			private static readonly string NEXT_SPRITE_NAME = "SideBtn_Next_00";

			public enum MODE {
				BACK = 0,
				CLOSE,
				NEXT
			};

			[SerializeField]
			private UISprite		m_img;

			private MODE			m_mode;

			public event System.Action onCloseFunc = null;

			protected override void Awake()
			{
				base.Awake();
				this.setMode( MODE.BACK );
			}

			/// <summary>
			/// The mode only picks the sprite; a click behaves the same in every mode.
			/// </summary>
			public void setMode( MODE p_mode )
			{
				m_mode = p_mode;

				switch( m_mode ) {
				case MODE.BACK:
					m_img.spriteName = BACK_SPRITE_NAME;
					break;
				case MODE.CLOSE:
					m_img.spriteName = CLOSE_SPRITE_NAME;
					break;
				case MODE.NEXT:
					m_img.spriteName = NEXT_SPRITE_NAME;
					break;
				}
			}

			/// <summary>
			/// Invokes every onCloseFunc subscriber, and does nothing when there are none.
			/// </summary>
			public void onClick()
			{
				if( onCloseFunc != null ) {
					onCloseFunc();
				}
			}
		}
	}
}

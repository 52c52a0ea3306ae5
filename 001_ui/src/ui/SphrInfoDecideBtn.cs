/*
 * Singleton side button that always shows the fusion sprite. In FUSION mode a click calls
 * SphrInfoScene.onClickEvoAndExp.
 */
using UnityEngine;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoDecideBtn : TMonoBehaviourSingleton<SphrInfoDecideBtn>
		{
			private static readonly string FUSION_SPRITE_NAME = "SideBtn_ExpEvo_00";

			public enum MODE {
				NONE = 0,
				FUSION
			};

			[SerializeField]
			private UISprite		m_img;

			private MODE			m_mode = MODE.FUSION;

			protected override void Awake()
			{
				base.Awake();
				this.setMode( MODE.FUSION );
			}

			/// <summary>
			/// Every mode gets the same sprite; NONE only stops onClick from doing anything.
			/// </summary>
			public void setMode( MODE p_mode )
			{
				m_mode = p_mode;

				m_img.spriteName = FUSION_SPRITE_NAME;
			}

			public void onClick()
			{
				switch( m_mode ) {
				case MODE.FUSION:
					SphrInfoScene.Instance.onClickEvoAndExp();
					break;
				}
			}
		}
	}
}

/*
 * Shows a side button whose stored mode picks both its sprite and what a click asks of the
 * CardInfoWindow singleton; Awake starts it in OK mode, and callers switch modes through setMode.
 */
using UnityEngine;

namespace ui.cardinfo
{
	/// <summary>
	/// Side decide button of the card info window: OK closes it, GACHAAGAIN draws again, FUSION
	/// goes to fusion with the shown card.
	/// </summary>
	public class CardInfoDecideBtn : TMonoBehaviourSingleton<CardInfoDecideBtn>
	{
		public enum MODE
		{
			OK,
			GACHAAGAIN,
			FUSION,
		}
		private static readonly string OK_SPRITE_NAME = "SideBtn_Ok_10";
		private static readonly string GACHAAGAIN_SPRITE_NAME = "SideBtn_GachaAgain_00";
		private static readonly string FUSION_SPRITE_NAME = "SideBtn_ExpEvo_00";

		[SerializeField]
		private UISprite m_img = null;
		private MODE m_mode = MODE.OK;

		protected override void Awake()
		{
			base.Awake();
			setMode(MODE.OK);
		}

		/// <summary>
		/// m_img must be assigned in the inspector, since this writes its sprite name without a
		/// null check.
		/// </summary>
		public void setMode(MODE mode)
		{
			m_mode = mode;
			switch (m_mode)
			{
				case MODE.OK:
					m_img.spriteName = OK_SPRITE_NAME;
					break;
				case MODE.GACHAAGAIN:
					m_img.spriteName = GACHAAGAIN_SPRITE_NAME;
					break;
				case MODE.FUSION:
					m_img.spriteName = FUSION_SPRITE_NAME;
					break;
			}
		}

		public void onClick()
		{
			// The action follows m_mode rather than the sprite, so the two stay in step only when
			// the mode is changed through setMode.
			switch (m_mode)
			{
				case MODE.OK:
					TMonoBehaviourSingleton<CardInfoWindow>.Instance.close();
					break;
				case MODE.GACHAAGAIN:
					TMonoBehaviourSingleton<CardInfoWindow>.Instance.onClickGachaAgain();
					break;
				case MODE.FUSION:
					TMonoBehaviourSingleton<CardInfoWindow>.Instance.onClickFusion();
					break;
			}
		}
	}
}

using UnityEngine;

namespace ui.cardinfo
{
	/// <summary>
	/// Side button that toggles the card info window between profile and status views.
	/// </summary>
	public class CardInfoBtn : TMonoBehaviourSingleton<CardInfoBtn>
	{
		public enum MODE
		{
			PROFILE,
			STATUS,
		}
		private static readonly string PROFILE_SPRITE_NAME = "SideBtn_CardInfo_00";
		private static readonly string STATUS_SPRITE_NAME = "SideBtn_CardInfo_01";

		[SerializeField]
		private UISprite m_img = null;
		private MODE m_mode = MODE.PROFILE;

		protected override void Awake()
		{
			base.Awake();
			setMode(MODE.PROFILE);
		}

		public void setMode(MODE mode)
		{
			m_mode = mode;
			switch (m_mode)
			{
				case MODE.PROFILE:
					m_img.spriteName = PROFILE_SPRITE_NAME;
					break;
				case MODE.STATUS:
					m_img.spriteName = STATUS_SPRITE_NAME;
					break;
			}
		}

		public void onClick()
		{
			// The action follows the stored mode; the window sets the next mode when it switches.
			switch (m_mode)
			{
				case MODE.PROFILE:
					TMonoBehaviourSingleton<CardInfoWindow>.Instance.onClickProfile();
					break;
				case MODE.STATUS:
					TMonoBehaviourSingleton<CardInfoWindow>.Instance.onClickStatus();
					break;
			}
		}
	}
}

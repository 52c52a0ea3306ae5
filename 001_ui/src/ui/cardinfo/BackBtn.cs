using UnityEngine;

namespace ui.cardinfo
{
	/// <summary>
	/// Side back button of the card info window; the mode only picks the sprite (back, close or
	/// next), a click always closes the window.
	/// </summary>
	public class BackBtn : TMonoBehaviourSingleton<BackBtn>
	{
		public enum MODE
		{
			BACK = 0,
			CLOSE,
			NEXT
		}
		private static readonly string BACK_SPRITE_NAME = "SideBtn_Back_00";
		private static readonly string CLOSE_SPRITE_NAME = "SideBtn_Close_00";
		private static readonly string NEXT_SPRITE_NAME = "SideBtn_Next_00";

		[SerializeField]
		private UISprite m_img = null;
		private MODE m_mode = MODE.BACK;

		protected override void Awake()
		{
			base.Awake();
			setMode(MODE.BACK);
		}

		public void setMode(MODE mode)
		{
			m_mode = mode;
			switch (m_mode)
			{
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

		public void onClick()
		{
			TMonoBehaviourSingleton<CardInfoWindow>.Instance.close();
		}
	}
}

/*
 * Singleton side button whose sprite and click action follow m_mode. HOME and BACK both call
 * Deck.OnBack and differ only in sprite. BACK_COPY shows the back sprite but calls OnBackCopy.
 * Awake resets the mode to HOME, so any other mode must be set after Awake.
 */
using UnityEngine;

namespace ui.deck
{
	/// <summary>
	/// T`ドのボタン.
	/// </summary>
	public class DeckBackBtn : TMonoBehaviourSingleton<DeckBackBtn> {
		public enum MODE{
			HOME,
			BACK,
			BACK_COPY,
		};

		[SerializeField] private UISprite m_img;
		private MODE m_mode;

		private static readonly string   HOME_SPRITE_NAME = "SideBtn_Home_00";
		private static readonly string   BACK_SPRITE_NAME = "SideBtn_Back_00";

		// Use this for initialization
		protected override void Awake () {
			base.Awake();
			setMode(MODE.HOME);
		}

		// ------------------------------------------------------------
		/// mode]定.
		// ------------------------------------------------------------
		public void setMode( MODE t ){
			m_mode = t;
			// Only the sprite changes here; onClick reads m_mode to choose the action.
			switch(m_mode){
			case MODE.HOME:
				m_img.spriteName = HOME_SPRITE_NAME;
				break;
			case MODE.BACK:
			case MODE.BACK_COPY:
				m_img.spriteName = BACK_SPRITE_NAME;
				break;
			}
		}
		
		public void onClick() {
			switch(m_mode){
			case MODE.HOME:
			case MODE.BACK:
				TSceneBaseBehaviourSingleton<Deck>.instance.OnBack();
				break;
			case MODE.BACK_COPY:
				TSceneBaseBehaviourSingleton<Deck>.instance.OnBackCopy();
				break;
			}
		}
	}
}

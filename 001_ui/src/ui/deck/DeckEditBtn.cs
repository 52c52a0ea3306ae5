using UnityEngine;

namespace ui.deck
{
/// <summary>
/// TT`ンボタン.
/// </summary>
public class DeckEditBtn : INSMonoBehaviour {
	/// <summary>
	/// In DECIDE mode, a pending copy deck (CopyDeckInfo) sends the decision to OnDecideCopy instead of OnDecide.
	/// </summary>
	public enum MODE{
		EDIT,
		DECIDE,
	};

	[SerializeField] private UISprite m_img;

	private MODE m_mode;

	private static readonly string   EDIT_SPRITE_NAME = "SideBtn_DeckEdit_00";
	private static readonly string   DECIDE_SPRITE_NAME = "SideBtn_Ok_00";

	// Use this for initialization
	private void Awake () {
		setMode(MODE.EDIT);
	}

	// ------------------------------------------------------------
	/// mode]定.
	// ------------------------------------------------------------
	public void setMode( MODE t ){
		m_mode = t;
		switch(m_mode){
		case MODE.EDIT:
			m_img.spriteName = EDIT_SPRITE_NAME;
			break;
		case MODE.DECIDE:
			m_img.spriteName = DECIDE_SPRITE_NAME;
			break;
		}
	}
	
	public void onClick() {
		switch(m_mode){
		case MODE.EDIT:
			TSceneBaseBehaviourSingleton<Deck>.instance.OnEdit();
			break;
		case MODE.DECIDE:
			if(TSingleton<GameMgr>.instance.CopyDeckInfo != null){
				TSceneBaseBehaviourSingleton<Deck>.instance.OnDecideCopy();
			}else{
				TSceneBaseBehaviourSingleton<Deck>.instance.OnDecide();
			}
			break;
		}
	}
}

}

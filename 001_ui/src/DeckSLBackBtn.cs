/*
 * Side button of the deck screen that swaps its sprite between a back look and a home look, and
 * forwards clicks to click_callback subscribers.
 */
using UnityEngine;

public class DeckSlBackBtn : UI_InOutObject
{
    public enum SPRITE
    {
        Back,
        Home,
    }
    [SerializeField]
    private UISprite m_SideButton;

    //----------------------------------------------------
    // -- 変数
    //----------------------------------------------------
    public event System.Action click_callback;

    //----------------------------------------------------
    // -- スプライト入れ替える
    //----------------------------------------------------
    public void ChangeSprite( SPRITE sprite )
    {
        // Builds the name from the enum member's name, so Home gives "SideBtn_Home_00".
        m_SideButton.spriteName = "SideBtn_" + sprite.ToString() + "_00";
    }

    //----------------------------------------------------
    // -- クリック時
    //----------------------------------------------------
    void onClick()
    {
        // With no subscriber, a click does nothing.
        if ( click_callback != null )
        {
            click_callback();
        }
    }
}

/*
 * A side button that switches its sprite between the back and home variants and passes clicks on
 * to subscribers of click_callback.
 */
using System;
using UnityEngine;

namespace ui.decksl
{
    public class DeckSlBackBtn : UI_InOutObject
    {
        [SerializeField]
        private UISprite m_sprite;

        public enum SPRITE
        {
            Back = 0,
            Home,
        }

        public event Action click_callback;

        public void ChangeSprite(SPRITE spr)
        {
            // Back gives "SideBtn_Back_00" and Home gives "SideBtn_Home_00".
            m_sprite.spriteName = "SideBtn_" + spr.ToString() + "_00";
        }


        void onClick()
        {
            if (click_callback != null)
            {
                click_callback();
            }
        }
    }
}

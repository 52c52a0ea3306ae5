/*
 * Button that opens a view-mode picker window and mirrors the chosen mode as its selected image.
 * Start loads the window asynchronously and hides it, and until it arrives, clicks and SetOpenType
 * do nothing. The window's close callback writes the chosen ViewMode back as the selected index,
 * so image indices must line up with ViewMode values.
 */
using UnityEngine;
using ui.common;
using ui.card_inve;

namespace ui.common
{
    public class CardViewImageChangeBtn : MultiImageChangeButton
    {
        private CardInveCardViewChangeWindow cardViewChangeWindow;

        public enum OpenType
        {
            Card,
            Buddy,
        }

        [SerializeField]
        private int clickSE_ID = 1001000;

        void Start()
        {
            // 遅延ロード
            UIMgr.create2DAsync("CardInve_FilterMenu02", Global.ANCHOR.C, Global.LAYER.N,
                _ogj =>
                {
                    if (_ogj == null)
                    {
                        return;
                    }

                    cardViewChangeWindow = _ogj.GetComponent<CardInveCardViewChangeWindow>();
                    cardViewChangeWindow.me_close_callback += OnChardViewChange;

                    _ogj.SetActive(false);
                }, this);
        }

        public void SetOpenType(OpenType _type)
        {
            if (cardViewChangeWindow != null)
            {
                cardViewChangeWindow.SetOpenMode(_type == OpenType.Buddy);
            }
        }

        /// <summary>
        /// Opens the picker preset to the current index and plays clickSE_ID.
        /// </summary>
        protected override void OnClick()
        {
            if (cardViewChangeWindow != null)
            {
                cardViewChangeWindow.Open((CardIcon20_00.ViewMode)selectedIndex);
                Sound.onShotSE(clickSE_ID, 1f, 0f);
            }
        }

        private void OnChardViewChange(CardIcon20_00.ViewMode mode)
        {
            selectedIndex = (int)mode;
            SetSelectedIndexNotEvents((int)mode);
        }
    }
}

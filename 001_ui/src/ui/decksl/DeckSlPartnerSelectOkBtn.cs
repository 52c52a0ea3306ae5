using System;

namespace ui.decksl
{
    /// <summary>
    /// Forwards each click to the click_callback subscribers; with no subscribers, a click does
    /// nothing.
    /// </summary>
    public class DeckSlPartnerSelectOkBtn : INSMonoBehaviour
    {
		//! クリックコールバック
		public event Action click_callback;

        /** クリック処理
			 */
        public void onClick()
        {
			if (click_callback != null)
			{
				click_callback();
			}
        }
    }
}

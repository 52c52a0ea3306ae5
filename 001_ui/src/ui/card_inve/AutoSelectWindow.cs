/*
 * Two-choice window that reports auto fusion or auto love-up through
 * m_on_decision_auto_select_func and then closes. The close button closes without reporting.
 * Callers can replace the two button labels.
 */
using UnityEngine;

namespace ui.card_inve
{
	public class AutoSelectWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField]
		private UILabel					m_auto_fusion_desc_lbl;
		[SerializeField]
		private UILabel					m_auto_fusion_btn_lbl;
		[SerializeField]
		private UILabel					m_auto_love_up_desc_lbl;
		[SerializeField]
		private UILabel					m_auto_love_up_btn_lbl;

		public enum AutoSelectMode
		{
			FUSION,
			LOVE_UP,
		}

		public event System.Action<AutoSelectMode>	m_on_decision_auto_select_func;

		public void setTopButtonText( string text ) { m_auto_fusion_btn_lbl.text = text; }
		public void setBottomButtonText( string text ) { m_auto_love_up_btn_lbl.text = text; }
        /// <summary>
        /// Listeners are notified before the window closes, and it closes even if none are
        /// subscribed.
        /// </summary>
        private void onAutoFusionButton()
        {
            if (this.m_on_decision_auto_select_func != null) {
                this.m_on_decision_auto_select_func( AutoSelectMode.FUSION );
			}
            this.Close();
        }
        private void onAutoLoveUpButton()
        {
            if (this.m_on_decision_auto_select_func != null) {
                this.m_on_decision_auto_select_func( AutoSelectMode.LOVE_UP );
            }
            this.Close();
        }
        private void onCloseButton()
        {
            this.Close();
        }
    }
};

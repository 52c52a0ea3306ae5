/*
 * Edits the auto love-up settings. Only the notify type is carried in and out of SelectionDesc;
 * the favourite-only toggle is reset to unselected on each Open and is never read back.
 */
using UnityEngine;

namespace ui.card
{
	public class AutoLoveupMaterialSettingWindow : ui.cmn.CmnWindowBase
	{
		public struct SelectionDesc
		{
			public AUTO_FUSION_NOTIFY_TYPE	notify_type;
		};
		
		[SerializeField]
		private UILabel					m_title_lbl;
        [SerializeField]
        private ui.common.ToggleSprite	m_favarite_only_tgl;
		[SerializeField]
		private ui.common.ToggleGroup	m_notify_setting_tgl_grp;

		public event System.Action<SelectionDesc>	m_on_decision_setting_func;

		/// <summary>
		/// Selects the toggle whose index equals the notify enum value, then opens the window.
		/// </summary>
		public void Open( SelectionDesc desc )
		{
			m_favarite_only_tgl.SetSelectedFlagNotEvents(ui.common.ToggleState.Unselected);
			m_notify_setting_tgl_grp.SetToggleState((int)desc.notify_type, ui.common.ToggleState.Selected, false);
			this.Open();
		}
		/// <summary>
		/// Sends the selected notify toggle index, cast to AUTO_FUSION_NOTIFY_TYPE, to listeners,
		/// then closes.
		/// </summary>
		private void onDecisionButton()
		{
			if( m_on_decision_setting_func != null ){
                m_on_decision_setting_func( new SelectionDesc(){
							notify_type				= (AUTO_FUSION_NOTIFY_TYPE)m_notify_setting_tgl_grp.GetSelectedToggleIndex()
					});
			}
			this.Close();
		}
		private void onCloseButton()
		{
            this.Close();
		}
	};
};

/*
 * Shows the results of an auto-fusion or auto love-up run as a dynamic list. The caller must pass
 * in the result array with setFusionResultInfo or setLoveupResultInfo before opening. That call
 * sets open_mode and the title, and DoOpen sizes the list from that array's length and scrolls
 * back to the first item. Each list item then pulls its entry through getFusionResultInfo or
 * getLoveupResultInfo using open_mode.
 */
using UnityEngine;

namespace ui.card_inve
{
	public class AutoFusionResultWindow : ui.cmn.CmnWindowBase
	{
		public enum OpenMode {
			FUSION = 0,
			LOVE_UP,
		};

		[SerializeField]
		private UILabel					m_title_lbl;
		[SerializeField]
		private ui.common.DynamicList	m_result_list;
		
		public event System.Action		m_on_close_func;
		private proto.FusionResultCardInfo[]		m_fusion_result_info_ary;
		private proto.CardLoveupResultInfo[]		m_loveup_result_info_ary;

		private OpenMode	m_open_mode;

		/// <summary>
		/// Written only by the two result setters; list items read it to choose which array and
		/// layout to use.
		/// </summary>
		public OpenMode open_mode {
			get { return m_open_mode; }
			private set { m_open_mode = value; }
		}

		protected override void DoOpen()
		{
			// Reads the array for the current mode, so opening before the matching setter has
			// supplied an array fails on .Length.
			updateCardIcon();
			m_result_list.setItemIndex(0, false);
		}
		public void setFusionResultInfo( proto.FusionResultCardInfo[] info_ary )
		{
			this.open_mode = OpenMode.FUSION;
			m_fusion_result_info_ary = info_ary;
			this.setTitleText( StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 9, 0)  );
		}
		public void setLoveupResultInfo( proto.CardLoveupResultInfo[] info_ary )
		{
			this.open_mode = OpenMode.LOVE_UP;
			m_loveup_result_info_ary = info_ary;
			this.setTitleText( StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 9, 1)  );
		}
		private	void updateCardIcon()
		{
			switch( open_mode ){
			case OpenMode.FUSION:
				m_result_list.setItemCount( m_fusion_result_info_ary.Length );
				break;
			case OpenMode.LOVE_UP:
				m_result_list.setItemCount( m_loveup_result_info_ary.Length );
				break;
			}
			m_result_list.updateItems();
		}
		public void setTitleText( string text )
		{
			m_title_lbl.text = text;
		}
		/// <summary>
		/// Returns null when no array is set or the index is at or past its end; the list item
		/// treats null as nothing to show.
		/// </summary>
		public proto.FusionResultCardInfo getFusionResultInfo( int index )
		{
			if( m_fusion_result_info_ary == null ){
				return null;
			}
			if( index >= m_fusion_result_info_ary.Length ){
				return null;
			}
			return m_fusion_result_info_ary[index];
		}
		public proto.CardLoveupResultInfo getLoveupResultInfo( int index )
		{
			if( m_loveup_result_info_ary == null ){
				return null;
			}
			if( index >= m_loveup_result_info_ary.Length ){
				return null;
			}
			return m_loveup_result_info_ary[index];
		}
        private void onCloseButton()
        {
			// The window is closed before close listeners are notified.
			this.Close();
			if( m_on_close_func != null ){
				m_on_close_func();
			}
        }
	};
};

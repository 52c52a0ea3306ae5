/*
 * Holds the log screen's select, voice download and voice delete buttons. It switches the two
 * voice buttons from a CPKMgr download status, which LogMainListItem pushes for the selected
 * section.
 */
using UnityEngine;

namespace ui.story
{
	public class StMainSl_LogSideBtn : TMonoBehaviourSingleton<StMainSl_LogSideBtn>
	{
		/* ============
		 * SerializeField
		 */
		[SerializeField] private GameObject m_select_btn;
		[SerializeField] private GameObject m_voicedl_btn;
		[SerializeField] private GameObject m_voicedel_btn;

		public GameObject selectBtn		{ get { return m_select_btn;	} }
		public GameObject voicedlBtn	{ get { return m_voicedl_btn;	} }
		public GameObject voicedelBtn	{ get { return m_voicedel_btn;	} }


		/* =====
		 * public
		 */
		public bool initialize()
		{
			// Does no setup and always returns true.
			return true;
		}

		public void setVoiceBtnForStatus( CPKMgr.DOWNLOAD_STATUS voice_status )
		{
			switch( voice_status ) {
			case CPKMgr.DOWNLOAD_STATUS.DOWNLOADED:
				m_voicedl_btn.SetActive(false);
				m_voicedel_btn.SetActive(true);
				break;

			case CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD:
				m_voicedl_btn.SetActive(true);
				m_voicedel_btn.SetActive(false);
				break;

			// Any status besides DOWNLOADED and UN_DOWNLOAD hides both voice buttons.
			default:
				m_voicedl_btn.SetActive(false);
				m_voicedel_btn.SetActive(false);
				break;
			}
		}

	}
}

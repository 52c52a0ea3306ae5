/*
 * Picker entry for one section of part 0 in StoryMgr's MainShowData, labelled with its part and
 * chapter. Clicking or selecting the centred entry writes its index to StoryMgr.MainSectionIndex
 * and tells StMainSl that the chapter panel changed; a click also calls selectBtnClick. After
 * every click, select and refresh, PanelSelect redraws the highlight and voice icon. The selected
 * entry also pushes its voice download status to StMainSl_LogSideBtn.
 */
using UnityEngine;

namespace ui.story
{
	public class LogMainListItem : ui.common.DynamicPickerItem
	{
		/* ==========
		 * フィールド
		 */
		[SerializeField] private UILabel m_title_lbl;
		[SerializeField] private UISprite m_panel_btn_icon;
		[SerializeField] private UISprite m_voice_icon;


		/* =======
		 * 継承元
		 */
		public override void notifyClick( bool is_center )
		{
			base.notifyClick( is_center );
			
			if( is_center ) {
				//효과음
				Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00,1f);

				//초기화
				var story_mgr = TSingleton<StoryMgr>.Instance;
				story_mgr.MainSectionIndex = m_index;

				TSceneBaseBehaviourSingleton<StMainSl>.Instance.ChapterPanelClick();
				TSceneBaseBehaviourSingleton<StMainSl>.Instance.selectBtnClick();
			}

			// Runs for centred and off-centre calls alike, so each notified entry redraws from
			// isSelectItem.
			PanelSelect();
		}

		public override void notifySelect( bool is_center )
		{
			base.notifySelect( is_center );
			
			if( is_center ) {
				TSingleton<StoryMgr>.Instance.MainSectionIndex = m_index;
				TSceneBaseBehaviourSingleton<StMainSl>.Instance.ChapterPanelClick();
			}

			PanelSelect();
		}

		protected override bool updateItem()
		{
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			proto.StoryMainShowReceiveData story_main_data_info = story_mgr.MainShowData;

			// Indexes past the last section return false without touching the labels.
			if( m_index >= story_main_data_info.parts[0].sections.Length ) {
				return false;
			}

			proto.StoryMainSectionInfo section_info = story_main_data_info.parts[0].sections[m_index];
			m_title_lbl.text = StrTable.format( StrTable.MAIN_ID.STORY, 20, 0, section_info.Part(), section_info.Chapter() );

			PanelSelect();

			return true;
		}


		private void PanelSelect()
		{
			var story_mgr = TSingleton<StoryMgr>.Instance;
			proto.StoryMainShowReceiveData story_main_data_info = story_mgr.MainShowData;
			if( m_index >= story_main_data_info.parts[0].sections.Length ) {
				return;
			}

			//SE
			proto.StoryMainSectionInfo section_info = story_main_data_info.parts[0].sections[m_index];
			string voice_dl_file_name = string.Format( SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section_info.story_main_sectionid );
			CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(voice_dl_file_name);
			
			switch( voice_status ) {
			// The voice icon shows only for a fully downloaded pack; every other status hides it.
			case CPKMgr.DOWNLOAD_STATUS.DOWNLOADED:
				m_voice_icon.gameObject.SetActive(true);
				break;
			
			default:
				m_voice_icon.gameObject.SetActive(false);
				break;
			}

			if( isSelectItem()) {
				//SE
				TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.setVoiceBtnForStatus(voice_status);
			}

			// Replaces the sprite name's last two characters with 01 when selected and 00
			// otherwise, so a name ending in 00 becomes one ending in 01. The name must be at
			// least two characters long.
			m_panel_btn_icon.spriteName = string.Format( "{0}{1:d2}", m_panel_btn_icon.spriteName.Substring(0,m_panel_btn_icon.spriteName.Length-2), isSelectItem() ? 1 : 0 );
		}	
	}
}

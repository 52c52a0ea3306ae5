/*
 * Fills the log detail panel for one story with the chapter title, either the section or story
 * title, the voice pack size, download time labels and the story's image. It reads the part at
 * StoryMgr.MainPartIndex from MainShowData. It returns without changing anything when that data is
 * null.
 */
using UnityEngine;
using System;

namespace ui.story
{
	public class StMainSl_LogImgBase : TMonoBehaviourSingleton<StMainSl_LogImgBase>
	{
		/* ============
		 * SerializeFiled
		 */
		[SerializeField] private UITexture m_chapter_img;
		[SerializeField] private UILabel m_title_lbl;
		[SerializeField] private UILabel m_subtitle_lbl;
		[SerializeField] private UILabel m_dldatainfo_lbl;
		[SerializeField] private UILabel m_dltimeinfo_lbl;


		/* =====
		 * public
		 */
		public void SetLogStory( int section_idx, int story_idx, bool is_extend )
		{
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			proto.StoryMainShowReceiveData story_main_info = story_mgr.MainShowData;
			if( story_main_info == null ) {
				return;
			}

			// Unlike the pickers, this reads the part chosen in StoryMenu (StoryMgr's) rather than part 0.
			proto.StoryMainSectionInfo section_info	= story_main_info.parts[story_mgr.MainPartIndex].sections[section_idx];
			proto.StoryMainInfo story_info			= section_info.stories[story_idx];

			//Title・Subtitle
			m_title_lbl.text	= StrTable.format( StrTable.MAIN_ID.STORY, 20, 0, section_info.Part(), section_info.Chapter() );

			string dl_data_info = null;
			string dl_time_info = null;
			string section_voice_filename = string.Format( SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section_info.story_main_sectionid );
			float dl_data_size = TSingleton<CPKMgr>.Instance.getDownloadFileSize(section_voice_filename);
			// Both labels stay null when CPKMgr reports no positive size, which also clears text
			// left by a previous call.
			if( dl_data_size > 0.0f ) {
				dl_data_info = StrTable.format( StrTable.MAIN_ID.STORY, 20, 1, dl_data_size );

				CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(section_voice_filename);
				// Download times appear only for a pack not yet downloaded. Each time from
				// DownloadMgr is divided by 60 and rounded up, so 90 becomes 2 and 120 stays 2.
				if( voice_status == CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD ) {
					double dl3G_time	= DownloadMgr.Reference3GTime(dl_data_size);
					double dlWifi_time	= DownloadMgr.ReferenceWifiTime(dl_data_size);
					dl_time_info = StrTable.format( StrTable.MAIN_ID.STORY, 20, 2, System.Math.Ceiling( dl3G_time / 60.0 ), System.Math.Ceiling( dlWifi_time / 60.0 ) );
				}
			}
			m_dldatainfo_lbl.text	= dl_data_info;
			m_dltimeinfo_lbl.text	= dl_time_info;

			// is_extend picks the story's own title; otherwise the section title is shown.
			if( !is_extend ) {
				m_subtitle_lbl.text			= section_info.section_title;
			}
			else {
				m_subtitle_lbl.text			= story_info.title;
			}


			//Texture
			string filepath		= "05_Image_Assets/storyimg/storyimg_" + story_info.story_mainid;
			// The image is keyed by story_mainid and assigned when the asynchronous load finishes.
			TextureMgr.loadAsync( filepath, (Texture2D texture) => {
				m_chapter_img.mainTexture = texture;
			}, this );
		}
	}
}

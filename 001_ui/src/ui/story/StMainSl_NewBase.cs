/*
 * Fills the panel for the newest main story, taken as the last story of the last section of part 0
 * in StoryMgr's MainShowData. It sets the chapter title and story title and hands the section's
 * voice pack status to StMainSl_NewSideBtn. It also writes the pack size and download times and
 * shows the battle mark when the story has a battle. The chapter image is loaded separately
 * through SetChapterImg.
 */
using UnityEngine;
using System;

namespace ui.story
{
	public class StMainSl_NewBase : TMonoBehaviourSingleton<StMainSl_NewBase>
	{
		/* ============
		 * SerializeFiled
		 */
		[SerializeField] private UITexture m_chapter_img;
		[SerializeField] private UILabel m_title_lbl;
		[SerializeField] private UILabel m_subtitle_lbl;
		[SerializeField] private UILabel m_dldatainfo_lbl;
		[SerializeField] private GameObject m_battle_obj;


		/* =====
		 * public
		 */
		public void SetNewStory()
		{
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			proto.StoryMainShowReceiveData story_main_info = story_mgr.MainShowData;
			if( story_main_info == null ) {
				return;
			}

			// The section array and the last section's story array must both be non-empty, because
			// their lengths minus one are used as indexes.
			int section_max = story_main_info.parts[ 0 ].sections.Length;
			proto.StoryMainSectionInfo section_info	= story_main_info.parts[ 0 ].sections[ section_max - 1 ];
			proto.StoryMainInfo story_info			= section_info.stories[ section_info.stories.Length - 1 ];

			//Title・Subtitle
			m_title_lbl.text	= StrTable.format( StrTable.MAIN_ID.STORY, 20, 0, section_info.Part(), section_info.Chapter() );
			m_subtitle_lbl.text = story_info.title;

			//SE
			CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus( string.Format( SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section_info.story_main_sectionid ) );
			TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.setVoiceBtnForStatus(voice_status);

			//DL
			m_dldatainfo_lbl.text = SetDlDataInfo( section_info.story_main_sectionid );

			//Battle
			m_battle_obj.SetActive( story_info.HasBattle() );
		}

		public void SetChapterImg( int mainid )
		{
			string filepath		= "05_Image_Assets/storyimg/storyimg_" + mainid;
			// Loads asynchronously; the texture is assigned when the callback runs.
			TextureMgr.loadAsync( filepath, (Texture2D texture) => {
				m_chapter_img.mainTexture = texture;
			}, this );
		}


		/* =======
		 * private
		 */
		private string SetDlDataInfo( int section_idx )
		{
			string dl_voice_info = null;
			string voice_filename = string.Format( SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section_idx );
			float dl_data_size	= TSingleton<CPKMgr>.Instance.getDownloadFileSize(voice_filename);
			double dl3G_time	= 0;
			double dlWifi_time	= 0;

			// Returns null when CPKMgr reports no positive size; times are computed only for a
			// positive size.
			if( dl_data_size > 0.0f ) {
				dl3G_time	= DownloadMgr.Reference3GTime(dl_data_size);
				dlWifi_time	= DownloadMgr.ReferenceWifiTime(dl_data_size);
			}
			else {
				return null;
			}

			string base_info = StrTable.format( StrTable.MAIN_ID.STORY, 20, 1, dl_data_size );
			CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(voice_filename);
			// An undownloaded pack gets the size, a space and both times, each divided by 60 and
			// rounded up. Any other status gets the size alone.
			if( voice_status == CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD ) {
				string time_info = StrTable.format( StrTable.MAIN_ID.STORY, 20, 2, System.Math.Ceiling( dl3G_time / 60.0 ), System.Math.Ceiling( dlWifi_time / 60.0 ) );
				dl_voice_info =	base_info + " " + time_info;
			}
			else {
				dl_voice_info = base_info;
			}

			return dl_voice_info;
		}
	}
}

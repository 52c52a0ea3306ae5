/*
 * Picker entry for one section of the part chosen by StoryMenu.StoryPartIndex. It shows the
 * chapter and section titles, a thumbnail from the section's first story, a New mark and a voice
 * pack button. CPKMgr's status for the section's voice file picks the button sprite, the size
 * label and what OnDLBtn does. A download goes through SoundMgr, and Update polls DownloadMgr
 * every frame while is_downloading is set to move the progress bar. When the download completes,
 * the connect wall is cleared and updateItem redraws the entry.
 */
using UnityEngine;
using ui.common;

namespace ui.story{
	public class MainStoryListItem : ui.common.DynamicPickerItem
	{
	 	//SerializeField
		[SerializeField] private UISprite baseSprite;
		[SerializeField] private UITexture storyThumbnail;
		[SerializeField] private UISprite voiceDLBtn;
		[SerializeField] private UILabel TitleLabel;
		[SerializeField] private UILabel TitleNameLabel;
		[SerializeField] private UILabel voiceDLLabel;
		[SerializeField] private GameObject New_icon;	//New
		[SerializeField] private UI_InOut downloadObject;
		[SerializeField] private SpriteBar downloadBar;
		[SerializeField] private UILabel downloadPerLbl;


		/// <summary>
		/// Set in the callback of the download panel's In animation and cleared once the download
		/// completes; Update does nothing while it is false.
		/// </summary>
		private bool is_downloading;	//音声ダウンロード中か


		/*===============
		 * prop			*
		 * ==============*/
		private string section_voice_filename
		{
			// Returns an empty string when m_index is past the section count; otherwise it returns
			// the voice file name formatted from the section's story_main_sectionid.
			get {
				int part_idx = TSceneBaseBehaviourSingleton<StoryMenu>.Instance.StoryPartIndex;
				proto.StoryMainShowReceiveData story_main_data_info = TSingleton<StoryMgr>.Instance.MainShowData;
				if( m_index >= story_main_data_info.parts[ part_idx ].sections.Length ) {
					return string.Empty;
				}
				
				proto.StoryMainSectionInfo section_info = story_main_data_info.parts[ part_idx ].sections[m_index];

				return string.Format( SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section_info.story_main_sectionid );
			}
		}


		/* _____／ ＯＮ＿ＣＬＩＣＫ ＼＿____________________________________________
                            - 編集 -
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

				// A click runs ChapterPanelClick and then selectBtnClick, while a selection runs
				// only ChapterPanelClick.
				TSceneBaseBehaviourSingleton<StoryMenu>.Instance.ChapterPanelClick();

				TSceneBaseBehaviourSingleton<StoryMenu>.Instance.selectBtnClick();
			}

			// Runs whether or not the entry is centred, so every notified entry redraws its
			// highlight and voice button.
			PanelSelect();
		}

		public override void notifySelect( bool is_center )
		{
			base.notifySelect( is_center );
			
			if( is_center ) {
				TSingleton<StoryMgr>.Instance.MainSectionIndex = m_index;
				TSceneBaseBehaviourSingleton<StoryMenu>.Instance.ChapterPanelClick();
			}

			PanelSelect();
		}


		/* _____／ ＡＷＡＫＥ_____________________________________________________
                            - AWAKE -
		*/
		protected override void Awake()
		{
			base.Awake();

			// The download panel starts hidden; startSoundDownload shows it again.
			downloadBar.initialize();
			downloadObject.gameObject.SetActive(false);
		}

		/* _____／ ＵＰＤＡＴＥ ＼＿______________________________________________
                            - UPDATE -
		*/
		private void Update()
		{
			updateDownloadBar();
		}


		/* _____／ ＵＰＤＡＴＥ＿ＩＴＥＭ ＼＿_____________________________
                            - 編集 -
		*/
		protected override bool updateItem()
		{
			int part_idx = TSceneBaseBehaviourSingleton<StoryMenu>.Instance.StoryPartIndex;
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			proto.StoryMainShowReceiveData story_main_data_info = story_mgr.MainShowData;

			// Items at or past the section count report false so the picker treats them as empty
			// slots; a section is assumed to hold at least one story.
			if( m_index >= story_main_data_info.parts[ part_idx ].sections.Length ) {
				return false;
			}

			proto.StoryMainSectionInfo section_info = story_main_data_info.parts[ part_idx ].sections[m_index];
			this.TitleLabel.text = StrTable.format( StrTable.MAIN_ID.STORY, 20, 3, section_info.Chapter() );
			this.TitleNameLabel.text = story_main_data_info.parts[part_idx].sections[m_index].section_title;
			// SetDlDataInfo returns null for a downloaded pack, so the label gets no size text.
			this.voiceDLLabel.text = SetDlDataInfo( this.section_voice_filename );
			SetThumbnail( story_main_data_info.parts[ part_idx ].sections[ m_index ].stories[ 0 ] );
			SetNewIcon( story_main_data_info.parts[part_idx].sections[m_index] ); // New!
			PanelSelect();

			return true;
		}


		private void PanelSelect()
		{
			int part_idx = TSceneBaseBehaviourSingleton<StoryMenu>.Instance.StoryPartIndex;
			StoryMgr story_mgr = TSingleton<StoryMgr>.Instance;
			proto.StoryMainShowReceiveData story_main_data_info = story_mgr.MainShowData;
			if( m_index >= story_main_data_info.parts[ part_idx ].sections.Length ) {
				return;
			}

			//SE
			CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(section_voice_filename);
			// A downloaded pack shows the delete sprite and anything else shows the download
			// sprite, as a tap deletes or downloads it.
			if( voice_status == CPKMgr.DOWNLOAD_STATUS.DOWNLOADED ) {
				voiceDLBtn.spriteName = "SideBtn_VoiceDel2_00";
			}
			else {
				voiceDLBtn.spriteName = "SideBtn_VoiceDl2_00";
			}
			baseSprite.spriteName = string.Format( "{0}{1:d2}", baseSprite.spriteName.Substring(0,baseSprite.spriteName.Length-2), isSelectItem() ? 1 : 0 );
		}


		/* NBボタン */
		private void SetNewIcon( proto.StoryMainSectionInfo section_info )
		{
			// まずはNBボタンをOFFで初期化する
			this.New_icon.SetActive(false);

			// ストーリーの開放状態をチェックして、１つでもnewのストーリーがあればボタンを表示する
			foreach( proto.StoryMainInfo storyMainInfo in section_info.stories ){
				// One new story is enough to show the mark, and the loop stops at the first one.
				// An empty story array leaves the mark hidden.
				if( storyMainInfo.IsNew() ){
					this.New_icon.SetActive(true);
					break;
				}
			}
		}

		private void SetThumbnail( proto.StoryMainInfo story_info )
		{
			string filepath		= "05_Image_Assets/storyimg/storyimg_" + story_info.story_mainid;
			// The texture is assigned only when the asynchronous load calls back, so the previous
			// texture stays until then.
			TextureMgr.loadAsync( filepath, (Texture2D texture) => {
				storyThumbnail.mainTexture = texture;
			}, this );
		}

		private string SetDlDataInfo( string section_voice_filename )
		{
			string dl_voice_info = null;

			CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(section_voice_filename);
			if( voice_status == CPKMgr.DOWNLOAD_STATUS.DOWNLOADED ) {
				return null;
			}

			float dl_data_size	= TSingleton<CPKMgr>.Instance.getDownloadFileSize(section_voice_filename);
			dl_voice_info = StrTable.format( StrTable.MAIN_ID.STORY, 20, 4, dl_data_size );

			return dl_voice_info;
		}

		public void OnDLBtn()
		{
			string voice_filename = this.section_voice_filename;
			CPKMgr.DOWNLOAD_STATUS voice_status = TSingleton<CPKMgr>.Instance.getCpkFileStatus(voice_filename);
			// UN_DOWNLOAD starts a download. DOWNLOADED deletes the pack, shows the deletion
			// message and calls updateItem so the label and sprite switch back. UNKNOWN_FILE and
			// any status without a case do nothing.
			switch( voice_status ) {
			case CPKMgr.DOWNLOAD_STATUS.UN_DOWNLOAD:
				startSoundDownload( voice_filename );
				break;

			case CPKMgr.DOWNLOAD_STATUS.DOWNLOADED:
				TSingleton<CPKMgr>.Instance.deleteCpkFile(voice_filename);
				TSceneBaseBehaviourSingleton<StoryMenu>.Instance.showMessageBelt( StoryMenu.MSG_TYPE.DEL_VOICE );
				updateItem();
				break;

			case CPKMgr.DOWNLOAD_STATUS.UNKNOWN_FILE:
				break;
			}
		}

		private void startSoundDownload( string dl_name )
		{
			// Returns while downloadObject.IsPlaying() is true, so a tap during its animation
			// starts nothing.
			if( downloadObject.IsPlaying() ) {
				return;
			}
			//画面操作不可にする
			TSingleton<ScreenEffectMgr>.Instance.connectWall();

			Dbg.Log("downloadObject ChangeInOut In");
			// The connect wall raised just above stays up until updateDownloadBar sees the
			// download complete and clears it.
			this.downloadObject.gameObject.SetActive(true);
			// Bar and percent label are reset before the panel slides in, so a previous run's
			// values are not shown.
			this.downloadBar.setValue(0.0);
			this.downloadPerLbl.text = string.Empty;
			downloadObject.ChangeInOut(UI_InOut.ANIMATION.In,() => {
				this.is_downloading = true;

				// ダウンロード開始
				ServiceLocator<SoundMgr>.Instance.downloadSoundCpkList	= new System.Collections.Generic.List<string>(){ dl_name };
				// SoundMgr's download list is replaced with just this one file before the download
				// starts.
				ServiceLocator<SoundMgr>.Instance.startSoundCpkDownload();
			});
		}

		private void updateDownloadBar()
		{
			if( !is_downloading ) {
				return;
			}

			DownloadMgr gm = TSingleton<DownloadMgr>.Instance;
			if( gm.m_download ) {	//ダウンロード中
				// Progress is scaled by the bar's max, and only values up to 100 are applied. With
				// max 100 and progress 0.425, the bar gets 42.5 and the label shows 42 after
				// Floor.
				float percentage = (float)( gm.getProgress() * this.downloadBar.max );
				if( percentage <= 100 ) {
					this.downloadBar.setValue(percentage);
					this.downloadPerLbl.text = StrTable.format( StrTable.MAIN_ID.STORY, 80, 0, Mathf.Floor(percentage).ToString() );
				}
			}
			else if( FS.IsAllComplete() ) {
				// When DownloadMgr is idle and FS reports everything complete, the entry tears
				// down: wall cleared, finish message shown, Out animation started if current_state
				// is 0, flag reset, panel hidden and entry redrawn. If neither branch matches, the
				// check repeats next frame.
				TSingleton<ScreenEffectMgr>.Instance.clearConnectWall();

				//done
				TSceneBaseBehaviourSingleton<StoryMenu>.Instance.showMessageBelt( StoryMenu.MSG_TYPE.DL_FINISH );
				if( downloadObject.current_state == 0 ) {
					Dbg.Log("downloadObject ChangeInOut Out");
					this.downloadObject.ChangeInOut(UI_InOut.ANIMATION.Out,null);
				}
				this.is_downloading = false;
				
				this.downloadObject.gameObject.SetActive(false);
				updateItem();
			}
		}
	}
}

/*
 * Drives the main story select screen. It loads story progress and card data, then shows either
 * the newest-story panel or, when the screen is reopened from the download screen, the
 * recollection chapter list. OnUpdate waits for the story request to finish, then reads a page
 * value from the scene manager and opens that page once. The retbtn state records which of three
 * nested views is showing, so the back, voice download and delete buttons act on the right
 * section. StoryMgr holds the shared indices and StoryId that the list pickers and panel
 * singletons read.
 */
using UnityEngine;
using System.Collections;
using proto;
using System.Collections.Generic;
using ui.story;
using scene;

using LBSoundMgr_ = ServiceLocator<SoundMgr>;

public class StMainSl : TSceneBaseBehaviourSingleton<StMainSl>
{
	/// <summary>
	/// Stored in the low byte of the scene page data: MainStory is 0 and RecollectionStory is 1.
	/// </summary>
	private enum PageID
	{
		MainStory,
		RecollectionStory,
	}

	[SerializeField]
	private GameObject m_logmain_obj;
	[SerializeField]
	private GameObject m_logsub_obj;
	[SerializeField]
	private GameObject m_back_btn_obj;
	[SerializeField]
	private GameObject m_home_btn_obj;

	[SerializeField]
	private ui.common.DynamicPicker m_chapter_list;
	[SerializeField]
	private ui.common.DynamicPicker m_story_list;

	/// <summary>
	/// Filled by SetInOutAnim in PostStart and used by every later panel switch; they are null
	/// before that.
	/// </summary>
	private UI_InOut inout_newBase;
	private UI_InOut inout_newLock;
	private UI_InOut inout_chapterList;
	private UI_InOut inout_storyList;
	private UI_InOut inout_logImageBase;
	private UI_InOut inout_btn_newSide;
	private UI_InOut inout_btn_logSide;
	private UI_InOut inout_btn_back;
	private UI_InOut inout_btn_home;
	private UI_InOut inout_errorWindow;

	/// <summary>
	/// Current view, named for where the back button leads: ReturnHome on the newest-story page,
	/// ReturnNewStory in the chapter list, ReturnChapter in a chapter's story list.
	/// </summary>
	private State retbtn;
	/// <summary>
	/// Set after the first page is opened, so OnUpdate opens a page only once.
	/// </summary>
	private bool m_reading;

	public enum State
	{
		ReturnHome,
		ReturnNewStory,
		ReturnChapter,
	};

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// A new StoryMgr is created and initialized only when none exists, so one kept alive by
	/// OnDestroy on a trip to the story scene is reused with its indices.
	/// </summary>
	protected override IEnumerator PreStart()
	{
        // initialize
        if (StoryMgr.instanceNoCreate == null)
            StoryMgr.instance.initialize();

        yield return null;
	}

	protected override IEnumerator PostStart()
	{
        // Starts the story progress request; OnUpdate polls StoryMgr.IsConnecting until it is done
        // before building any panel.
        StoryMgr.Instance.StoryMainShowSend();

        // CARDMGRがCARD情報を取得し終わるまで待つ(厳密には通信終了しなくても読める)
        CardMgr.Instance.CardShowSend(null, true, true);
        // Both CardMgr requests are awaited one after the other while is_busy is set, so that card and
        // category data are loaded before the panels are built.
        while (CardMgr.Instance.is_busy)
        {
            yield return true;
        }
        CardMgr.Instance.CardCategoryGetSend();
        while (CardMgr.Instance.is_busy)
        {
            yield return true;
        }

        // Must run before Open, because SetStory and logBtnClick switch the animators cached here.
        SetInOutAnim();

        // 背景
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00",
			"Bg_StMainSl00/Bg_StMainSl00",
			this);

		yield return null;
	}

	protected override void OnUpdate()
	{
		if (m_reading) return;

		// The page waits for MainShowData; the SetStory and logBtnClick paths return early if it
		// is still null.
		if (!StoryMgr.Instance.IsConnecting)
		{
			long param = SimpleSceneMgr.Instance.nowPageData;
			// Low byte is the page and the next byte is the chapter index: for example 769 gives
			// page 1 (RecollectionStory) and chapter 3. Only values 0 to 255 survive the mask.
			Open((PageID)((param >> 0) & 0xff), (int)((param >> 8) & 0xff));
			m_reading = true;
		}
	}

	/// <summary>
	/// StoryMgr is released only when the next scene is not the story scene, so progress data and
	/// indices stay in place while a story plays.
	/// </summary>
	protected override void OnDestroy()
	{
		// 次がストーリーでない場合のみ初期化する
		if (SimpleSceneMgr.Instance.nextSceneID != (int)scene.SCENE_ID.SCENE_STORY && StoryMgr.Instance != null) StoryMgr.Instance.release();
		base.OnDestroy();
	}

	/// <summary>
	/// Hardware back goes through the same retbtn state machine as the on-screen back button.
	/// </summary>
	public override void notifyBack()
	{
		returnBtnClick();
	}

	// アニメ登録とか
	private void SetInOutAnim()
	{
        inout_newBase = TMonoBehaviourSingleton<StMainSl_NewBase>.Instance.GetComponent<UI_InOut>();
		inout_newLock = TMonoBehaviourSingleton<StMainSl_NewLock>.Instance.GetComponent<UI_InOut>();
		inout_chapterList = m_logmain_obj.GetComponent<UI_InOut>();
		inout_storyList = m_logsub_obj.GetComponent<UI_InOut>();
		inout_logImageBase = TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.GetComponent<UI_InOut>();
        inout_btn_newSide = TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.GetComponent <UI_InOut>();
		inout_btn_logSide = TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.GetComponent<UI_InOut>();
		inout_btn_back = m_back_btn_obj.GetComponent<UI_InOut>();
		inout_btn_home = m_home_btn_obj.GetComponent<UI_InOut>();
	}

	// 見たストーリまでを表示する
	private void SetStory()
	{
		StoryMgr context = StoryMgr.Instance;
		StoryMainShowReceiveData receive = context.MainShowData;
		if (receive == null)
		{
			return;
		}

		// Only parts[0] is used; its last section and that section's last story stand for the
		// newest story.
		int sectionsLength = receive.parts[0].sections.Length;

		inout_newBase.ChangeInOut(UI_InOut.ANIMATION.In);
        inout_btn_newSide.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_home.ChangeInOut(UI_InOut.ANIMATION.In);

		menu.Menu.Instance.getMenuTitle.SetTitle(menu.Title.MainStory, true);

        // ストーリRECの回想アイテムを表示
		TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.startBtn.SetActive(true);
		TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.logBtn.SetActive(true);

		StoryMainSectionInfo section = receive.parts[0].sections[sectionsLength - 1];
		StoryMainInfo info = section.stories[section.stories.Length - 1];

		TMonoBehaviourSingleton<StMainSl_NewBase>.Instance.SetNewStory();
		TMonoBehaviourSingleton<StMainSl_NewBase>.Instance.SetChapterImg(info.story_mainid);

		// StoryId is what StoryMainStartSend later plays if the start button is used.
		context.StoryId = info.story_mainid;

		// The voice file name is built from the section ID, so the download state is per chapter,
		// not per story.
		CPKMgr.DOWNLOAD_STATUS voice_cpk_result = CPKMgr.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section.story_main_sectionid));

		// Three cases: a cleared newest story hides the start, voice and new/lock panels; a locked
		// one shows the unlock text with start and voice hidden; an uncleared one shows voice
		// buttons according to the download status.
		if (StoryMainInfoEx.IsClear(info))
		{
			//既読から再生
            TMonoBehaviourSingleton<StMainSl_Waiting>.Instance.initialize();
            TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.startBtn.SetActive(false);
            TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.voicedlBtn.SetActive(false);
			TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.voicedelBtn.SetActive(false);
			TMonoBehaviourSingleton<StMainSl_NewBase>.Instance.gameObject.SetActive(false);
			TMonoBehaviourSingleton<StMainSl_NewLock>.Instance.gameObject.SetActive(false);
		}
		else if (StoryMainInfoEx.IsLock(info))
		{
			//鍵ストーリー
			inout_newLock.ChangeInOut(UI_InOut.ANIMATION.In);
			TMonoBehaviourSingleton<StMainSl_NewLock>.Instance.unlockText(info.unlock_text);
            TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.startBtn.SetActive(false);
            TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.voicedlBtn.SetActive(false);
			TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.voicedelBtn.SetActive(false);
		}
		else
		{
			//未クリア
			TMonoBehaviourSingleton<StMainSl_NewLock>.Instance.gameObject.SetActive(false);
			TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.setVoiceBtnForStatus(voice_cpk_result);
		}
	}
    
	public void onEnter()
	{
		StoryMgr context = StoryMgr.Instance;
		StoryMainShowReceiveData receive = context.MainShowData;
		if (receive == null)
		{
			return;
		}

		StoryMainSectionInfo section = null;
		StoryMainInfo info = null;

		// From the story list (ReturnChapter) or chapter list, the indices picked in the pickers
		// are played; from the newest-story page they are reset to the last section and last story
		// first.
		if (retbtn != State.ReturnHome)
		{
			section = receive.parts[0].sections[context.MainSectionIndex];
			info = section.stories[context.MainStoryIndex];
		}
		else
		{
			// Writing the indices back keeps StoryMgr in step with what SetStory showed.
			context.MainSectionIndex = receive.parts[0].sections.Length - 1;
			context.MainStoryIndex = receive.parts[0].sections[context.MainSectionIndex].stories.Length - 1;
			section = receive.parts[0].sections[context.MainSectionIndex];
			info = section.stories[context.MainStoryIndex];
		}
		context.StoryId = info.story_mainid;

		// A locked story is not started; nothing else happens.
		if (!StoryMainInfoEx.IsLock(info))
		{
			//　できる状態
			StoryPlay();
		}		
	}

    // ストーリ再生
	private void StoryPlay()
	{
        StoryMgr context = StoryMgr.Instance;
		context.StoryMainStartSend();
	}

	public void logBtnClick()
	{
		StoryMgr context = StoryMgr.Instance;
		StoryMainShowReceiveData receive = context.MainShowData;

		// logflg is set even when no data has arrived yet.
		context.logflg = true;
		if (receive == null)
		{
			return;
		}

		StoryMainSectionInfo section = null;
		StoryMainInfo info = null;

		// Chapter count is all sections, except that the last section is left out when it holds a
		// single uncleared story. For example, 4 sections whose last has 1 uncleared story give 3
		// chapters; with 2 stories it stays 4.
		int excepted_section_last_idx = receive.parts[0].sections.Length;
		int last_section_idx = receive.parts[0].sections.Length - 1;
		int last_story_idx = receive.parts[0].sections[last_section_idx].stories.Length - 1;
		section = receive.parts[0].sections[last_section_idx];
		info = section.stories[last_story_idx];
		if (!StoryMainInfoEx.IsClear(info) && last_story_idx <= 0)
		{
			excepted_section_last_idx = last_section_idx;
		}

		m_chapter_list.setItemCount(excepted_section_last_idx);
		// The picker starts at chapter 0, so MainSectionIndex is reset to match before the items
		// are drawn.
		context.MainSectionIndex = 0;
		m_chapter_list.updateItems();
		m_chapter_list.setItemIndex(0, false);

		TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.SetLogStory(context.MainSectionIndex, 0, false);

        //Panelの切り替え
		inout_newBase.ChangeInOut(UI_InOut.ANIMATION.Out);
        TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.gameObject.SetActive(false);

		// The voice buttons show the status of chapter 0, the one selected at open.
		section = receive.parts[0].sections[0];
		CPKMgr.DOWNLOAD_STATUS voice_cpk_result = CPKMgr.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section.story_main_sectionid));
        TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.setVoiceBtnForStatus(voice_cpk_result);
		TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.voicedelBtn.SetActive(false);

		TMonoBehaviourSingleton<StMainSl_Waiting>.Instance.gameObject.SetActive(false);
		inout_btn_logSide.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_chapterList.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_logImageBase.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_home.ChangeInOut(UI_InOut.ANIMATION.Out);
		inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.In);

		// The lock panel is animated out only if it was shown by SetStory.
		if (TMonoBehaviourSingleton<StMainSl_NewLock>.Instance.gameObject.activeInHierarchy) inout_newLock.ChangeInOut(UI_InOut.ANIMATION.Out);

		menu.Menu.Instance.getMenuTitle.SetTitle(menu.Title.MainStory_RecollectionPlay, true);
        
		// Back now returns to the newest-story page.
		retbtn = State.ReturnNewStory;
	}

	public void selectBtnClick()
	{
		StoryMgr context = StoryMgr.Instance;
		StoryMainShowReceiveData receive = context.MainShowData;

		if (receive == null)
		{
			return;
		}

		// Shows the image for the current chapter's first story in story-list mode.
		TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.SetLogStory(context.MainSectionIndex, 0, true);

		// ストーリ数設定
		StoryMainSectionInfo section = receive.parts[0].sections[context.MainSectionIndex];
		// Story count drops the last story when it is uncleared and not the only one. For example,
		// 5 stories with the last uncleared give 4; a single uncleared story still gives 1.
		int excepted_story_array_size = section.stories.Length;
		int last_story_idx = section.stories.Length - 1;
		StoryMainInfo info = section.stories[last_story_idx];
		if (!StoryMainInfoEx.IsClear(info) && last_story_idx > 0)
		{
			excepted_story_array_size = last_story_idx;
		}

		// The new-side button bar is reused in this view with only the start button visible.
		TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.startBtn.SetActive(true);
		TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.logBtn.SetActive(false);
		TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.voicedlBtn.SetActive(false);
		TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.voicedelBtn.SetActive(false);
		TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.gameObject.SetActive(false);
		m_logmain_obj.SetActive(false);

		inout_btn_newSide.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_storyList.ChangeInOut(UI_InOut.ANIMATION.In);

		context.MainStoryIndex = 0;
		m_story_list.updateItems();
		m_story_list.setItemIndex(0, false);

		// Setting the count to 0 first forces the picker to rebuild even when the new count equals
		// the old one.
		m_story_list.setItemCount(0);
		m_story_list.setItemCount(excepted_story_array_size);

		// Back now returns to the chapter list.
		retbtn = State.ReturnChapter;
	}

	public void ChapterPanelClick()
	{
		StoryMgr context = StoryMgr.Instance;
		// Called as the chapter picker moves; MainSectionIndex has already been set, and the image
		// shows that chapter's first story.
		TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.SetLogStory(context.MainSectionIndex, 0, false);
	}

	public void StoryPanelClick()
	{
		StoryMgr context = StoryMgr.Instance;
		// The image is updated before the null check, so it follows the picker even without data;
		// StoryId is only set when data exists.
		TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.SetLogStory(context.MainSectionIndex, context.MainStoryIndex, true);

		StoryMainShowReceiveData receive = context.MainShowData;
		if (receive == null)
		{
			return;
		}

		StoryMainSectionInfo section = receive.parts[0].sections[context.MainSectionIndex];
		StoryMainInfo info = section.stories[context.MainStoryIndex];
		context.StoryId = info.story_mainid;
	}


	/// <summary>
	/// Unknown page values fall through to the newest-story page.
	/// </summary>
	private void Open(PageID page, int num)
	{
		StoryMgr context = StoryMgr.Instance;
		switch (page)
		{
			case PageID.MainStory:
			default:
				SetStory();
                context.logflg = false;
				retbtn = State.ReturnHome;
				break;
			case PageID.RecollectionStory:
				// logBtnClick selects chapter 0, then the picker moves to the chapter carried in
				// the page data.
				logBtnClick();
				m_chapter_list.setItemIndex(num, false);
				break;
		}
	}

	private void returnBtnClick()
	{
		StoryMgr context = StoryMgr.Instance;
		// Each back press climbs one level: story list to chapter list, chapter list to newest
		// story, newest story to the home scene.
		switch (retbtn)
		{
			//ホーム
			case State.ReturnHome:
				SimpleSceneMgr.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
				break;
			//メインスト画面
			case State.ReturnNewStory:
				TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.gameObject.SetActive(false);
				m_logmain_obj.SetActive(false);
				inout_logImageBase.ChangeInOut(UI_InOut.ANIMATION.Out);
				inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.Out);
				SetStory();
				context.logflg = false;
				retbtn = State.ReturnHome;
				break;
			//リコメインストのチャプター選択
			case State.ReturnChapter:
                TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.gameObject.SetActive(false);
				m_logsub_obj.SetActive(false);
				// The chapter picker image is reset to the current chapter's first story, matching
				// ChapterPanelClick.
				inout_btn_logSide.ChangeInOut(UI_InOut.ANIMATION.In);
				inout_chapterList.ChangeInOut(UI_InOut.ANIMATION.In);
				inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.In);
				TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.SetLogStory(context.MainSectionIndex, 0, false);
				retbtn = State.ReturnNewStory;
				break;
			default:
				break;
		}
	}

	/**
	 * @brief   ダウンロードボタン
	 */
	public void voiceDlBtnClick()
	{
		// In the ReturnChapter state neither case matches, so section stays 0.
		int section = 0;
		StoryMgr context = StoryMgr.Instance;
		switch (retbtn)
		{
			case State.ReturnHome:
				StoryMainShowReceiveData home = context.MainShowData;
				// On the newest-story page the section is the last one, the same one SetStory
				// checked.
				section = home.parts[0].sections.Length - 1;
				break;
			case State.ReturnNewStory:
				section = context.MainSectionIndex;
				break;
		}
		StoryMainSectionInfo info = context.MainShowData.parts[0].sections[section];
		CpkFileCsvData cpk_data = CPKMgr.Instance.getCsvData(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, info.story_main_sectionid));

		// When no CSV entry exists for the voice file, nothing happens.
		if (cpk_data != null)
		{
			List<string> cpkList = new List<string>();
			cpkList.Add(cpk_data.cpk_name);
			LBSoundMgr_.Instance.downloadSoundCpkList = cpkList;

			// The page and section are packed as page | section << 8 and come back through
			// nowPageData in OnUpdate. For example, chapter 3 in the chapter list gives 1 | 768 =
			// 769, so on return the recollection list reopens on chapter 3.
			PageID page = PageID.MainStory;
			switch (retbtn)
			{
				case State.ReturnHome:
					page = PageID.MainStory;
					break;
				case State.ReturnNewStory:
					page = PageID.RecollectionStory;
					break;
				default:
					page = PageID.MainStory;
					break;
			}
			// ダウンロード画面へ
			SimpleSceneMgr.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, (int)page | (section << 8), 1, SimpleSceneMgr.RENDITION.DEFAULT);
		}
	}

	/**
	 * @brief   削除ボタン
	 */
	public void voiceDelBtnClick()
	{
		// Section is picked as in voiceDlBtnClick, including 0 in the ReturnChapter state.
		int section = 0;
		StoryMgr context = StoryMgr.Instance;
		switch (retbtn)
		{
			case State.ReturnHome:
				StoryMainShowReceiveData home = context.MainShowData;
				section = home.parts[0].sections.Length - 1;
				break;
			case State.ReturnNewStory:
				section = context.MainSectionIndex;
				break;
		}
		StoryMainSectionInfo info = context.MainShowData.parts[0].sections[section];
		CpkFileCsvData cpk_data = CPKMgr.Instance.getCsvData(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, info.story_main_sectionid));

		if (cpk_data != null)
		{
			CPKMgr.Instance.deleteCpkFile(cpk_data.cpk_name);
			// After deleting, the panels are redrawn so the voice buttons reflect the new download
			// state.
			updateItem();
		}
	}

	public void updateItem()
	{
		// The chapter list is redrawn in every state; only the visible image panel is refreshed
		// beside it.
		m_chapter_list.updateItems();
		switch (retbtn)
		{
			case State.ReturnHome:
				TMonoBehaviourSingleton<StMainSl_NewBase>.Instance.SetNewStory();
				break;
			case State.ReturnNewStory:
				StoryMgr context = StoryMgr.Instance;
				TMonoBehaviourSingleton<StMainSl_LogImgBase>.Instance.SetLogStory(context.MainSectionIndex, 0, false);
				break;
		}
	}
}

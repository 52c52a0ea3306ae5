/*
 * Runs a story menu screen with three branches: main story (part, chapter, episode), character
 * story (character, section, episode) and event story (event, episode). On start it loads card
 * data, then main, sub and event story data and item data, and only then opens the page packed
 * into the scene manager's page value. The current selection lives in StoryMgr's index properties,
 * which the click handlers set and the enter handlers read. inoutControl switches groups of
 * animated UI per PageID, and its change callback updates the back button and title. A message
 * belt and a release window are created asynchronously and kept in fields.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Utility;

/*==========================================================================
 * ストーリーメニュー処理クラス
 * ========================================================================*/
public class StoryMenu : TSceneBaseBehaviourSingleton<StoryMenu>
{
    [SerializeField]
    private GameObject backBtnObj;

    [SerializeField]
    private GameObject sideBtnObj;

    [SerializeField]
    private GameObject storyListObj;

    [SerializeField]
    private GameObject storySubListObj;

    [SerializeField]
    private GameObject[] partTab;

    [SerializeField]
    private GameObject storyStartBtn;

    [SerializeField]
    private GameObject StoryImg;

    [SerializeField]
    private GameObject eventStoryBtn;

    [SerializeField]
    private ui.common.DynamicPicker mainChapterListPicker;

    [SerializeField]
    private ui.common.DynamicPicker mainEpisodeListPicker;

    [SerializeField]
    private ui.common.ToggleGroup partTabGroup;

    [SerializeField, Header("キャラストーリー")]
    private GameObject charaSelectObj;

    [SerializeField]
    private GameObject cardSelectObj;

    [SerializeField]
    private GameObject charaStorySelectObj;

    [SerializeField]
    private GameObject charaImageObj;

    [SerializeField]
    private ui.common.DynamicList charaSelectList;

    [SerializeField]
    private ui.common.DynamicPicker cardSelectList;

    [SerializeField]
    private ui.common.DynamicPicker charaStorySelectList;

    [SerializeField]
    private UILabel cardName;

    [SerializeField, Header("イベントストーリー")]
    private GameObject eventSelectObj;

    [SerializeField]
    private GameObject eventStorySelectObj;

    [SerializeField]
    private ui.common.DynamicPicker eventSelectList;

    [SerializeField]
    private ui.common.DynamicPicker eventStorySelectList;

    [SerializeField]
    private UILabel eventName;

    [SerializeField]
    private ui.common.CardIcon60_00 cardIcon;


    /// <summary>
    /// Picks which STORY string the message belt shows in showMessageBelt.
    /// </summary>
    public enum MSG_TYPE
    {
        DL_FINISH = 0,
        DEL_VOICE,
    };

    /// <summary>
    /// Pages of the menu. StartStoryScene reads a value from the high half of the scene page data
    /// and casts it to this enum; Open sends any value it has no case for to MainChapter.
    /// </summary>
    public enum PageID
    {
        MainChapter = 0,
        MainEpisode,
        SubChar,
        SubCharType,
        SubEpisode,
        EventStory,
        EventEpisode,
    };

    /// <summary>
    /// Index into the main story's parts for the tab that is shown. It is mirrored into
    /// StoryMgr.MainPartIndex wherever it is chosen, and InitTab briefly uses it as a loop counter.
    /// </summary>
    private int partIndex = 0;

    /// <summary>
    /// 現在表示してるネームプレートのパート番号.
    /// 0:Main 1:サブ 2:シリーズ
    /// </summary>
    public int StoryPartIndex { get { return partIndex; } }

    /// <summary>
    /// Holds the UI_InOut group for each PageID and the current page key (curKey), which onEnter
    /// and OnBackBtn use to decide what to do.
    /// </summary>
    private Detail.InOutControl<PageID> inoutControl = new Detail.InOutControl<PageID>();
    /// <summary>
    /// Created on first use by openStoryReleaseWindow and then reused; OnDestroy destroys it.
    /// </summary>
    private StoryReleaseWindow storyReleaseWindow = null;
    /// <summary>
    /// Filled in later by the async callback in setMessageBelt, so it stays null until the belt
    /// prefab has loaded.
    /// </summary>
    private ui.cmn.CmnBeltWindow msgBeltWindow;
    /// <summary>
    /// Most recent lock-condition window. The window's center button destroys it.
    /// </summary>
    private GameObject LockInfoWindow;

    private Action onVoiceDownloadCB;

    /// <summary>
    /// Picture ID last given to cardIcon, so SetCharaImage can skip reloading the same image. It
    /// starts at 0, so a first request for picture 0 is skipped.
    /// </summary>
    private int m_current_pict_id;

    /// <summary>
    /// StoryMgr is created and initialized only when no instance exists yet, so story data that
    /// already exists is not reset. The message belt is requested here so it can finish loading
    /// while PostStart fetches data.
    /// </summary>
    protected override IEnumerator PreStart()
    {
        if (TSingleton<StoryMgr>.instanceNoCreate == null)
        {
            TSingleton<StoryMgr>.Instance.initialize();
        }

        setMessageBelt();
        yield return null;
	}

    /// <summary>
    /// Each card request is followed by a wait that yields every frame until CardMgr.is_busy
    /// clears, so the category request is sent only after the card list has arrived.
    /// </summary>
    protected override IEnumerator PostStart()
    {
        // キャラ情報取得
        TSingleton<CardMgr>.Instance.CardShowSend(callback: null);
        while (TSingleton<CardMgr>.Instance.is_busy)
		{
            yield return true;
        }

        // カテゴリ情報取得
        TSingleton<CardMgr>.Instance.CardCategoryGetSend();
        while (TSingleton<CardMgr>.Instance.is_busy)
        {
            yield return true;
        }

        // The in/out groups must be registered before any page change. Open, which runs later from
        // StartStoryScene, calls inoutControl.Change.
        SetInOutAnim();

        TextureMgr.loadAsyncSceneBg(
           "05_Image_Assets/bg/Bg_Cmn00",
           "Bg_StoryMenu/Bg_StoryMenu",
           this
           );

        // Subscribed before the story data arrives; TabChange itself ignores tab events while
        // StoryMgr reports a connection in progress.
        partTabGroup.OnGroupStateChangeFunc += TabChange;

        // ストーリーデータ取得
        TSingleton<StoryMgr>.Instance.StoryMainShowSend(() => TSingleton<StoryMgr>.Instance.StorySubShowSend(() => TSingleton<StoryMgr>.Instance.StoryEventShowSend(() => {
            // The main, sub and event story requests run in a chain, each sent from the previous
            // one's callback. The item request comes last, and its OnGetItemFunc handler,
            // StartStoryScene, opens the first page once all data is present.
            TSingleton<ItemCache>.Instance.OnGetItemFunc += StartStoryScene;
            TSingleton<ItemCache>.Instance.GetItemDataSend();
        })));

		yield return null;
    }

    /// <summary>
    /// ストーリー画面を起動する
    /// </summary>
    /// <param name="cache"></param>
    private void StartStoryScene(proto.ItemShowReceiveData cache)
    {
        // Unsubscribes at once, so later item refreshes do not reopen the menu.
        if (TSingleton<ItemCache>.Instance != null)
            TSingleton<ItemCache>.Instance.OnGetItemFunc -= StartStoryScene;

        // The page value packs a PageID in its high half and a tag in its low half. The tag is a
        // main section ID, a sub section ID or an event ID, depending on the page.
        long opt = TSingleton<scene.SimpleSceneMgr>.Instance.nowPageData;
        PageID pageID = (PageID)Param.High(opt);
        int tagID = Param.Low(opt);

        Open(pageID, tagID);

        // The event button is shown only when the event response has a non-null event array.
        eventStoryBtn.SetActive(TSingleton<StoryMgr>.Instance.EventShowData.events != null);
    }

    /// <summary>
    /// Opens a page by running the same handler a click would run, using tagID to preselect a
    /// section or event. Unknown values fall into the main chapter list because default shares the
    /// MainChapter case.
    /// </summary>
    private void Open(PageID pageID, int tagID)
    {
        switch(pageID)
        {
            default:
            case PageID.MainChapter:
                SetMainChapter();
                break;

            case PageID.MainEpisode:
                OnMainEpisodoClick(null, tagID);
                break;

            case PageID.SubChar:
                OnCharClick(null);
                break;

            case PageID.SubCharType:
                OnCharClickWithSection(null, tagID);
                break;

            case PageID.SubEpisode:
                // First selects the character and section whose sub section ID equals tagID, then
                // opens that section's story list using the same ID.
                OnCharClickWithSection(null, tagID);
                SubStoryChrPanelFromSelectionID(tagID);
                break;

            case PageID.EventStory:
                OnEventClick(null);
                break;

            case PageID.EventEpisode:
                OnEventClickWithSection(null, tagID);
                break;
        }
    }

    /// <summary>
    /// Registers the UI_InOut components shown on each page; every group includes the back button.
    /// SubEpisode, EventEpisode and EventStory all include the character image.
    /// </summary>
    private void SetInOutAnim()
    {
        UI_InOut backBtnInOut = backBtnObj.GetComponent<UI_InOut>();
        UI_InOut sideBtnInOut = sideBtnObj.GetComponent<UI_InOut>();
        UI_InOut storyListInOut = storyListObj.GetComponent<UI_InOut>();

        UI_InOut storySubListInOut = storySubListObj.GetComponent<UI_InOut>();
        UI_InOut storyStartBtnInOut = storyStartBtn.GetComponent<UI_InOut>();
        UI_InOut storyImgInOut = StoryImg.GetComponent<UI_InOut>();

        UI_InOut charaSelectInOut = charaSelectObj.GetComponent<UI_InOut>();
        UI_InOut cardSelectInOut = cardSelectObj.GetComponent<UI_InOut>();
        UI_InOut charaStoryInOut = charaStorySelectObj.GetComponent<UI_InOut>();
        UI_InOut charaImageInOut = charaImageObj.GetComponent<UI_InOut>();

        UI_InOut eventSelectInOut = eventSelectObj.GetComponent<UI_InOut>();
        UI_InOut eventStoryInOut = eventStorySelectObj.GetComponent<UI_InOut>();


        // Runs on every page change, so the back button sprite and title bar always match the new
        // page.
        inoutControl.setChangeCallback += SetBackBtnTexture;

        // ストーリー一覧
        inoutControl.SetControlTarget(PageID.MainChapter, new UI_InOut[]
            {
                backBtnInOut,
                sideBtnInOut,
                storyListInOut
            }
        );

        // キャラ選択
        inoutControl.SetControlTarget(PageID.SubChar, new UI_InOut[] 
            {
                backBtnInOut,
                sideBtnInOut,
                charaSelectInOut
            }
        );

        // イベント選択
        inoutControl.SetControlTarget(PageID.EventStory, new UI_InOut[] 
            {
                backBtnInOut,
                sideBtnInOut,
                eventSelectInOut,
                charaImageInOut
            }
        );

        // ストーリー一覧の中
        inoutControl.SetControlTarget(PageID.MainEpisode, new UI_InOut[] 
            {
                backBtnInOut,
                storySubListInOut,
                storyImgInOut,
                storyStartBtnInOut
            }
        );

        // キャラのタイプ選択画面
        inoutControl.SetControlTarget(PageID.SubCharType, new UI_InOut[] 
            {
                backBtnInOut,
                cardSelectInOut,
                charaImageInOut
            }
        );

        // イベント選択の中
        inoutControl.SetControlTarget(PageID.EventEpisode, new UI_InOut[] 
            {
                backBtnInOut,
                storyStartBtnInOut,
                eventStoryInOut,
                charaImageInOut
            }
        );

        // キャラストーリー一覧の中
        inoutControl.SetControlTarget(PageID.SubEpisode, new UI_InOut[] 
            {
                backBtnInOut,
                storyStartBtnInOut,
                charaStoryInOut,
                charaImageInOut
            }
        );
    }

    /// <summary>
    /// Top-level pages (MainChapter, SubChar, EventStory) show the home sprite because OnBackBtn
    /// leaves the scene from them. Nested pages show the back sprite. The title is set only when it
    /// differs from the current one. SubCharType and SubEpisode reach default and keep whatever
    /// title is already set.
    /// </summary>
    private void SetBackBtnTexture(PageID pageID)
    {
        UISprite btnSprite = backBtnObj.GetComponentInChildren<UISprite>();

        switch(pageID)
        {
            case PageID.MainChapter:
                btnSprite.spriteName = "SideBtn_Home_00";
                if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.title != menu.Title.MainStory)
                {
                    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.SetTitle(menu.Title.MainStory, true);
                }
                break;
            case PageID.MainEpisode:
                btnSprite.spriteName = "SideBtn_Back_00";
                if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.title != menu.Title.MainStory)
                {
                    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.SetTitle(menu.Title.MainStory, true);
                }
                break;
            case PageID.SubChar:
                btnSprite.spriteName = "SideBtn_Home_00";
                if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.title != menu.Title.CharStory)
                {
                    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.SetTitle(menu.Title.CharStory, true);
                }
                break;
            case PageID.EventStory:
                btnSprite.spriteName = "SideBtn_Home_00";
                if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.title != menu.Title.EventStory)
                {
                    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.SetTitle(menu.Title.EventStory, true);
                }
                break;
            case PageID.EventEpisode:
                btnSprite.spriteName = "SideBtn_Back_00";
                if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.title != menu.Title.EventStory)
                {
                    TSceneBaseBehaviourSingleton<menu.Menu>.Instance.titleBar.SetTitle(menu.Title.EventStory, true);
                }
                break;

            default:
                btnSprite.spriteName = "SideBtn_Back_00";
                break;
        }
    }

    /// <summary>
    /// Hides every part tab, then shows a tab only when the part it stands for has at least one
    /// section. partIndex serves as the part counter here and is reset to 0 at the end, so callers
    /// must choose the real part afterwards.
    /// </summary>
    private void InitTab(proto.StoryMainShowReceiveData reData)
    {
        partIndex = 0;

        foreach (GameObject tabObj in partTab)
        {
            tabObj.SetActive(false);
            // With no parts at all, every tab stays hidden.
            if (reData.parts == null)
            {
                continue;
            }

            if (reData.parts.Length > partIndex) {
				if (reData.parts[partIndex].sections == null)
				{
					continue;
				}

				if (reData.parts[partIndex].sections.Length > 0) {
					tabObj.SetActive(true);

				}
			}

			partIndex++;
        }

        partIndex = 0;
    }

    /// <summary>
    /// Rebuilds the chapter picker for the part now in partIndex, after a tab change. If the old
    /// selection is not below the new section count, the picker index is set to that count.
    /// </summary>
    private void SetStory()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;

        proto.StoryMainShowReceiveData reData = storyMgr.MainShowData;

        mainChapterListPicker.setItemCount(reData.parts[partIndex].sections.Length);

        if (mainChapterListPicker.item_select_index >= reData.parts[partIndex].sections.Length)
        {
            mainChapterListPicker.setItemIndex(reData.parts[partIndex].sections.Length, false);
        }

        // updateItems runs after the count and index are set, so the items are redrawn for the new
        // part.
        mainChapterListPicker.updateItems();

        inoutControl.Change(PageID.MainChapter);
    }

    /// <summary>
    /// Shows the chapter list for the highest part that has sections.
    /// </summary>
    private void SetMainChapter()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StoryMainShowReceiveData reData = storyMgr.MainShowData;

        InitTab(reData);

        // 取得できるパートがあるタブを取得
        // どちらかのデータで誰か獲得してたらとりあえずチュートリアルをひらくために、showDataだけで判定してる
        for (int i = 0; i < partTab.Length; i++)
        {
            if (reData.parts.Length > i && reData.parts[i].sections.Length > 0) {
				partIndex = i;
				TSingleton<StoryMgr>.Instance.MainPartIndex = i;
			}
        }

        // Set tabindex 
        partTabGroup.SetToggleState(partIndex, ui.common.ToggleState.Selected, false);

        // The picker index is set to the section count. With 5 sections, for example, the index
        // passed is 5.
        mainChapterListPicker.setItemCount(reData.parts[partIndex].sections.Length);
        mainChapterListPicker.setItemIndex(reData.parts[partIndex].sections.Length, false);
        mainChapterListPicker.updateItems();

        inoutControl.Change(PageID.MainChapter);
        storyMgr.isSaveTmpIndex = false;
    }

    /// <summary>
    /// Handler for the start button. It starts or explains a story only on the three episode pages;
    /// on any other page it does nothing.
    /// </summary>
    public void onEnter()
    {
        switch (inoutControl.curKey)
        {
            case PageID.MainEpisode:
                onMainStoryEnter();
                break;

            case PageID.SubEpisode:
                onCharStoryEnter();
                break;

            case PageID.EventEpisode:
                onEventStoryEnter();
                break;
        }
    }

    /// <summary>
    /// Resolves the chosen episode from partIndex, StoryMgr.MainSectionIndex and
    /// StoryMgr.MainStoryIndex, and stores its ID in StoryMgr.StoryId before any lock check.
    /// </summary>
    private void onMainStoryEnter()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StoryMainShowReceiveData reData = storyMgr.MainShowData;
        if (reData == null) {
            return;
        }

        proto.StoryMainSectionInfo section = null;
        proto.StoryMainInfo infoData = null;

        section = reData.parts[partIndex].sections[storyMgr.MainSectionIndex];
        infoData = section.stories[storyMgr.MainStoryIndex];
        storyMgr.StoryId = infoData.story_mainid;

        if (infoData.IsLock() == false)
        {
            StoryPlay();
        }
        else
        {
            // A locked episode opens the Cmn_Window06 prefab asynchronously; OpenLockWindow fills
            // it in when it has loaded.
            UIMgr.create2DAsync("Cmn_Window06", Global.getAnchor(Global.ANCHOR.C).transform, OpenLockWindow, this);
        }
    }

    private void StoryPlay()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        storyMgr.StoryMainStartSend();
    }

    /// <summary>
    /// Walks the character, section and story indices kept in StoryMgr. A locked story shows its
    /// unlock text in a one-button dialog and returns before StoryId is set, so no start request is
    /// sent.
    /// </summary>
    private void onCharStoryEnter()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StorySubCharaInfo characterData = storyMgr.SubShowData.characters[storyMgr.SubCharaIndex];
        proto.StorySubSectionInfo sectionData = characterData.sections[storyMgr.SubSectionIndex];
        proto.StorySubInfo infoData = sectionData.stories[storyMgr.SubStoryIndex];

        if (infoData.IsLock() == true)
        {
            TSingleton<DialogMgr>.Instance.openOneBtnDialog(
                StrTable.getString(111, 10, 20), 
                StrTable.convTag(infoData.unlock_text),
                StrTable.getString(100, 0, 12),
                null,
                null,
                null,
                null,
                Global.LAYER.N);

            return;
        }

        storyMgr.StoryId = infoData.story_subid;
        storyMgr.StorySubStartSend(StoryMgr.MODE.SUB_STORY);
    }

    /// <summary>
    /// The event lock is checked before the ordinary lock. An event-locked story opens the release
    /// window, an ordinarily locked one shows its unlock text, and only an unlocked story sets
    /// StoryId and sends the EVENT_STORY start request.
    /// </summary>
    private void onEventStoryEnter()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StoryEventInfo ev = storyMgr.EventShowData.events[storyMgr.EventIndex];
        proto.StorySubEventInfo storyData = ev.stories[storyMgr.EventStoryIndex];

        if (storyData.sub.IsEventLock() == true)
        {
            openStoryReleaseWindow(storyData);
            return;
        }
        else if (storyData.sub.IsLock() == true)
        {
            TSingleton<DialogMgr>.Instance.openOneBtnDialog(
                StrTable.getString(111, 10, 20), 
                StrTable.convTag(storyData.sub.unlock_text),
                StrTable.getString(100, 0, 12),
                null,
                null,
                null,
                null,
                Global.LAYER.N);

            return;
        }

        storyMgr.StoryId = storyData.sub.story_subid;
        storyMgr.StorySubStartSend(StoryMgr.MODE.EVENT_STORY);
    }

    /// <summary>
    /// From a top-level page the back button asks the scene manager for the home scene. From a
    /// nested page it goes up one level, for example SubEpisode to SubCharType to SubChar.
    /// </summary>
    private void OnBackBtn()
    {
        switch (inoutControl.curKey)
        {
            case PageID.MainChapter:
            case PageID.SubChar:
            case PageID.EventStory:
                TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME);
                break;

            case PageID.MainEpisode:
                inoutControl.Change(PageID.MainChapter);
                break;

            case PageID.SubCharType:
                inoutControl.Change(PageID.SubChar);
                break;

            case PageID.SubEpisode:
                inoutControl.Change(PageID.SubCharType);
                break;

            case PageID.EventEpisode:
                inoutControl.Change(PageID.EventStory);
                break;
        }
    }

    /// <summary>
    /// '▶︎'ボタンを押したとき
    /// </summary>
    public void selectBtnClick()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StoryMainShowReceiveData reData = storyMgr.MainShowData;
        ui.story.StMainSl_LogImgBase login_story = ui.story.StMainSl_LogImgBase.Instance;
        login_story.SetLogStory(storyMgr.MainSectionIndex, 0, false);

        proto.StoryMainSectionInfo section = reData.parts[partIndex].sections[storyMgr.MainSectionIndex];
        int listNum = section.stories.Length;
        // Only the last episode is checked. If it is new or locked and the chapter has more than
        // one episode, listNum stays at the episode count and isLastIndex makes the picker jump to
        // it. For example, with 4 episodes and a new last one, the count is 4 and the index is 4.
        // A chapter with a single episode always starts at index 0.
        int lastElementIndex = section.stories.Length - 1;
        proto.StoryMainInfo infoData = section.stories[lastElementIndex];

        bool isLastIndex = false;
        if(infoData.IsNew() == true || infoData.IsLock() == true)
        {
            if (lastElementIndex > 0)
            {
                listNum = lastElementIndex + 1;
                isLastIndex = true;
            }
        }

        inoutControl.Change(PageID.MainEpisode);

        storyMgr.MainStoryIndex = 0;

        mainEpisodeListPicker.updateItems();
        mainEpisodeListPicker.setItemCount(listNum, true);

        if (isLastIndex == true)
        {
            mainEpisodeListPicker.setItemIndex(listNum, false);
        }
        else
        {
            mainEpisodeListPicker.setItemIndex(0, false);
        }
    }

    public void ChapterPanelClick()
    {
    }

    /// <summary>
    /// Records the ID of the episode at MainSectionIndex and MainStoryIndex in StoryMgr.StoryId
    /// without starting it. It returns early when no main data is loaded.
    /// </summary>
    public void StoryPanelClick()
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StoryMainShowReceiveData reData = storyMgr.MainShowData;
        if (reData == null) {
            return;
        }

        proto.StoryMainSectionInfo section = reData.parts[partIndex].sections[storyMgr.MainSectionIndex];
        proto.StoryMainInfo infoData = section.stories[storyMgr.MainStoryIndex];
        storyMgr.StoryId = infoData.story_mainid;
    }

    /// <summary>
    /// Ignored while the chapter list is already shown; otherwise Open rebuilds it as
    /// SetMainChapter does, with the tag unused.
    /// </summary>
    public void OnMainClick( GameObject go )
    {
        if (inoutControl.curKey == PageID.MainChapter)
        {
            return;
        }

        Open(PageID.MainChapter, 0);
    }

    /// <summary>
    /// Finds the main section whose story_main_sectionid equals tagID in any part. It then selects
    /// that part's tab, chapter and section in the same way as selectBtnClick. The search stops at
    /// the first match. If nothing matches, the page is still MainEpisode, with partIndex 0 from
    /// InitTab and the pickers unchanged.
    /// </summary>
    private void OnMainEpisodoClick( GameObject go, int tagID )
    {
        proto.StoryMainShowReceiveData reData = TSingleton<StoryMgr>.Instance.MainShowData;

        InitTab(reData);
        inoutControl.Change(PageID.MainEpisode);

        // Parts and sections are searched in order, so if an ID repeats, the first part and
        // section holding it win.
        for (int part = 0; part < reData.parts.Length; ++part) {
            proto.StoryMainSectionInfo[] sections = reData.parts[part].sections;      
            for (int i = 0; i < sections.Length; ++i) {                
                if (sections[i].story_main_sectionid == tagID) {
                    partIndex = part;
                    TSingleton<StoryMgr>.Instance.MainPartIndex = partIndex;

                    StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
                    storyMgr.MainSectionIndex = i;

                    // Set tabindex 
                    partTabGroup.SetToggleState(partIndex, ui.common.ToggleState.Selected, false);

                    mainChapterListPicker.setItemCount(reData.parts[partIndex].sections.Length);
                    mainChapterListPicker.setItemIndex(i, false);
                    mainChapterListPicker.updateItems();

                    ui.story.StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.MainSectionIndex, 0, false);
                    proto.StoryMainSectionInfo section = reData.parts[partIndex].sections[storyMgr.MainSectionIndex];
                    int listNum = section.stories.Length;
                    int lastElementIndex = section.stories.Length - 1;
                    proto.StoryMainInfo infoData = section.stories[lastElementIndex];

                    bool isLastIndex = false;
                    if (infoData.IsNew() == true || infoData.IsLock() == true)
                    {
                        if (lastElementIndex > 0)
                        {
                            listNum = lastElementIndex + 1;
                            isLastIndex = true;
                        }
                    }

                    storyMgr.MainStoryIndex = 0;

                    mainEpisodeListPicker.updateItems();
                    mainEpisodeListPicker.setItemCount(listNum, true);

                    if (isLastIndex == true)
                    {
                        mainEpisodeListPicker.setItemIndex(listNum, false);
                    }
                    else
                    {
                        mainEpisodeListPicker.setItemIndex(0, false);
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// ロック解除条件ウィンドウ表示
    /// </summary>
    /// <param name="obj"></param>
    private void OpenLockWindow(GameObject obj)
    {
        // Stored in a field so the center button lambda below can destroy it. A loaded object
        // without CmnWindow06 is destroyed at once.
        LockInfoWindow = obj;
        if (LockInfoWindow == null) {
            return;
        }

        ui.cmn.CmnWindow06 cmnWindow06 = LockInfoWindow.GetComponent<ui.cmn.CmnWindow06>();
        if (cmnWindow06 == null)
        {
            GameObject.Destroy(LockInfoWindow);
            return;
        }

        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        int index = storyMgr.MainSectionIndex;
        proto.StoryMainShowReceiveData reData = storyMgr.MainShowData;

        // The story is chosen by the episode picker's selected index, not by
        // StoryMgr.MainStoryIndex. If that index is out of range, the window stays open with no
        // text and no button handler.
        if (mainEpisodeListPicker.item_select_index >= reData.parts[partIndex].sections[index].stories.Length)
        {
            return;
        }

        proto.StoryMainInfo StoryData = reData.parts[partIndex].sections[index].stories[mainEpisodeListPicker.item_select_index];
        
        cmnWindow06.onCenterButtonFunc += () => {
            // CenterButton
            Debug.Log("centerButton");
            GameObject.Destroy(LockInfoWindow);
        };
        cmnWindow06.SetTitleText(StrTable.getString(111, 10, 20));
        cmnWindow06.SetBodyText(StrTable.convTag(StoryData.unlock_text));
        cmnWindow06.SetCenterButtonText(StrTable.getString(100, 0, 12));
    }

    /// <summary>
    /// Shows the character list starting at the first character. If sectionUid is given, it finds
    /// the first character that owns a sub section with that ID. It then selects that character and
    /// goes on to selectCharStory with the section's position, which moves the page to SubCharType.
    /// If sectionUid is null or not found, the page stays on SubChar.
    /// </summary>
    private void OnCharClickWithSection(GameObject go, int? sectionUid)
    {
        proto.StorySubShowReceiveData reData = TSingleton<StoryMgr>.Instance.SubShowData;

        inoutControl.Change(PageID.SubChar);

        charaSelectList.setItemCount(reData.characters.Length, true);
        charaSelectList.setItemIndex(0, false);

        if (sectionUid != null) {
            for (int i = 0; i < reData.characters.Length; ++i) {
                proto.StorySubSectionInfo[] sections = reData.characters[i].sections;          
                for (int j = 0; j < sections.Length; ++j) {
                            
                    if (sections[j].story_sub_sectionid == sectionUid) {
                        TSingleton<StoryMgr>.Instance.SubCharaIndex = i;
                    
                        charaSelectList.setItemIndex(i, false);
                        selectCharStory((int)j);

                        return;
                    }
                }
            }
        }
    }

    public void OnCharClick( GameObject go )
    {
        OnCharClickWithSection(go, null);
    }

    /// <summary>
    /// Opens the section list of the character at StoryMgr.SubCharaIndex, so that index must be set
    /// first. index selects a row and defaults to the first.
    /// </summary>
    public void selectCharStory(int? index = null)
    {
        inoutControl.Change(PageID.SubCharType);

        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StorySubCharaInfo characterData = TSingleton<StoryMgr>.Instance.SubShowData.characters[storyMgr.SubCharaIndex];

        cardSelectList.setItemCount(characterData.sections.Length, true);
        cardSelectList.setItemIndex(index ?? 0, false);
    }

    /// <summary>
    /// tagID is matched against story_eventid. On a match, it stores the event position and ID in
    /// StoryMgr, resets eventType and EventStoryIndex to 0, and opens the event's episode list
    /// through EventStoryPanelClick. Without a tag or a match, the event list page is shown.
    /// </summary>
    private void OnEventClickWithSection(GameObject go, int? tagID)
    {
        proto.StoryEventShowReceiveData reData = TSingleton<StoryMgr>.Instance.EventShowData;

        eventSelectList.setItemCount(reData.events.Length, true);
        eventSelectList.setItemIndex(0, false);

        if (tagID != null) {
            proto.StoryEventInfo[] events = reData.events;
            for (int i = 0; i < events.Length; ++i) {
                if (events[i].story_eventid == tagID) {
                    TSingleton<StoryMgr>.Instance.EventIndex = i;
                    TSingleton<StoryMgr>.Instance.EventMenuIndex = tagID.Value;
                    TSingleton<StoryMgr>.Instance.eventType = 0;
                    TSingleton<StoryMgr>.Instance.EventStoryIndex = 0;

                    eventSelectList.setItemIndex(i, false);
                    
                    EventStoryPanelClick();

                    return;
                }
            }
        }

        inoutControl.Change(PageID.EventStory);
    }

    public void OnEventClick( GameObject go )
    {
        OnEventClickWithSection(go, null);
    }

    /// <summary>
    /// Shows the event list page with index selected; with no argument, the first event is
    /// selected.
    /// </summary>
    public void selectEventStory(int? index = null)
    {
        inoutControl.Change(PageID.EventStory);

        proto.StoryEventInfo[] list = TSingleton<StoryMgr>.Instance.EventShowData.events;
        eventSelectList.setItemCount(list.Length, true);
        eventSelectList.setItemIndex(index ?? 0, false);
    }

    /// <summary>
    /// Tab handler. It returns without switching while StoryMgr is connecting. Otherwise it stores
    /// the tab index as both partIndex and StoryMgr.MainPartIndex and rebuilds the chapter list.
    /// </summary>
    private void TabChange(ui.common.ToggleBase tog, int index)
    {
        if (TSingleton<StoryMgr>.Instance.IsConnecting)
        {
            return;
        }

        partIndex = index; 
        TSingleton<StoryMgr>.Instance.MainPartIndex = index;

        SetStory();
    }


    /// <summary>
    /// Opens the story list of the section at StoryMgr.SubCharaIndex and SubSectionIndex. It sets
    /// the title label and picture from that section and selects the first story.
    /// </summary>
    public void SubStoryChrPanelClick()
    {
        inoutControl.Change(PageID.SubEpisode);

        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StorySubCharaInfo characterData = storyMgr.SubShowData.characters[storyMgr.SubCharaIndex];
        proto.StorySubSectionInfo sectionData = characterData.sections[TSingleton<StoryMgr>.Instance.SubSectionIndex];

        cardName.text = sectionData.section_title;
        SetCharaImage(sectionData.pictid);

        charaStorySelectList.setItemCount(sectionData.stories.Length, true);
        charaStorySelectList.setItemIndex(0, false);
    }

    /// <summary>
    /// Compares the argument with story_sub_sectionid, so it takes a section ID. It sets the
    /// matching character and resets SubStoryIndex to 0. SubStoryChrPanelClick reads
    /// SubSectionIndex as StoryMgr already holds it. Nothing happens when no section matches.
    /// </summary>
    public void SubStoryChrPanelFromSelectionID(int storyID)
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StorySubShowReceiveData reData = storyMgr.SubShowData;
        for (int charIndex = 0; charIndex < reData.characters.Length; ++charIndex) {
            proto.StorySubSectionInfo[] sections = reData.characters[charIndex].sections;          
            for (int sectionIndex = 0; sectionIndex < sections.Length; ++sectionIndex) {
                if (sections[sectionIndex].story_sub_sectionid == storyID) {
                    storyMgr.SubCharaIndex = charIndex;
                    storyMgr.SubStoryIndex = 0;

                    this.SubStoryChrPanelClick();
                    return;
                }
            }
        }
    }


    /// <summary>
    /// キャラ画像変更処理
    /// </summary>
    /// <param name="pictId"></param>
    public void SetCharaImage(int pictId)
    {
        if (m_current_pict_id == pictId)
        {
            return;
        }


        cardIcon.setImage(pictId);
        m_current_pict_id = pictId;

        charaImageObj.GetComponent<UI_InOut>().ChangeInOut(UI_InOut.ANIMATION.In, null);
    }

    /// <summary>
    /// Opens the episode list of the event at StoryMgr.EventIndex. It also stores that event's ID
    /// in EventMenuIndex, sets the name and picture, and selects the first episode.
    /// </summary>
    public void EventStoryPanelClick()
    {
        inoutControl.Change(PageID.EventEpisode);

        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;
        proto.StoryEventInfo ev = storyMgr.EventShowData.events[storyMgr.EventIndex];
        storyMgr.EventMenuIndex = storyMgr.EventShowData.events[storyMgr.EventIndex].story_eventid;

        eventName.text = ev.name;
        SetCharaImage(ev.pictid);

        eventStorySelectList.setItemCount(ev.stories.Length, true);
        eventStorySelectList.setItemIndex(0, false);
    }

    /// <summary>
    /// Restores the event list from an event ID and a sub story ID; a negative argument means none.
    /// If the event is missing or the ID is negative, only the event list page is shown. If the
    /// event is found, its name, picture and episode list are set. The page switches to
    /// EventEpisode only when storyId also matches one of its stories. For example, eventId 12
    /// found at position 3 with no matching story selects row 3 but leaves the current page as it
    /// is.
    /// </summary>
    public void UpdateAllList(int eventId, int storyId)
    {
        StoryMgr storyMgr = TSingleton<StoryMgr>.Instance;

        proto.StoryEventShowReceiveData reData = storyMgr.EventShowData;

        eventSelectList.setItemCount(reData.events.Length, true);

        bool flg = false;
        if (eventId >= 0)
        {
            proto.StoryEventInfo[] list = reData.events;
            for (int i = 0; i < list.Length; ++i)
            {
                if (list[i].story_eventid == eventId)
                {
                    storyMgr.EventIndex = i;
                    eventSelectList.setItemIndex(i, false);

                    flg = true;

                    break;
                }
            }
        }

        if (flg == false)
        {
            inoutControl.Change(PageID.EventStory);
            return;
        }

        proto.StoryEventInfo eventData = TSingleton<StoryMgr>.Instance.EventShowData.events[storyMgr.EventIndex];

        eventName.text = eventData.name;
        SetCharaImage(eventData.pictid);

        eventStorySelectList.setItemCount(eventData.stories.Length, true);
        eventStorySelectList.setItemIndex(0, false);

        if (storyId >= 0)
        {
            proto.StorySubEventInfo[] list = eventData.stories;
            for (int i = 0; i < list.Length; ++i)
            {
                if (list[i].sub.story_subid == storyId)
                {
                    storyMgr.EventStoryIndex = i;
                    eventStorySelectList.setItemIndex(i, false);

                    inoutControl.Change(PageID.EventEpisode);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// ストーリー解放ウィンドウを開く
    /// </summary>
    public void openStoryReleaseWindow(proto.StorySubEventInfo data)
    {
        if(storyReleaseWindow == null)
        {
            TSingleton<ScreenEffectMgr>.Instance.createWall();
            UIMgr.create2DAsync("StoryMenu_ReleaseWindow", Global.getAnchor(Global.ANCHOR.C).transform, obj => {
                TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();

                if(obj == null)
                {
                    return;
                }

                storyReleaseWindow = obj.GetComponent<StoryReleaseWindow>();

                if(storyReleaseWindow == null)
                {
                    GameObject.Destroy(obj);
                    return;
                }

                storyReleaseWindow.Initialize();
                storyReleaseWindow.open(data);
            }, this);
        }
        else
        {
            storyReleaseWindow.open(data);
        }
    }

	/// <summary>
	/// Destroys what this screen created. StoryMgr is released unless the next scene is the story
	/// scene, so the selected story and its indices are still there when the story plays.
	/// </summary>
	protected override void OnDestroy()
	{
        if (storyReleaseWindow != null)
        {
            GameObject.Destroy(storyReleaseWindow);
            storyReleaseWindow = null;
        }

        if (msgBeltWindow != null)
        {
            GameObject.Destroy(msgBeltWindow);
            msgBeltWindow = null;
        }

        if (TSingleton<scene.SimpleSceneMgr>.Instance.nextSceneID != (int)scene.SCENE_ID.SCENE_STORY &&
            TSingleton<StoryMgr>.Instance != null)
        {
            TSingleton<StoryMgr>.Instance.release();
		}
        base.OnDestroy();
	}

    /// <summary>
    /// メッセージベルトを表示する
    /// </summary>
    public void showMessageBelt(MSG_TYPE in_type)
    {
        if(msgBeltWindow != null)
        {
            msgBeltWindow.gameObject.SetActive(true);

            switch(in_type)
            {
                case MSG_TYPE.DL_FINISH:
                    msgBeltWindow.SetText(StrTable.getString(StrTable.MAIN_ID.STORY, 80, 1));
                    break;
                case MSG_TYPE.DEL_VOICE:
                    msgBeltWindow.SetText(StrTable.getString(StrTable.MAIN_ID.STORY, 80, 2));
                    break;
            }

            msgBeltWindow.GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// メッセージベルトの生成
    /// </summary>
    private void setMessageBelt()
    {
        if (msgBeltWindow != null) { return; }

        UIMgr.create2DAsync("Cmn_Belt", Global.getAnchor(Global.ANCHOR.C).transform, go => {
            if (go == null)
                return;
            
            msgBeltWindow = go.GetComponent<ui.cmn.CmnBeltWindow>();

            ui.common.AtlasSettings atlas = go.GetComponentInChildren<ui.common.AtlasSettings>();
            if (atlas != null)
            {
                atlas.setAtlas(() => {
                    ui.common.LabelSettings label = go.GetComponentInChildren<ui.common.LabelSettings>();
                    if (label != null)
                    {
                        label.setLabel(() => {
                            // Checked again because the label callback runs later, and the field
                            // may have changed by then.
                            if (msgBeltWindow != null)
                            {
                                msgBeltWindow.SetText(StrTable.getString(StrTable.MAIN_ID.INTRO, 0, 0));
                                msgBeltWindow.gameObject.SetActive(false);
                            }
                        });
                    }
                });
            }
            else
            {
                msgBeltWindow.SetText(StrTable.getString(StrTable.MAIN_ID.INTRO, 0, 0));
                msgBeltWindow.gameObject.SetActive(false);
            }
        }, null);
    }
}

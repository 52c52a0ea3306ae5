/*
 * Runs a deck selection screen in five modes: edit and select of the player's own decks, a view of
 * one own-deck list from TeamSlPl, and views of another user's rental decks or of a given
 * clear-deck list. Per arthur type it caches an ArthurDeckList (decks or partner decks plus
 * display names), built by UpdateArthurDeckList and pushed into DeckListItem's static arrays for
 * drawing. Swipes on the arthur list and the deck list pass through a veto gate
 * (CheckArthurIndexChange, CheckDeckIndexChange) into ChangeArthur and ChangeDeckIndex, which keep
 * SelectedArthurType, SelectedDeckIndex and the per-arthur remembered index in step. Open first
 * caches skill parameters, then OpenImpl sets the mode and runs openInitialize, openUI, the arthur
 * and deck selection and a redraw; an Open that arrives before PretreatScene has finished is
 * replayed when it does. Close and OnDestroy write the selection back to CardMgr and GameMgr and
 * detach the menu and list callbacks.
 */
using battle;
using CSharpExtension;
using proto;
using proto_cl;
using scene;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ui;
using ui.common;
using ui.deck;
using ui.decksl;
using UnityEngine;
using DeckArthurListItem = ui.decksl.DeckArthurListItem;
using SkillListWindow = ui.decksl.SkillListWindow;

/// <summary>
/// Scene-level singleton for the deck screen. Other deck UI parts read its selection state, and it
/// fills static members of DeckListItem and DeckArthurListItem so those items can draw without
/// holding a reference to this screen.
/// </summary>
public class DeckSl : TSceneBaseBehaviourSingleton<DeckSl>
{
    /// <summary>
    /// Inspector-set group of menu-bar controls; SetMainMenuEvents wires CloseMenuUI to the main
    /// menu opening and OpenMenuUI to it closing, so the bar hides while the main menu is shown.
    /// </summary>
    [Serializable]
    public class MenuUI
    {
        public GameObject menuObj;
        public GameObject modelChangeButton;
        public GameObject skillListBtn;
        public DeckSlChatBtn chatBtn;
        public CardViewImageChangeBtn viewChangeButton;

        /// <summary>
        /// Whether the main menu status panel was open at the last CloseMenuUI; false until the
        /// first close, so the first OpenMenuUI never opens the panel.
        /// </summary>
        private bool isOpenArthurStatus;

        public void OpenMenuUI()
        {
            menuObj.GetComponent<Animation>().Play("Cmn_Std_In03_00");
            // Reopens the status panel only if it was open when the bar was hidden and is not open
            // now, so it is not opened a second time.
            if (isOpenArthurStatus && !TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuStatus.IsOpen)
            {
                TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenStatus();
            }
        }

        public void CloseMenuUI()
        {
            menuObj.GetComponent<Animation>().Play("Cmn_Std_Out03_00");
            // Captured when the bar hides, so OpenMenuUI restores the panel state of that moment
            // rather than any later change.
            isOpenArthurStatus = TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuStatus.IsOpen;
        }
    }

    /// <summary>
    /// Per-arthur snapshot rebuilt by UpdateArthurDeckList. In own-deck modes decks is filled and
    /// partners stays null; in partner views partners is filled and decks stays null. names always
    /// holds one entry per slot, with a string-table default where the slot is empty.
    /// </summary>
    public class ArthurDeckList
    {
        public List<DeckInfo> decks;

        public List<PartnerDeckInfo> partners;

        public List<string> names;
    }

    private enum SWIPE
    {
        LeftAnim,
        LightAnim
    }

    [SerializeField]
    private MenuUI m_menuUI = new MenuUI();

    [SerializeField]
    private Animation deckStatusAnimation;

    [SerializeField]
    private Animation deckCardsAnimation;

    [SerializeField]
    private Animation arthurListSwipeAnimation;

    [SerializeField]
    private Animation deckListSwipeAnimation;

    /// <summary>
    /// Paged list with one page per entry of isOpenArthurs; OnChangeArthurIndex maps its page index
    /// to a type through that list, not by type value.
    /// </summary>
    [SerializeField]
    private ui.decksl.DeckArthurList arthurList;

    [SerializeField]
    private PageMark arthurListPageMark;

    [SerializeField]
    private GameObject arthurListPageMarkObject;

    /// <summary>
    /// Paged list of deck slots for the selected arthur; its ItemIndex is the deck position that
    /// SelectedDeckIndex follows once ChangeDeckIndex accepts a move.
    /// </summary>
    [SerializeField]
    private ui.decksl.DeckList deckList;

    [SerializeField]
    private PageMark deckListPageMark;

    /// <summary>
    /// Left and right arrows for the two lists; openInitialize and ChangeArthur hide them when a
    /// list has a single page, and OnUpdate shows them again with animation when movement becomes
    /// possible.
    /// </summary>
    [SerializeField]
    private GameObject arthurLeftSwipeObject;

    [SerializeField]
    private GameObject arthurRightSwipeObject;

    [SerializeField]
    private GameObject deckLeftSwipeObject;

    [SerializeField]
    private GameObject deckRightSwipeObject;

    [SerializeField]
    private DeckSlArthurLimitIcon arthurLimitIcon;

    [SerializeField]
    private DeckSlModelChangeBtn modelChangeBtn;

    [SerializeField]
    private DeckSlDispSwitchBtn dispSwitchBtn;

    /// <summary>
    /// Rebuilt by openInitialize on each open. Its order is the arthur page order and Item2 tells
    /// whether that arthur is unlocked. Edit and select modes hold all four arthurs with their
    /// unlock flags; view modes hold only the shown arthurs, all marked true. Null before the first
    /// open, which CheckArthurIndexChange and IsUnlockArthur treat as nothing unlocked.
    /// </summary>
    private List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> isOpenArthurs;

    /// <summary>
    /// Set at the end of PretreatScene; before that openInitialize and openUI return at once and
    /// OpenImpl only records the request.
    /// </summary>
    private bool isInitialize;

    /// <summary>
    /// Set when Open arrives before PretreatScene has finished; PretreatScene then calls Open again
    /// with the recorded CurrentOpenType.
    /// </summary>
    private bool isOpenRequest;

    /// <summary>
    /// True only when PostStart created the BattlePluginMgr itself; OnDestroy releases the plugin
    /// only in that case, leaving one created elsewhere alone.
    /// </summary>
    private bool isBattlepluginInit;

    /// <summary>
    /// One guard shared by the sphere window and the limit-warning window loads: while either load
    /// is in flight, a create request of either kind returns without loading and without running
    /// its callback.
    /// </summary>
    private bool isWindowCreate;

    /// <summary>
    /// Last accepted arthur page; CheckArthurIndexChange snaps the list back to it when
    /// OnPrevChangeArthurFunc vetoes a swipe.
    /// </summary>
    private int lastArthurIndex;

    /// <summary>
    /// Last accepted deck position; used both to ignore change events for the same index and to
    /// snap back after a veto.
    /// </summary>
    private int lastDeckIndex;

    private DeckSlSphereWindow m_sphere_window;

    private DeckLimitWarningWindow m_limit_warning_window;

    /// <summary>
    /// User whose partner decks are shown; 0 means no user filter in getPartnerDeckInfo. PostStart
    /// and clearPartnerDeckInfo reset it to 0.
    /// </summary>
    private int m_select_partner_user_id;

    /// <summary>
    /// Rental index to preselect in DeckView, -1 for none; openInitialize picks the deck whose
    /// rental_idx matches and falls back to the first deck.
    /// </summary>
    private int m_select_rental_idx = -1;

    /// <summary>
    /// Set by OnSetPartnerDeckList; its non-null state is what HasPartnerDeckList and
    /// CanGetSelectPartnerDeckInfo report, while partner lookups go through PartnerDeckList.
    /// </summary>
    private List<PartnerDeckInfo> m_partner_deck_list;

    /// <summary>
    /// Deck list shown in ClearDeckView; OnSetClearDeckList replaces it with a new list,
    /// OnsetClearDeckList cuts it down to a single deck.
    /// </summary>
    private List<PartnerDeckInfo> m_clear_deck_list;

    /// <summary>
    /// Cache of ArthurDeckList keyed by arthur type. openInitialize clears it and rebuilds every
    /// type; UpdateDisplay rebuilds only the selected one. Its indexer throws KeyNotFoundException
    /// for a type that has not been built, so reads must follow openInitialize.
    /// </summary>
    private SortedList<ARTHUR_TYPE, ArthurDeckList> m_arthur_deck_list = new SortedList<ARTHUR_TYPE, ArthurDeckList>();

    /// <summary>
    /// In partner views, the count of non-null partner decks of the selected arthur, or
    /// deck_max_per_arthur when that arthur has no partner list. OpenClearDeckView stores its
    /// argument here before Open, and openInitialize then recomputes the value.
    /// </summary>
    private int m_max_deck_num = 0;

    /// <summary>
    /// Rental decks per user id, filled from server replies. OpenDeckView skips the request when
    /// the user is already here; clearPartnerDeckInfo empties it.
    /// </summary>
    private SortedList<int, List<PartnerDeckInfo>> PartnerRentalDecksListCache = new SortedList<int, List<PartnerDeckInfo>>();

    public DeckSlBackBtn back_btn;

    [SerializeField]
    private UI_InOutObject m_sidebtn_obj;

    public DeckSlOkBtn ok_btn;

    [SerializeField]
    private DeckSlEasyBtn m_easy_btn;

    [SerializeField]
    private UI_InOutObject atherPlayerSidebtnObj;

    public DeckSlDeckCopyBtn deckCopyBtn;

    public DeckSlFollowBtn playerFollowBtn;

    [SerializeField]
    private UI_InOutObject partnerInfoBtnObj;

    public DeckSlPartnerSelectOkBtn partnerOkBtn;

    /// <summary>
    /// Remembered deck position per arthur, so switching arthurs returns to the deck last chosen
    /// there; GetArthurSelectedDeckIndex gives 0 for a type never stored.
    /// </summary>
    private SortedList<ARTHUR_TYPE, int> arthurSelectedDeckIndex = new SortedList<ARTHUR_TYPE, int>();

    /// <summary>
    /// MyDeckView only: maps the arthur to the idx field of the chosen deck, which can differ from
    /// its position in my_decks; onMoveDeckEdit passes this idx on to the deck scene.
    /// </summary>
    private SortedList<ARTHUR_TYPE, int> arthurSelectedMyDeckParamIndex = new SortedList<ARTHUR_TYPE, int>();

    /// <summary>
    /// Static so a value set before a scene change survives the destruction of this object;
    /// openInitialize reads it once in edit and select modes and resets it to NULL.
    /// </summary>
    public static ARTHUR_TYPE requestSelectArthurType = ARTHUR_TYPE.NULL;

    /// <summary>
    /// Static one-shot deck position request paired with requestSelectArthurType; -1 means none,
    /// and openInitialize resets it to -1 after use.
    /// </summary>
    public static int requestSelectDeckIndex = -1;

    private ARTHUR_TYPE selectedArthurType_;

    /// <summary>
    /// Selection recorded at open in edit and select modes and on each ApplySelectData; OnDestroy
    /// writes it back into CardMgr in the DeckView case it checks, undoing browsing changes.
    /// </summary>
    private ARTHUR_TYPE reserveSelectedArthurType;

    private JOB_TYPE selectedJobType_;

    private int reserveSelectedDeckIndex;

    /// <summary>
    /// Default true; OnDestroy clears GameMgr.CopyDeckInfo only while this is set, so a caller can
    /// keep the copy source across leaving the scene.
    /// </summary>
    private bool isDeleteDeckCopy_ = true;

    /// <summary>
    /// Mode of the last open; Close never resets it, so closeUI and later queries such as
    /// IsPartnerDeckView still see that mode.
    /// </summary>
    public decksl.OpenType CurrentOpenType { get; private set; }

    public ARTHUR_TYPE SelectedArthurType
    {
        get
        {
            return selectedArthurType_;
        }
        private set
        {
            selectedArthurType_ = value;
        }
    }

    public JOB_TYPE SelectedJobType
    {
        get
        {
            return selectedJobType_;
        }
        private set
        {
            selectedJobType_ = value;
        }
    }

    /// <summary>
    /// A position in deckList, not necessarily the deck's own idx field; in MyDeckView the idx is
    /// kept separately in arthurSelectedMyDeckParamIndex.
    /// </summary>
    public int SelectedDeckIndex { get; private set; }

    public bool IsOpen { get; private set; }

    /// <summary>
    /// Panel shown for the deck (deck cards, support or buddy); OpenImpl resets it to Deck only
    /// when the open mode differs from the previous one.
    /// </summary>
    public decksl.DISPLAY Display { get; private set; }

    /// <summary>
    /// View mode kept separately for card and buddy displays; OnChangeViewMode writes the one
    /// matching Display and ChangeDisplay pushes the matching one into the toggle button.
    /// </summary>
    public CardIcon20_00.ViewMode CardViewMode { get; private set; }

    public CardIcon20_00.ViewMode BuddyViewMode { get; private set; }

    // Other names callers use for the same state.
    public ARTHUR_TYPE ArthurType { get { return SelectedArthurType; } }
    public int DeckIndex { get { return SelectedDeckIndex; } }

    public MenuUI CurrentMenuUI
    {
        get
        {
            return m_menuUI;
        }
    }

    /// <summary>
    /// Reports only whether OnSetPartnerDeckList has stored a list; the ClearDeckView and rental
    /// lists are not considered.
    /// </summary>
    public bool HasPartnerDeckList
    {
        get
        {
            return m_partner_deck_list != null;
        }
    }

    public bool IsMyDeckView
    {
        get
        {
            return CurrentOpenType == decksl.OpenType.MyDeckView;
        }
    }

    /// <summary>
    /// Live list position; it can run ahead of SelectedDeckIndex until ChangeDeckIndex accepts the
    /// move, and returns to the old value after a veto.
    /// </summary>
    public int DeckListIndex
    {
        get
        {
            return deckList.ItemIndex;
        }
    }

    public bool IsPartnerDeckView
    {
        get
        {
            return CurrentOpenType == decksl.OpenType.DeckView || CurrentOpenType == decksl.OpenType.ClearDeckView;
        }
    }

    /// <summary>
    /// Source list for every partner lookup: the clear list in ClearDeckView, otherwise the cached
    /// rental decks of m_select_partner_user_id, which is null when that user has nothing cached.
    /// </summary>
    public List<PartnerDeckInfo> PartnerDeckList
    {
        get
        {
            decksl.OpenType openType = CurrentOpenType;
            if (openType == decksl.OpenType.ClearDeckView)
            {
                return m_clear_deck_list;
            }
            return getPartnerRentalDeckInfo();
        }
    }

    public int SelectDeckListIndex
    {
        get
        {
            return deckList.ItemIndex;
        }
    }

    /// <summary>
    /// False while the screen must not take card-slot clicks (for example during a scene change
    /// started from this screen).
    /// </summary>
    public bool IsInputEnable { get; set; } = true;

    /// <summary>
    /// True while the deck quest guide (page 1) is running; moves away from the deck screen are
    /// refused then.
    /// </summary>
    public bool isTutorialPlaying
    {
        get
        {
            return TSingleton<QuestGuideMgr>.Instance.HasGuide(1);
        }
    }

    public bool IsDeleteDeckCopy
    {
        get
        {
            return isDeleteDeckCopy_;
        }
        set
        {
            isDeleteDeckCopy_ = value;
        }
    }

    /// <summary>
    /// Invoked once at the end of OpenImpl and then cleared. PostStart also clears it, so a handler
    /// attached before the screen starts is dropped.
    /// </summary>
    public event Action openFinishedCallback;

    /// <summary>
    /// Veto hook for arthur swipes: when set and it returns false, the arthur list returns to the
    /// last accepted page and nothing changes.
    /// </summary>
    public event Func<bool> OnPrevChangeArthurFunc;

    /// <summary>
    /// Veto hook for deck swipes: when set and it returns false, the deck list returns to
    /// lastDeckIndex and nothing changes.
    /// </summary>
    public event Func<bool> OnPrevChangeDeckIndexFunc;

    /// <summary>
    /// Receives the deck newly marked for rental (null when unmarking) and the decks whose rental
    /// flag was cleared; OnSetRentalDeck changes only the local flags and reports them here.
    /// </summary>
    public event Action<DeckInfo, DeckInfo[]> OnChangeRentalDeckFunc;

    /// <summary>
    /// Called once by Close and then cleared, so each open needs a fresh handler.
    /// </summary>
    public event Action OnCloseFunc;

    /// <summary>
    /// Source of own deck data for GetDeckInfoProxy; with no handler every lookup returns null and
    /// slots show as empty. openInitialize attaches GetDeckInfo in DeckSelect and MyDeckView only
    /// when nothing is attached; in DeckEdit nothing is attached here.
    /// </summary>
    public event Func<ARTHUR_TYPE, int, DeckInfo> OnGetDeckInfoFunc;

    protected override void registAddScenes()
    {
        base.registAddScenes();
        // Adds three entries to the base scene list; the second argument is passed to AddScene as
        // given.
        m_addscene_list.Add(new AddScene("CardInfo", true));
        m_addscene_list.Add(new AddScene("SphereInfo", true));
        m_addscene_list.Add(new AddScene("BuddyInfo", true));
    }

    protected override IEnumerator PostStart()
    {
        // Creates and initializes the battle plugin only when no instance exists, and records that
        // so OnDestroy releases only what was made here.
        if (TSingleton<BattlePluginMgr>.instanceNoCreate == null)
        {
            TSingleton<BattlePluginMgr>.InstanceOrCreate.initialize(BATTLE5_MODE.TEAMBATTLE, true);
            isBattlepluginInit = true;
        }
        TSingleton<DeckRecommendMgr>.InstanceOrCreate.Initialize();
        Display = decksl.DISPLAY.Deck;
        m_select_partner_user_id = 0;
        m_select_rental_idx = -1;
        m_max_deck_num = 0;
        // Drops any open-finished handler attached before start, then waits for PretreatScene
        // before the base start logic continues.
        openFinishedCallback = null;
        yield return StartCoroutine(PretreatScene());
    }

    /// <summary>
    /// Waits until CardMgr is no longer busy, hooks the view-mode, rental and list events, and
    /// takes the starting selection from CardMgr: the stored arthur and index, replaced by the idx
    /// of the first active deck of that arthur when there is one.
    /// </summary>
    private IEnumerator PretreatScene()
    {
        CardMgr cm = TSingleton<CardMgr>.Instance;
        while (cm.is_busy)
        {
            yield return null;
        }
        m_menuUI.viewChangeButton.OnChangeImageFunc += OnChangeViewMode;
        DeckListItem.OnChangeRentalFunc += OnSetRentalDeck;
        SelectedArthurType = (ARTHUR_TYPE)cm.select_deck_arthur_type;
        SelectedDeckIndex = cm.select_deck_arthur_type_idx;
        if (cm.cardshow_data.decks != null)
        {
            DeckInfo[] select_arthur_decks = cm.cardshow_data.decks.Where((DeckInfo deck) => deck.arthur_type == (sbyte)SelectedArthurType).ToArray();
            // FindIndex returns -1 when no deck of this arthur is active, and the stored CardMgr
            // index then stays.
            int active_deck_idx = Array.FindIndex(select_arthur_decks, delegate (DeckInfo a)
            {
                return a.is_active != 0;
            });
            if (active_deck_idx != -1)
            {
                SelectedDeckIndex = select_arthur_decks[active_deck_idx].idx;
            }
        }
        arthurList.OnChangedIndexFunc += OnChangeArthurIndex;
        deckList.OnChangedIndexFunc += OnChangeDeckIndex;
        // Set before replaying a deferred Open, so openInitialize and openUI no longer return
        // early.
        isInitialize = true;
        if (isOpenRequest)
        {
            Open(CurrentOpenType);
        }
    }

    /// <summary>
    /// Rebuilds per-open state for CurrentOpenType: which arthurs appear as pages, list and
    /// page-mark counts, the deck caches and the starting selection. Only OpenImpl calls it, after
    /// CurrentOpenType is set and initialization is done.
    /// </summary>
    private void openInitialize()
    {
        if (!isInitialize)
        {
            return;
        }
        CardMgr cardMgr = TSingleton<CardMgr>.Instance;
        if (cardMgr == null)
        {
            return;
        }
        // Pairs each unlock feature with its arthur type; in edit and select modes the array order
        // is the page order of the arthur list.
        CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>[] feature_arthur_type = new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>[4]
        {
        new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.ARTHUR_MERCENARY, ARTHUR_TYPE.MERCENARY),
        new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.ARTHUR_MILLIONAIRE, ARTHUR_TYPE.MILLIONAIRE),
        new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.ARTHUR_THIEF, ARTHUR_TYPE.THIEF),
        new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>(FEATURE_TYPE.ARTHUR_SINGER, ARTHUR_TYPE.SINGER)
        };
        isOpenArthurs = new List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>>();
        bool buddy_active = false;
        switch (CurrentOpenType)
        {
            case decksl.OpenType.DeckEdit:
            case decksl.OpenType.DeckSelect:
                {
                    // One entry per arthur, unlocked when the bit at the feature's enum value is
                    // set in unlock_feature_flag; for example a feature value of 3 tests the mask
                    // 1L << 3 = 8.
                    foreach (var z in from a in feature_arthur_type.Select((CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE> feature, int index) => new
                             {
                                 feature = feature,
                                 idx = index
                             })
                             let one = 1L
                             let flags = TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag
                             select new CSharpExtension.Tuple<ARTHUR_TYPE, bool>(a.feature.Item2, (one << (int)a.feature.Item1 & flags) != 0))
                    {
                        isOpenArthurs.Add(z);
                    }
                    if (CurrentOpenType == decksl.OpenType.DeckSelect && this.OnGetDeckInfoFunc == null)
                    {
                        this.OnGetDeckInfoFunc += GetDeckInfo;
                    }
                    HomeNotificationInfo noticeInfo = TSingleton<GameMgr>.Instance.NotificationInfo;
                    // Visibility of the model change button comes from a single flag bit in the
                    // same unlock mask.
                    buddy_active = (noticeInfo.unlock_feature_flag & 536870912) != 0;
                    // Every arthur gets a page whatever its lock state; locked ones stay in
                    // isOpenArthurs with Item2 false.
                    arthurList.setItemCount(Const.ARTHUR_TYPE_MAX);
                    arthurListPageMark.SetPageCount(Const.ARTHUR_TYPE_MAX);
                    int deck_max_num = TSingleton<GameMgr>.Instance.user_info.deck_max_per_arthur;
                    deckList.setItemCount(deck_max_num, deck_max_num);
                    deckListPageMark.SetPageCount(deck_max_num);
                    // A pending request wins over CardMgr's stored arthur and is consumed here so
                    // it applies to one open only.
                    SelectedArthurType = ((requestSelectArthurType == ARTHUR_TYPE.NULL) ? ((ARTHUR_TYPE)cardMgr.select_deck_arthur_type) : requestSelectArthurType);
                    requestSelectArthurType = ARTHUR_TYPE.NULL;
                    DeckInfo[] select_arthur_decks = cardMgr.cardshow_data.decks.Where((DeckInfo a) => a.arthur_type == (sbyte)SelectedArthurType).ToArray();
                    int active_deck_idx = Array.FindIndex(select_arthur_decks, (DeckInfo deck) => deck.is_active != 0);
                    // Rebuilding every arthur here also writes each arthur's active deck idx into
                    // arthurSelectedDeckIndex, which the index choice below relies on.
                    m_arthur_deck_list.Clear();
                    for (ARTHUR_TYPE i = ARTHUR_TYPE.MERCENARY; i < ARTHUR_TYPE.sizeof_ARTHUR_TYPE; i++)
                    {
                        UpdateArthurDeckList(i);
                    }
                    // Priority: the one-shot request, then the index remembered for this arthur
                    // (just set to the active deck's idx when one is active), then CardMgr's
                    // stored index when no deck is active, else the active deck's idx.
                    if (requestSelectDeckIndex >= 0)
                    {
                        SelectedDeckIndex = requestSelectDeckIndex;
                        requestSelectDeckIndex = -1;
                    }
                    else if (arthurSelectedDeckIndex.ContainsKey(SelectedArthurType))
                    {
                        SelectedDeckIndex = arthurSelectedDeckIndex[SelectedArthurType];
                    }
                    else if (active_deck_idx == -1)
                    {
                        SelectedDeckIndex = cardMgr.select_deck_arthur_type_idx;
                    }
                    else
                    {
                        SelectedDeckIndex = select_arthur_decks[active_deck_idx].idx;
                    }
                    // Records the choice as remembered index and as the reserve copy that
                    // OnDestroy can restore.
                    arthurSelectedDeckIndex[SelectedArthurType] = SelectedDeckIndex;
                    reserveSelectedArthurType = SelectedArthurType;
                    reserveSelectedDeckIndex = SelectedDeckIndex;
                    // Opening in these modes resets the card view to skills and the buddy view to
                    // level, and the toggle button shows the one for the current Display.
                    CardViewMode = CardIcon20_00.ViewMode.Skill;
                    BuddyViewMode = CardIcon20_00.ViewMode.Level;
                    m_menuUI.viewChangeButton.selectedIndex = (int)((Display != decksl.DISPLAY.Buddy) ? CardViewMode : BuddyViewMode);
                    break;
                }
            // Shows one arthur only, the one OpenMyDeckView preset, with the decks from TeamSlPl's
            // partner list entry for that arthur.
            case decksl.OpenType.MyDeckView:
                {
                    buddy_active = false;
                    // Yields at most one entry: the preset arthur marked unlocked, and only when
                    // that arthur is one of the four in feature_arthur_type.
                    foreach (var z2 in from a in feature_arthur_type.Select((CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE> feature, int index) => new
                             {
                                 feature = feature,
                                 idx = index
                             })
                             where selectedArthurType_ == a.feature.Item2
                             select new CSharpExtension.Tuple<ARTHUR_TYPE, bool>(selectedArthurType_, true))
                    {
                        isOpenArthurs.Add(z2);
                    }
                    if (this.OnGetDeckInfoFunc == null)
                    {
                        this.OnGetDeckInfoFunc += GetDeckInfo;
                    }
                    // get_partners_list is indexed by the arthur type value minus one.
                    TeamSlPl.PartnerData[] mydecks = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[(int)SelectedArthurType - 1].my_decks.ToArray();
                    if (mydecks != null)
                    {
                        // SelectedDeckIndex is a position in my_decks; the deck's own idx is
                        // stored separately for onMoveDeckEdit.
                        int select_deck_idx = mydecks[SelectedDeckIndex].deck.idx;
                        m_arthur_deck_list.Clear();
                        for (ARTHUR_TYPE j = ARTHUR_TYPE.MERCENARY; j < ARTHUR_TYPE.sizeof_ARTHUR_TYPE; j++)
                        {
                            UpdateArthurDeckList(j);
                        }
                        arthurSelectedDeckIndex[SelectedArthurType] = SelectedDeckIndex;
                        arthurSelectedMyDeckParamIndex[SelectedArthurType] = select_deck_idx;
                    }
                    // A single arthur page, so its page mark and both arrows are hidden.
                    int arthurNum = 1;
                    arthurList.setItemCount(arthurNum);
                    arthurListPageMark.SetPageCount(arthurNum);
                    arthurList.setItemIndex(1, false);
                    arthurListPageMark.gameObject.SetActive(arthurNum > 1);
                    arthurRightSwipeObject.SetActive(arthurNum > 1);
                    arthurLeftSwipeObject.SetActive(arthurNum > 1);
                    // The deck list gets one page per entry in my_decks, and arrows and page mark
                    // only when there are at least two.
                    int deckNum = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[(int)SelectedArthurType - 1].my_decks.Count;
                    deckList.setItemCount(deckNum, deckNum);
                    deckListPageMark.SetPageCount(deckNum);
                    deckList.setItemIndex(SelectedDeckIndex, false);
                    deckListPageMark.gameObject.SetActive(deckNum > 1);
                    deckRightSwipeObject.SetActive(deckNum > 1);
                    deckLeftSwipeObject.SetActive(deckNum > 1);
                    CardViewMode = CardIcon20_00.ViewMode.Skill;
                    // This mode opens the buddy view on abilities rather than level.
                    BuddyViewMode = CardIcon20_00.ViewMode.Abiruty;
                    m_menuUI.viewChangeButton.selectedIndex = (int)((Display != decksl.DISPLAY.Buddy) ? CardViewMode : BuddyViewMode);
                    break;
                }
            // Partner views: the deck caches are rebuilt from partner data before the arthur and
            // deck counts are chosen.
            case decksl.OpenType.DeckView:
            case decksl.OpenType.ClearDeckView:
                {
                    m_arthur_deck_list.Clear();
                    for (ARTHUR_TYPE i = ARTHUR_TYPE.MERCENARY; i < ARTHUR_TYPE.sizeof_ARTHUR_TYPE; i++)
                    {
                        UpdateArthurDeckList(i);
                    }
                    List<PartnerDeckInfo> select_partner_deck_list = getSelectPartnerDeckList();
                    PartnerDeckInfo select_partner_deck_data = ((select_partner_deck_list != null) ? select_partner_deck_list[0] : null);
                    // DeckView takes the arthur of the selected user's first deck, or type value 1
                    // when no user deck is known; ClearDeckView takes CardMgr's stored arthur.
                    SelectedArthurType = ((CurrentOpenType == decksl.OpenType.DeckView) ? ((ARTHUR_TYPE)((select_partner_deck_data != null) ? select_partner_deck_data.arthur_type : 1)) : ((ARTHUR_TYPE)TSingleton<CardMgr>.Instance.select_deck_arthur_type));
                    List<PartnerDeckInfo> arthur_deck = m_arthur_deck_list[SelectedArthurType].partners;
                    // Counts non-null slots in the rebuilt partner list. With deck_max_per_arthur
                    // 5 and two partner decks for this arthur, partners holds two decks then three
                    // nulls, so the count is 2.
                    m_max_deck_num = ((arthur_deck != null) ? arthur_deck.FindAll((PartnerDeckInfo deck) => deck != null).Count() : TSingleton<GameMgr>.Instance.user_info.deck_max_per_arthur);
                    // When the selected user has decks, the page count is all of that user's decks
                    // across arthurs; m_max_deck_num applies only when no deck matches the user.
                    int deck_num = ((select_partner_deck_list != null) ? select_partner_deck_list.Count() : m_max_deck_num);
                    deckList.setItemCount(deck_num, deck_num);
                    deckListPageMark.SetPageCount(deck_num);
                    SelectedDeckIndex = 0;
                    switch (CurrentOpenType)
                    {
                        case decksl.OpenType.DeckView:
                            {
                                if (select_partner_deck_list != null)
                                {
                                    // Selects the deck whose rental_idx equals the one given to
                                    // OpenDeckView; no match gives -1, which falls back to the
                                    // first deck.
                                    SelectedDeckIndex = select_partner_deck_list.FindIndex((PartnerDeckInfo deck) => deck.rental_idx == m_select_rental_idx);
                                    if (SelectedDeckIndex < 0)
                                    {
                                        SelectedDeckIndex = 0;
                                    }
                                }
                                arthurSelectedDeckIndex[SelectedArthurType] = SelectedDeckIndex;
                                break;
                            }
                        case decksl.OpenType.ClearDeckView:
                            {
                                // Resets the remembered index of every type value from 0 below
                                // sizeof_ARTHUR_TYPE, so each arthur page starts on its first
                                // deck.
                                for (int i2 = 0; i2 < (int)ARTHUR_TYPE.sizeof_ARTHUR_TYPE; i2++)
                                {
                                    arthurSelectedDeckIndex[(ARTHUR_TYPE)i2] = 0;
                                }
                                break;
                            }
                    }
                    deckList.setItemIndex(SelectedDeckIndex, false);
                    deckList.updateItems();
                    deckListPageMark.gameObject.SetActive(deck_num > 1);
                    deckRightSwipeObject.SetActive(deck_num > 1);
                    deckLeftSwipeObject.SetActive(deck_num > 1);
                    // Pages are the arthur of the selected user's first deck only, or all four
                    // when no user deck is known; all are marked unlocked.
                    foreach (var z3 in from a in feature_arthur_type.Select((CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE> feature, int index) => new
                             {
                                 feature = feature,
                                 idx = index
                             })
                             where select_partner_deck_data == null || select_partner_deck_data.arthur_type == (int)a.feature.Item2
                             select new CSharpExtension.Tuple<ARTHUR_TYPE, bool>(a.feature.Item2, true))
                    {
                        isOpenArthurs.Add(z3);
                    }
                    int arthurNum = isOpenArthurs.Count;
                    arthurList.setItemCount(arthurNum);
                    arthurListPageMark.SetPageCount(arthurNum);
                    // With several pages the page is the type value minus one; with one page index
                    // 1 is passed, as in MyDeckView.
                    arthurList.setItemIndex((arthurNum > 1) ? ((int)SelectedArthurType - 1) : 1, false);
                    arthurListPageMark.gameObject.SetActive(arthurNum > 1);
                    arthurRightSwipeObject.SetActive(arthurNum > 1);
                    arthurLeftSwipeObject.SetActive(arthurNum > 1);
                    break;
                }
        }
        // Published statically so each DeckArthurListItem can read lock state without a reference
        // to this screen.
        DeckArthurListItem.isOpenArthurs = isOpenArthurs.ToArray();
        modelChangeBtn.setVisible(buddy_active);
        dispSwitchBtn.initialize();
    }

    /// <summary>
    /// Opens the mode's side buttons and sets DeckListItem.IsReadOnly, which is false only in
    /// DeckEdit. In DeckSelect and ClearDeckView ScreenEffectMgr.wall is held until the side
    /// buttons or back button finish opening, where clearWall runs. DeckEdit does not set the main
    /// menu callbacks.
    /// </summary>
    private void openUI()
    {
        if (!isInitialize)
        {
            return;
        }
        switch (CurrentOpenType)
        {
            case decksl.OpenType.DeckEdit:
                DeckListItem.IsReadOnly = false;
                break;
            case decksl.OpenType.DeckSelect:
                TSingleton<ScreenEffectMgr>.Instance.wall();
                SetMainMenuEvents();
                m_sidebtn_obj.Open(delegate
                {
                    TSingleton<ScreenEffectMgr>.Instance.clearWall();
                });
                back_btn.Open();
                arthurLimitIcon.Open();
                DeckListItem.IsReadOnly = true;
                break;
            case decksl.OpenType.DeckView:
            case decksl.OpenType.MyDeckView:
                SetMainMenuEvents();
                partnerInfoBtnObj.Open();
                back_btn.Open();
                DeckListItem.IsReadOnly = true;
                break;
            case decksl.OpenType.ClearDeckView:
                TSingleton<ScreenEffectMgr>.Instance.wall();
                SetMainMenuEvents();
                atherPlayerSidebtnObj.Open();
                back_btn.Open(delegate
                {
                    TSingleton<ScreenEffectMgr>.Instance.clearWall();
                });
                DeckListItem.IsReadOnly = true;
                break;
        }
    }

    /// <summary>
    /// Mirrors openUI. Edit and select modes commit the selection through ApplySelectData; view
    /// modes leave CardMgr untouched.
    /// </summary>
    private void closeUI()
    {
        switch (CurrentOpenType)
        {
            case decksl.OpenType.DeckEdit:
                ApplySelectData();
                break;
            case decksl.OpenType.DeckSelect:
                m_sidebtn_obj.Close();
                back_btn.Close();
                if (arthurLimitIcon.IsOpen)
                {
                    arthurLimitIcon.Close();
                }
                ApplySelectData();
                break;
            case decksl.OpenType.DeckView:
            case decksl.OpenType.MyDeckView:
                partnerInfoBtnObj.Close();
                back_btn.Close();
                break;
            case decksl.OpenType.ClearDeckView:
                atherPlayerSidebtnObj.Close();
                back_btn.Close();
                break;
        }
    }

    /// <summary>
    /// Each frame, when a list has more than one page and an arrow is hidden while movement is
    /// still possible (left: not on the first page, right: not at the scroll end), both arrows of
    /// that list restart and show.
    /// </summary>
    protected override void OnUpdate()
    {
        if (arthurList.ItemCount > 1)
        {
            if (!arthurLeftSwipeObject.activeSelf && arthurList.ItemIndex > 0)
            {
                PlaySwipeAnimation(arthurLeftSwipeObject.GetComponent<Animation>(), arthurRightSwipeObject.GetComponent<Animation>());
            }
            if (!arthurRightSwipeObject.activeSelf && !arthurList.isScrollEnd())
            {
                PlaySwipeAnimation(arthurLeftSwipeObject.GetComponent<Animation>(), arthurRightSwipeObject.GetComponent<Animation>());
            }
        }
        if (deckList.ItemCount > 1)
        {
            if (!deckLeftSwipeObject.activeSelf && deckList.ItemIndex > 0)
            {
                PlaySwipeAnimation(deckLeftSwipeObject.GetComponent<Animation>(), deckRightSwipeObject.GetComponent<Animation>());
            }
            if (!deckRightSwipeObject.activeSelf && !deckList.isScrollEnd())
            {
                PlaySwipeAnimation(deckLeftSwipeObject.GetComponent<Animation>(), deckRightSwipeObject.GetComponent<Animation>());
            }
        }
    }

    /// <summary>
    /// Restarts both arrow animations from the start and makes both visible; callers pass the pair
    /// belonging to the list that was checked.
    /// </summary>
    private void PlaySwipeAnimation(Animation leftAnim, Animation rightAnim)
    {
        rightAnim.Stop();
        rightAnim.Play();
        rightAnim.gameObject.SetActive(true);
        leftAnim.Stop();
        leftAnim.Play();
        leftAnim.gameObject.SetActive(true);
    }

    private void OnChangeArthurIndex(int index)
    {
        if (CheckArthurIndexChange())
        {
            // The page index is mapped through isOpenArthurs, so ChangeArthur gets the type shown
            // on that page.
            ChangeArthur(isOpenArthurs[index].Item1);
        }
    }

    private void OnChangeDeckIndex(int index)
    {
        if (CheckDeckIndexChange())
        {
            ChangeDeckIndex(index);
        }
    }

    /// <summary>
    /// Gate for arthur swipes. It fails before the first open, when the hook vetoes (the list
    /// returns to the page of the last accepted arthur, computed as its type minus one, and the
    /// press flag is cleared), or when the entry at the new page is null. On success the new page
    /// becomes lastArthurIndex.
    /// </summary>
    private bool CheckArthurIndexChange()
    {
        if (isOpenArthurs == null)
        {
            return false;
        }
        if (this.OnPrevChangeArthurFunc != null && !this.OnPrevChangeArthurFunc())
        {
            arthurList.setItemIndex((int)isOpenArthurs[lastArthurIndex].Item1 - 1, false);
            arthurList.disablePressFlag();
            return false;
        }
        lastArthurIndex = arthurList.ItemIndex;
        if (isOpenArthurs[lastArthurIndex] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gate for deck swipes: ignores an event for the index already accepted, and on a veto returns
    /// the list to lastDeckIndex.
    /// </summary>
    private bool CheckDeckIndexChange()
    {
        if (lastDeckIndex == deckList.ItemIndex)
        {
            return false;
        }
        if (this.OnPrevChangeDeckIndexFunc != null && !this.OnPrevChangeDeckIndexFunc())
        {
            deckList.setItemIndex(lastDeckIndex, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Switches the selected arthur; types not in isOpenArthurs are ignored. Own-deck modes take
    /// the job type of the deck at the current index and store the arthur in CardMgr; partner modes
    /// resize the deck list to that arthur's partner decks and start at the first. Except in
    /// MyDeckView it then restores the remembered deck index, refreshes the buddy panel when shown
    /// and redraws.
    /// </summary>
    private void ChangeArthur(ARTHUR_TYPE type)
    {
        ARTHUR_TYPE arthur_type = type;
        int arthur_idx = isOpenArthurs.FindIndex((CSharpExtension.Tuple<ARTHUR_TYPE, bool> item) => item.Item1 == arthur_type);
        if (arthur_idx == -1)
        {
            return;
        }
        lastArthurIndex = arthur_idx;
        SelectedArthurType = arthur_type;
        if (!IsPartnerDeckView && !IsMyDeckView)
        {
            // SelectedDeckIndex here is still the previous arthur's position; the remembered index
            // is restored further down.
            DeckInfo select_deck = GetDeckInfoProxy(arthur_type, SelectedDeckIndex);
            if (select_deck != null)
            {
                SelectedJobType = (JOB_TYPE)select_deck.job_type;
            }
            TSingleton<CardMgr>.Instance.select_deck_arthur_type = (sbyte)SelectedArthurType;
        }
        else if (m_arthur_deck_list[arthur_type] != null && m_arthur_deck_list[arthur_type].partners != null)
        {
            int deck_num = m_arthur_deck_list[arthur_type].partners.FindAll((PartnerDeckInfo deck) => deck != null).Count();
            deckList.setItemCount(deck_num, deck_num);
            deckList.setItemIndex(0, false);
            deckListPageMark.SetPageCount(deck_num);
            deckListPageMark.gameObject.SetActive(deck_num > 1);
            deckRightSwipeObject.SetActive(deck_num > 1);
            deckLeftSwipeObject.SetActive(deck_num > 1);
        }
        // Moves the list only when it is not already on that page.
        if (arthur_idx != arthurList.ItemIndex)
        {
            arthurList.setItemIndex(arthur_idx, false);
        }
        if (!IsMyDeckView)
        {
            int select_deck_idx = GetArthurSelectedDeckIndex(SelectedArthurType);
            ChangeDeckIndex(select_deck_idx);
        }
        if (Display == decksl.DISPLAY.Buddy)
        {
            dispSwitchBtn.ChangeArthur(SelectedArthurType);
        }
        UpdateArthurDisplay();
    }

    /// <summary>
    /// The one step that commits a deck choice: it sets SelectedDeckIndex and lastDeckIndex, moves
    /// the list when needed and remembers the index for the arthur. Own-deck modes also mark that
    /// deck active and store the index in CardMgr; MyDeckView records the deck's idx field instead.
    /// </summary>
    private void ChangeDeckIndex(int index, bool withAnimation = true)
    {
        // lastDeckIndex is updated together with the selection, so the change event this causes is
        // ignored by CheckDeckIndexChange.
        SelectedDeckIndex = (lastDeckIndex = index);
        if (index != deckList.ItemIndex)
        {
            deckList.setItemIndex(SelectedDeckIndex, false);
        }
        arthurSelectedDeckIndex[SelectedArthurType] = SelectedDeckIndex;
        if (!IsPartnerDeckView && !IsMyDeckView)
        {
            SetActiveDeck(GetDeckInfoProxy(SelectedArthurType, index));
            TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx = (sbyte)SelectedDeckIndex;
        }
        if (IsMyDeckView)
        {
            TeamSlPl.PartnerData[] mydecks = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[(int)SelectedArthurType - 1].my_decks.ToArray();
            int select_deck_idx = mydecks[SelectedDeckIndex].deck.idx;
            arthurSelectedMyDeckParamIndex[SelectedArthurType] = select_deck_idx;
        }
        UpdateDeckListDisplay();
    }

    /// <summary>
    /// Changes only the cached name; an unknown type or an index past the name list is ignored.
    /// SetActiveDeck later copies this cached name into the DeckInfo.
    /// </summary>
    public void SetDeckName(ARTHUR_TYPE type, int index, string name)
    {
        ArthurDeckList arthur_deck_list;
        if (m_arthur_deck_list.TryGetValue(type, out arthur_deck_list) && index < arthur_deck_list.names.Count)
        {
            arthur_deck_list.names[index] = name;
        }
    }

    /// <summary>
    /// Pushes the selected arthur's cached decks or partner decks, and its names, into
    /// DeckListItem's static arrays (clearing the other array), then redraws the deck list and the
    /// arthur page mark.
    /// </summary>
    private void UpdateArthurDisplay()
    {
        if (!IsPartnerDeckView)
        {
            DeckListItem.Decks = m_arthur_deck_list[SelectedArthurType].decks.ToArray();
            DeckListItem.PartnerDecks = null;
        }
        else
        {
            DeckListItem.Decks = null;
            DeckListItem.PartnerDecks = m_arthur_deck_list[SelectedArthurType].partners.ToArray();
        }
        DeckListItem.DeckNames = m_arthur_deck_list[SelectedArthurType].names.ToArray();
        deckList.updateItems();
        arthurListPageMark.SetSelectIndex(arthurList.ItemIndex);
        if (TMonoBehaviourSingleton<DeckSideBtn>.Instance != null)
        {
            TMonoBehaviourSingleton<DeckSideBtn>.Instance.onChangedArthurType();
        }
    }

    /// <summary>
    /// Redraws the arthur items and the deck page mark. When the other-player side buttons are
    /// open, the follow button gets the shown partner deck's owner (0 when the slot is empty) and
    /// the copy button shows only for an existing deck.
    /// </summary>
    private void UpdateDeckListDisplay()
    {
        arthurList.updateItems();
        deckListPageMark.SetSelectIndex(deckList.ItemIndex);
        if (atherPlayerSidebtnObj.IsOpen)
        {
            PartnerDeckInfo data = getPartnerDeckInfo(SelectedArthurType, SelectedDeckIndex);
            if (data != null)
            {
                playerFollowBtn.SetUserID(data.userid);
            }
            else
            {
                playerFollowBtn.SetUserID(0);
            }
            deckCopyBtn.gameObject.SetActive(data != null);
        }
        dispSwitchBtn.setBtnSprite();
    }

    /// <summary>
    /// Rebuilds only the selected arthur's cache before redrawing; other arthurs keep their cached
    /// data.
    /// </summary>
    public void UpdateDisplay()
    {
        UpdateArthurDeckList(SelectedArthurType);
        UpdateArthurDisplay();
        UpdateDeckListDisplay();
    }

    /// <summary>
    /// Builds one slot per deck_max_per_arthur from the current mode's source: partner decks,
    /// TeamSlPl's my_decks, or GetDeckInfoProxy. Empty slots get a string-table name with the
    /// arthur type minus one and the slot number from 1; slot 2 of type value 3 uses 2 and 3.
    /// </summary>
    public void UpdateArthurDeckList(ARTHUR_TYPE type)
    {
        ArthurDeckList arthurDeck = new ArthurDeckList();
        int deckNum = TSingleton<GameMgr>.Instance.user_info.deck_max_per_arthur;
        if (IsPartnerDeckView)
        {
            arthurDeck.partners = new List<PartnerDeckInfo>();
            arthurDeck.names = new List<string>();
            for (int deckLoop = 0; deckLoop < deckNum; deckLoop++)
            {
                PartnerDeckInfo partnerDeckInfo = getPartnerDeckInfo(type, deckLoop);
                arthurDeck.partners.Add(partnerDeckInfo);
                if (partnerDeckInfo == null)
                {
                    arthurDeck.names.Add(StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)type - 1, deckLoop + 1));
                }
                else
                {
                    arthurDeck.names.Add(partnerDeckInfo.name);
                }
            }
        }
        else if (IsMyDeckView)
        {
            arthurDeck.decks = new List<DeckInfo>();
            arthurDeck.names = new List<string>();
            for (int deckLoop = 0; deckLoop < deckNum; deckLoop++)
            {
                DeckInfo myDeckInfo = GetMyDeckInfo(type, deckLoop);
                arthurDeck.decks.Add(myDeckInfo);
                if (myDeckInfo == null)
                {
                    arthurDeck.names.Add(StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)type - 1, deckLoop + 1));
                }
                else
                {
                    arthurDeck.names.Add(myDeckInfo.name);
                }
            }
        }
        else
        {
            arthurDeck.decks = new List<DeckInfo>();
            arthurDeck.names = new List<string>();
            for (int i = 0; i < deckNum; i++)
            {
                DeckInfo deckInfoProxy = GetDeckInfoProxy(type, i);
                arthurDeck.decks.Add(deckInfoProxy);
                if (deckInfoProxy == null)
                {
                    arthurDeck.names.Add(StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)type - 1, i + 1));
                }
                else
                {
                    // Side effect: the active deck's idx becomes this arthur's remembered index,
                    // which openInitialize's index choice relies on.
                    if (deckInfoProxy.is_active != 0)
                    {
                        arthurSelectedDeckIndex[type] = deckInfoProxy.idx;
                    }
                    arthurDeck.names.Add(deckInfoProxy.name);
                }
            }
        }
        // Replaces the whole entry, so names changed through SetDeckName are overwritten by the
        // source names here.
        m_arthur_deck_list[type] = arthurDeck;
    }

    /// <summary>
    /// Card slots are editable only in DeckEdit, where the click goes to Deck.OnOneEdit; other
    /// modes ignore it.
    /// </summary>
    public void OnCardSlotClick(DeckListCardSlot slot)
    {
        decksl.OpenType openType = CurrentOpenType;
        if (openType == decksl.OpenType.DeckEdit)
        {
            TSceneBaseBehaviourSingleton<Deck>.Instance.OnOneEdit(slot);
        }
    }

    /// <summary>
    /// Locks the arthur list to one type. A type other than 0 selects that type, reapplies the deck
    /// index, disables the list's collider and page mark and shows the limit icon. Type 0 leaves
    /// the list enabled and hides the icon. Nothing happens when the list has no BoxCollider.
    /// </summary>
    public void SetArthurLimit(ARTHUR_TYPE type)
    {
        BoxCollider arthurListCollider = arthurList.GetComponent<BoxCollider>();
        if (arthurListCollider == null)
        {
            return;
        }
        // The collider and page mark are re-enabled first, so a later call with type 0 undoes an
        // earlier lock.
        arthurListCollider.enabled = true;
        arthurListPageMarkObject.gameObject.SetActive(true);
        arthurLimitIcon.SetArthur(type);
        if (type != 0)
        {
            SelectedArthurType = type;
            ChangeArthur(SelectedArthurType);
            ChangeDeckIndex(SelectedDeckIndex);
            arthurListCollider.enabled = false;
            arthurListPageMarkObject.gameObject.SetActive(false);
            if (!arthurLimitIcon.IsOpen)
            {
                arthurLimitIcon.Open();
            }
        }
        else if (arthurLimitIcon.IsOpen)
        {
            arthurLimitIcon.Close();
        }
    }

    public void stopDeckList()
    {
        int index = deckList.ItemIndex;
        deckList.setItemIndex(index, false);
    }

    /// <summary>
    /// Switches the panel and puts the toggle button into the matching card or buddy mode with that
    /// panel's remembered view mode, then redraws and tells DeckSideBtn the panel number.
    /// </summary>
    public void ChangeDisplay(decksl.DISPLAY display)
    {
        Display = display;
        if (display == decksl.DISPLAY.Buddy)
        {
            m_menuUI.viewChangeButton.SetOpenType(CardViewImageChangeBtn.OpenType.Buddy);
            m_menuUI.viewChangeButton.selectedIndex = (int)BuddyViewMode;
        }
        else
        {
            m_menuUI.viewChangeButton.SetOpenType(CardViewImageChangeBtn.OpenType.Card);
            m_menuUI.viewChangeButton.selectedIndex = (int)CardViewMode;
        }
        UpdateDeckListDisplay();
        if (TMonoBehaviourSingleton<DeckSideBtn>.Instance != null)
        {
            TMonoBehaviourSingleton<DeckSideBtn>.Instance.setDeckSwitchState((int)display, false);
        }
    }

    /// <summary>
    /// Entry for every open. CanCacheSkillParameter returns true, so skill parameters are cached
    /// first and OpenImpl runs in the cache callback. The guide check below does not wait for that
    /// callback.
    /// </summary>
    public void Open(decksl.OpenType openType)
    {
        decksl.OpenType open_type2 = openType;
        if (CanCacheSkillParameter())
        {
            CacheSkillParameter(delegate
            {
                OpenImpl(open_type2);
            });
        }
        else
        {
            OpenImpl(open_type2);
        }
        // Sets up guide 1 again only while it is active and the Deck scene reports changed edits.
        if (TSingleton<QuestGuideMgr>.Instance.HasGuide(1) && TSceneBaseBehaviourSingleton<Deck>.Instance != null && TSceneBaseBehaviourSingleton<Deck>.Instance.isEditDeckChanged)
        {
            TSingleton<QuestGuideMgr>.Instance.SetupGuide(1);
        }
    }

    /// <summary>
    /// Writes the backing field directly; deckIndex is a position in TeamSlPl's my_decks list for
    /// that arthur, which openInitialize reads in MyDeckView.
    /// </summary>
    public void OpenMyDeckView(int arthurType, int deckIndex)
    {
        selectedArthurType_ = (ARTHUR_TYPE)arthurType;
        SelectedDeckIndex = deckIndex;
        Open(decksl.OpenType.MyDeckView);
    }

    private bool CanCacheSkillParameter()
    {
        return true;
    }

    /// <summary>
    /// Order matters: CurrentOpenType is set before openInitialize and openUI, which both switch on
    /// it; ChangeArthur and ChangeDeckIndex then apply the selection openInitialize chose, and
    /// UpdateDisplay redraws. Called before initialization, it only marks the request.
    /// </summary>
    public void OpenImpl(decksl.OpenType openType)
    {
        IsOpen = true;
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuStatus.Close();
        // Display resets only on a change of mode, so reopening in the same mode keeps the last
        // panel.
        if (CurrentOpenType != openType)
        {
            Display = decksl.DISPLAY.Deck;
        }
        CurrentOpenType = openType;
        if (!isInitialize)
        {
            isOpenRequest = true;
            return;
        }
        openInitialize();
        deckStatusAnimation.Play("Cmn_Std_In01_00");
        deckCardsAnimation.Play("Cmn_Std_In02_00");
        arthurListSwipeAnimation.Play("Cmn_Std_In01_00");
        deckListSwipeAnimation.Play("Cmn_Std_In02_00");
        m_menuUI.OpenMenuUI();
        // The chat button is for edit and select modes; the skill list button is for the view
        // modes.
        switch (CurrentOpenType)
        {
            case decksl.OpenType.DeckEdit:
            case decksl.OpenType.DeckSelect:
                m_menuUI.chatBtn.SetActive(true);
                m_menuUI.skillListBtn.gameObject.SetActive(false);
                break;
            default:
                m_menuUI.chatBtn.SetActive(false);
                m_menuUI.skillListBtn.gameObject.SetActive(true);
                break;
        }
        // The easy button shows unless TeamBtMgr's selected boss has a deck limit; with no
        // TeamBtMgr it shows. Close uses the same test to close it.
        bool defaultBossSkillCost = true;
        if (TSingleton<TeamBtMgr>.Instance != null)
        {
            int bossId = TSingleton<TeamBtMgr>.Instance.mbossIdSelect;
            defaultBossSkillCost = !TSingleton<TeamBtMgr>.Instance.isDeckLimitBoss(bossId);
        }
        if (defaultBossSkillCost)
        {
            m_easy_btn.Open();
        }
        openUI();
        ChangeArthur(SelectedArthurType);
        ChangeDeckIndex(SelectedDeckIndex);
        UpdateDisplay();
        SCENE_ID scene_id = (SCENE_ID)TSingleton<SimpleSceneMgr>.Instance.nowSceneID;
        // In the deck scene with a pending copy source, switch to copy mode and to the source
        // deck's arthur at that arthur's remembered index.
        if (scene_id == SCENE_ID.SCENE_DECK && TSingleton<GameMgr>.InstanceOrCreate != null && TSingleton<GameMgr>.InstanceOrCreate.CopyDeckInfo != null)
        {
            OnStartAtherPlayerCopy();
            ARTHUR_TYPE arthur_type = (ARTHUR_TYPE)TSingleton<GameMgr>.InstanceOrCreate.CopyDeckInfo.arthur_type;
            if (arthur_type != SelectedArthurType)
            {
                ChangeArthur(arthur_type);
                ChangeDeckIndex(arthurSelectedDeckIndex[arthur_type]);
            }
        }
        // Called once and cleared, so a handler runs for a single open.
        if (this.openFinishedCallback != null)
        {
            this.openFinishedCallback();
            this.openFinishedCallback = null;
        }
    }

    /// <summary>
    /// Opens at once with cached rental decks; otherwise sends a request, and
    /// OnTeamBattleSoloPartnerRentalDeckInfo opens the view when the reply arrives.
    /// </summary>
    public void OpenDeckView(int userId, int rentalIdx)
    {
        m_select_partner_user_id = userId;
        m_select_rental_idx = rentalIdx;
        if (PartnerRentalDecksListCache.ContainsKey(userId))
        {
            Open(decksl.OpenType.DeckView);
        }
        else
        {
            ShowRentalDeckSend(userId);
        }
    }

    /// <summary>
    /// Caches skill data for every card and sphere in the given decks, then stores the list, user
    /// and count and opens ClearDeckView with the partner-deck title. Inside this method the
    /// parameter deckList hides the deckList field.
    /// </summary>
    public void OpenClearDeckView(PartnerDeckInfo[] deckList, int userId = 0, int maxDeckNum = 0)
    {
        int max_deck_num2 = maxDeckNum;
        int user_id = userId;
        PartnerDeckInfo[] deck_list2 = deckList;
        CachePartnerDeckInfo(deck_list2, delegate
        {
            m_max_deck_num = max_deck_num2;
            m_select_partner_user_id = user_id;
            OnSetClearDeckList(deck_list2.ToArray());
            Open(decksl.OpenType.ClearDeckView);
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuTitle.SetTitle(menu.Title.BattleSelectPartnerDeckView, true);
        });
    }

    /// <summary>
    /// Does nothing when not open. Plays the out animations, commits or closes the mode's UI
    /// through closeUI, detaches the main menu callbacks and fires OnCloseFunc once.
    /// </summary>
    public void Close()
    {
        if (IsOpen)
        {
            IsOpen = false;
            deckStatusAnimation.Play("Cmn_Std_Out01_00");
            deckCardsAnimation.Play("Cmn_Std_Out02_00");
            arthurListSwipeAnimation.Play("Cmn_Std_Out01_00");
            deckListSwipeAnimation.Play("Cmn_Std_Out02_00");
            m_menuUI.CloseMenuUI();
            bool defaultBossSkillCost = true;
            if (TSingleton<TeamBtMgr>.Instance != null)
            {
                int bossId = TSingleton<TeamBtMgr>.Instance.mbossIdSelect;
                defaultBossSkillCost = !TSingleton<TeamBtMgr>.Instance.isDeckLimitBoss(bossId);
            }
            if (defaultBossSkillCost)
            {
                m_easy_btn.Close();
            }
            closeUI();
            ResetMainMenuEvents();
            if (this.OnCloseFunc != null)
            {
                this.OnCloseFunc();
            }
            this.OnCloseFunc = null;
        }
    }

    /// <summary>
    /// Commits the selection to GameMgr, CardMgr and the reserve fields and moves both lists to it;
    /// the arthur page is computed as type minus one, matching the page order of edit and select
    /// modes.
    /// </summary>
    public void ApplySelectData()
    {
        if (TSingleton<GameMgr>.Instance != null)
        {
            TSingleton<GameMgr>.Instance.setArthurType(SelectedArthurType);
        }
        TSingleton<CardMgr>.Instance.select_deck_arthur_type = (sbyte)SelectedArthurType;
        TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx = (sbyte)SelectedDeckIndex;
        reserveSelectedArthurType = SelectedArthurType;
        reserveSelectedDeckIndex = SelectedDeckIndex;
        arthurList.setItemIndex((int)SelectedArthurType - 1, false);
        deckList.setItemIndex(SelectedDeckIndex, false);
    }

    /// <summary>
    /// Called by deck list items to mark or unmark a deck of the selected arthur for rental.
    /// Marking sets the flag and clears it on rental decks of all other arthurs, listing those.
    /// Unmarking works only while another deck of the same arthur stays marked: with deck 3 marked,
    /// unmarking deck 1 succeeds; with deck 1 the only one, it returns false.
    /// </summary>
    public bool OnSetRentalDeck(int deckIndex, bool isRental)
    {
        List<DeckInfo> send_deck_list = new List<DeckInfo>();
        DeckInfo target_rental_deck = null;
        int deck_num = TSingleton<GameMgr>.Instance.user_info.deck_max_per_arthur;
        if (isRental)
        {
            DeckInfo target_deck = GetDeckInfoProxy(SelectedArthurType, deckIndex);
            if (target_deck == null)
            {
                return false;
            }
            target_deck.is_rental = 1;
            target_rental_deck = target_deck;
            // GetValues also returns NULL and the sizeof marker, which the switch skips.
            ARTHUR_TYPE[] arthurTypes = (ARTHUR_TYPE[])Enum.GetValues(typeof(ARTHUR_TYPE));
            foreach (ARTHUR_TYPE arthur in arthurTypes)
            {
                switch (arthur)
                {
                    case ARTHUR_TYPE.NULL:
                    case ARTHUR_TYPE.sizeof_ARTHUR_TYPE:
                        break;
                    default:
                        if (SelectedArthurType != arthur)
                        {
                            for (int deckLoop = 0; deckLoop < deck_num; deckLoop++)
                            {
                                DeckInfo deck = GetDeckInfoProxy(arthur, deckLoop);
                                if (deck != null && deck.is_rental != 0)
                                {
                                    deck.is_rental = 0;
                                    send_deck_list.Add(deck);
                                }
                            }
                        }
                        break;
                }
            }
        }
        else
        {
            bool decision = false;
            for (int deckLoop = 0; deckLoop < deck_num; deckLoop++)
            {
                if (deckLoop != deckIndex)
                {
                    DeckInfo deckInfo = GetDeckInfoProxy(SelectedArthurType, deckLoop);
                    if (deckInfo != null && deckInfo.is_rental != 0)
                    {
                        decision = true;
                    }
                }
            }
            if (!decision)
            {
                return false;
            }
            DeckInfo deckInfoProxy = GetDeckInfoProxy(SelectedArthurType, deckIndex);
            if (deckInfoProxy == null)
            {
                return false;
            }
            deckInfoProxy.is_rental = 0;
            send_deck_list.Add(deckInfoProxy);
        }
        // Returns true even without a handler; the flags have then changed only locally.
        if (this.OnChangeRentalDeckFunc != null)
        {
            this.OnChangeRentalDeckFunc(target_rental_deck, send_deck_list.ToArray());
        }
        return true;
    }

    /// <summary>
    /// Button handler: partner views show partner decks, other modes show own decks.
    /// </summary>
    public void OnOpenSkillList(GameObject sender)
    {
        if (IsPartnerDeckView)
        {
            OnOpenPartnerSkillList();
        }
        else
        {
            OnOpenSkillList();
        }
    }

    /// <summary>
    /// Locked arthurs are ignored. An empty slot shows an info dialog; otherwise GameMgr's burst
    /// list picks the burst variant of the check window.
    /// </summary>
    public void OnOpenSkillList()
    {
        if (!IsUnlockArthur(SelectedArthurType))
        {
            return;
        }
        DeckInfo deckInfo = GetDeckInfoProxy(SelectedArthurType, SelectedDeckIndex);
        if (deckInfo == null)
        {
            TSingleton<DialogMgr>.Instance.openOneBtnDialog(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13)), StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.DECK, 20, 10)), StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12)));
            return;
        }
        if (burstCheck(deckInfo))
        {
            OpenBurstDeckCheckWindow(deckInfo);
        }
        else
        {
            OpenDeckCheckWindow(deckInfo);
        }
    }

    /// <summary>
    /// Looks up GameMgr's burst list at the deck's arthur_type minus one; false when GameMgr is
    /// missing.
    /// </summary>
    private bool burstCheck(DeckInfo deckInfo)
    {
        if (TSingleton<GameMgr>.Instance == null)
        {
            return false;
        }
        List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> burstCheckList = TSingleton<GameMgr>.Instance.IsBurstArthurChecks();
        if (burstCheckList[deckInfo.arthur_type - 1].Item2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Partner decks carry their own is_burst flag, so GameMgr's burst list is not consulted.
    /// </summary>
    public void OnOpenPartnerSkillList()
    {
        if (!IsUnlockArthur(SelectedArthurType))
        {
            return;
        }
        PartnerDeckInfo deckInfo = getPartnerDeckInfo(SelectedArthurType, SelectedDeckIndex);
        if (deckInfo == null)
        {
            TSingleton<DialogMgr>.Instance.openOneBtnDialog(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13)), StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.DECK, 20, 11)), StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12)));
            return;
        }
        if (deckInfo.is_burst > 0)
        {
            OpenBurstDeckCheckWindow(deckInfo);
        }
        else
        {
            OpenDeckCheckWindow(deckInfo);
        }
    }

    /// <summary>
    /// Stores the mode for the current panel and pushes it to DeckListItem's shared view mode
    /// before redrawing the list.
    /// </summary>
    private void OnChangeViewMode(int mode)
    {
        if (Display == decksl.DISPLAY.Buddy)
        {
            BuddyViewMode = (CardIcon20_00.ViewMode)mode;
        }
        else
        {
            CardViewMode = (CardIcon20_00.ViewMode)mode;
        }
        DeckListItem.ViewMode = (CardIcon20_00.ViewMode)mode;
        deckList.updateItems();
    }

    /// <summary>
    /// All own-deck reads go through here so a caller can supply its own deck source; null with no
    /// handler.
    /// </summary>
    public DeckInfo GetDeckInfoProxy(ARTHUR_TYPE arthurType, int index)
    {
        if (this.OnGetDeckInfoFunc == null)
        {
            return null;
        }
        return this.OnGetDeckInfoFunc(arthurType, index);
    }

    /// <summary>
    /// Default deck source; both values are narrowed to sbyte for CardMgr.
    /// </summary>
    private DeckInfo GetDeckInfo(ARTHUR_TYPE arthurType, int index)
    {
        return TSingleton<CardMgr>.Instance.GetDeckInfo((sbyte)arthurType, (sbyte)index);
    }

    /// <summary>
    /// Reads the my_decks list for SelectedArthurType; null when that list is null or too short for
    /// the index.
    /// </summary>
    private DeckInfo GetMyDeckInfo(ARTHUR_TYPE arthurType, int index)
    {
        if (TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[(int)SelectedArthurType - 1].my_decks == null || TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[(int)SelectedArthurType - 1].my_decks.Count <= index)
        {
            return null;
        }
        return TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.get_partners_list[(int)SelectedArthurType - 1].my_decks[index].deck;
    }

    /// <summary>
    /// 0 for an arthur with no remembered index.
    /// </summary>
    public int GetArthurSelectedDeckIndex(ARTHUR_TYPE type)
    {
        if (!arthurSelectedDeckIndex.ContainsKey(type))
        {
            return 0;
        }
        return arthurSelectedDeckIndex[type];
    }

    /// <summary>
    /// 0 for an arthur with no recorded deck idx.
    /// </summary>
    public int GetArthurSelectedMyDeckParamIndex(ARTHUR_TYPE type)
    {
        if (!arthurSelectedMyDeckParamIndex.ContainsKey(type))
        {
            return 0;
        }
        return arthurSelectedMyDeckParamIndex[type];
    }

    /// <summary>
    /// Uses the remembered index of the selected arthur as a position in the selected user's full
    /// deck list across arthurs.
    /// </summary>
    public PartnerDeckInfo getSelectPartnerDeckInfo()
    {
        return getSelectPartnerDeckInfo(GetArthurSelectedDeckIndex(SelectedArthurType));
    }

    /// <summary>
    /// Null when there is no partner list, no deck of the selected user, or the index is past the
    /// end.
    /// </summary>
    public PartnerDeckInfo getSelectPartnerDeckInfo(int index)
    {
        if (PartnerDeckList == null)
        {
            return null;
        }
        List<PartnerDeckInfo> select_partner_deck_list = getSelectPartnerDeckList();
        if (select_partner_deck_list == null)
        {
            return null;
        }
        if (select_partner_deck_list.Count <= index)
        {
            return null;
        }
        return select_partner_deck_list[index];
    }

    /// <summary>
    /// Based on m_partner_deck_list, not on PartnerDeckList, so it can differ from what the partner
    /// lookups read.
    /// </summary>
    public bool CanGetSelectPartnerDeckInfo()
    {
        return m_partner_deck_list != null;
    }

    /// <summary>
    /// Filters by user only; an empty result becomes null so callers test one value.
    /// </summary>
    private List<PartnerDeckInfo> getSelectPartnerDeckList()
    {
        if (PartnerDeckList == null)
        {
            return null;
        }
        List<PartnerDeckInfo> select_partner_deck_list = PartnerDeckList.FindAll((PartnerDeckInfo deck) => deck.userid == m_select_partner_user_id);
        if (select_partner_deck_list.Count <= 0)
        {
            return null;
        }
        return select_partner_deck_list;
    }

    /// <summary>
    /// The index counts within decks of the given arthur, and of the selected user when one is set.
    /// For decks [A of type m, B of type m, C of type t], type m index 1 gives B and index 2 gives
    /// null.
    /// </summary>
    public PartnerDeckInfo getPartnerDeckInfo(ARTHUR_TYPE type, int index)
    {
        ARTHUR_TYPE arthur_type = type;
        if (PartnerDeckList == null)
        {
            return null;
        }
        List<PartnerDeckInfo> select_partner_deck_list = PartnerDeckList.FindAll((PartnerDeckInfo deck) => deck.arthur_type == (sbyte)arthur_type);
        if (m_select_partner_user_id != 0)
        {
            select_partner_deck_list = select_partner_deck_list.FindAll((PartnerDeckInfo deck) => deck.userid == m_select_partner_user_id);
        }
        if (select_partner_deck_list.Count <= index)
        {
            return null;
        }
        return select_partner_deck_list[index];
    }

    /// <summary>
    /// Clears is_active on every own deck of the selected arthur, then sets it on the given deck,
    /// copies the cached name into it and remembers its idx. A null deck changes nothing. The
    /// deck's idx is used as an index into its arthur's cached names.
    /// </summary>
    public void SetActiveDeck(DeckInfo deckInfo)
    {
        if (deckInfo == null)
        {
            return;
        }
        int deck_num = TSingleton<GameMgr>.Instance.user_info.deck_max_per_arthur;
        for (int deckLoop = 0; deckLoop < deck_num; deckLoop++)
        {
            DeckInfo deckInfoProxy = GetDeckInfoProxy(SelectedArthurType, deckLoop);
            if (deckInfoProxy != null && deckInfoProxy.is_active != 0)
            {
                deckInfoProxy.is_active = 0;
            }
        }
        ARTHUR_TYPE arthur_type = (ARTHUR_TYPE)deckInfo.arthur_type;
        sbyte idx = deckInfo.idx;
        deckInfo.is_active = 1;
        deckInfo.name = m_arthur_deck_list[arthur_type].names[idx];
        arthurSelectedDeckIndex[arthur_type] = idx;
    }

    /// <summary>
    /// False before the first open and for types not in isOpenArthurs.
    /// </summary>
    public bool IsUnlockArthur(ARTHUR_TYPE type)
    {
        ARTHUR_TYPE arthur_type = type;
        if (isOpenArthurs == null)
        {
            return false;
        }
        CSharpExtension.Tuple<ARTHUR_TYPE, bool> tuple = isOpenArthurs.FirstOrDefault((CSharpExtension.Tuple<ARTHUR_TYPE, bool> item) => item.Item1 == arthur_type);
        if (tuple == null)
        {
            return false;
        }
        return tuple.Item2;
    }

    /// <summary>
    /// Redraws the arthur items after a costume change.
    /// </summary>
    public void OnCostumeSet()
    {
        arthurList.updateItems();
    }

    /// <summary>
    /// Loads the check window asynchronously. Buttons 0 to 2 are enabled only when the main cards,
    /// support cards or spheres of the deck are not empty. The arthur and index are read when the
    /// window arrives, and it is set up and opened only for an arthur other than 0 and a
    /// non-negative index.
    /// </summary>
    public void OpenDeckCheckWindow(DeckInfo deckInfo)
    {
        DeckInfo deck_info2 = deckInfo;
        UIMgr.create2DAsync("Deck_WindowCheck", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            if (!(obj == null))
            {
                DeckSlCheckWindow checkWindow = obj.GetComponent<DeckSlCheckWindow>();
                ARTHUR_TYPE deck_arthur_type = SelectedArthurType;
                int select_deck_index = SelectedDeckIndex;
                string deck_name = string.Empty;
                CardInfo[] deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                checkWindow.setBtnActive(0, !DeckUtility.IsEmptyDeck(deck_info2));
                deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                checkWindow.setBtnActive(1, !DeckUtility.IsEmptySupportDeck(deck_info2));
                checkWindow.setBtnActive(2, !DeckUtility.IsEmptyDeckSphere(deck_info2));
                deck_name = deck_info2.name;
                if (deck_arthur_type != 0 && select_deck_index >= 0)
                {
                    // Callbacks rebuild the card list when pressed, so they show the deck as it is
                    // at that moment.
                    checkWindow.callback01 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Deck);
                    };
                    checkWindow.callback02 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Support);
                    };
                    checkWindow.callback03 = delegate
                    {
                        OpenSphereWindowView(deck_info2);
                    };
                    // The window destroys itself after its close animation, so each call loads a
                    // new one.
                    checkWindow.endedCloseAnimationFunc += delegate
                    {
                        UnityEngine.Object.Destroy(checkWindow.gameObject);
                    };
                    checkWindow.gameObject.SetActive(false);
                    checkWindow.setExplan(StrTable.getString(StrTable.MAIN_ID.DECK, 20, 0));
                    checkWindow.setBtnName(0, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 1));
                    checkWindow.setBtnName(1, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 3));
                    checkWindow.setBtnName(2, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 4));
                    checkWindow.Open();
                }
            }
        }, this);
    }

    /// <summary>
    /// Same as the plain check window, with buttons 3 and 4 added for buddy abilities and buddy
    /// burst skills, enabled when the deck has a buddy leader and buddies.
    /// </summary>
    public void OpenBurstDeckCheckWindow(DeckInfo deckInfo)
    {
        DeckInfo deck_info2 = deckInfo;
        UIMgr.create2DAsync("Deck_WindowCheck3", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            if (!(obj == null))
            {
                DeckSlCheckWindow checkWindow = obj.GetComponent<DeckSlCheckWindow>();
                ARTHUR_TYPE deck_arthur_type = SelectedArthurType;
                int select_deck_index = SelectedDeckIndex;
                string deck_name = string.Empty;
                CardInfo[] deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                checkWindow.setBtnActive(0, !DeckUtility.IsEmptyDeck(deck_info2));
                deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                checkWindow.setBtnActive(1, !DeckUtility.IsEmptySupportDeck(deck_info2));
                checkWindow.setBtnActive(2, !DeckUtility.IsEmptyDeckSphere(deck_info2));
                checkWindow.setBtnActive(3, !DeckUtility.IsEmptyDeckBuddyLeader(deck_info2));
                checkWindow.setBtnActive(4, !DeckUtility.IsEmptyDeckBuddy(deck_info2));
                deck_name = deck_info2.name;
                if (deck_arthur_type != 0 && select_deck_index >= 0)
                {
                    checkWindow.callback01 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Deck);
                    };
                    checkWindow.callback02 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Support);
                    };
                    checkWindow.callback03 = delegate
                    {
                        OpenSphereWindowView(deck_info2);
                    };
                    checkWindow.callback04 = delegate
                    {
                        OpenBuddySkillListWindow(DeckUtility.GetDeckBuddyInfoArray(deck_info2), deck_arthur_type, deck_name, BuddySkillListWindow.MODE.ABILITY);
                    };
                    checkWindow.callback05 = delegate
                    {
                        OpenBuddySkillListWindow(DeckUtility.GetDeckBuddyInfoArray(deck_info2), deck_arthur_type, deck_name, BuddySkillListWindow.MODE.BURST);
                    };
                    checkWindow.endedCloseAnimationFunc += delegate
                    {
                        UnityEngine.Object.Destroy(checkWindow.gameObject);
                    };
                    checkWindow.gameObject.SetActive(false);
                    checkWindow.setExplan(StrTable.getString(StrTable.MAIN_ID.DECK, 20, 0));
                    checkWindow.setBtnName(0, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 1));
                    checkWindow.setBtnName(1, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 3));
                    checkWindow.setBtnName(2, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 4));
                    checkWindow.setBtnName(3, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 6));
                    checkWindow.setBtnName(4, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 7));
                    checkWindow.Open();
                }
            }
        }, this);
    }

    /// <summary>
    /// Partner-deck version of the plain check window; the sphere button opens the partner sphere
    /// view.
    /// </summary>
    public void OpenDeckCheckWindow(PartnerDeckInfo deckInfo)
    {
        PartnerDeckInfo deck_info2 = deckInfo;
        UIMgr.create2DAsync("Deck_WindowCheck", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            if (!(obj == null))
            {
                DeckSlCheckWindow checkWindow = obj.GetComponent<DeckSlCheckWindow>();
                ARTHUR_TYPE deck_arthur_type = SelectedArthurType;
                int select_deck_index = SelectedDeckIndex;
                string deck_name = string.Empty;
                CardInfo[] deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                checkWindow.setBtnActive(0, !DeckUtility.IsEmptyDeck(deck_info2));
                deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                checkWindow.setBtnActive(1, !DeckUtility.IsEmptySupportDeck(deck_info2));
                checkWindow.setBtnActive(2, !DeckUtility.IsEmptyDeckSphere(deck_info2));
                deck_name = deck_info2.name;
                if (deck_arthur_type != 0 && select_deck_index >= 0)
                {
                    checkWindow.callback01 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Deck);
                    };
                    checkWindow.callback02 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Support);
                    };
                    checkWindow.callback03 = delegate
                    {
                        OpenSphereWindowView(deck_info2);
                    };
                    checkWindow.endedCloseAnimationFunc += delegate
                    {
                        UnityEngine.Object.Destroy(checkWindow.gameObject);
                    };
                    checkWindow.gameObject.SetActive(false);
                    checkWindow.setExplan(StrTable.getString(StrTable.MAIN_ID.DECK, 20, 0));
                    checkWindow.setBtnName(0, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 1));
                    checkWindow.setBtnName(1, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 3));
                    checkWindow.setBtnName(2, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 4));
                    checkWindow.Open();
                }
            }
        }, this);
    }

    /// <summary>
    /// Partner-deck version of the burst check window with the two buddy buttons.
    /// </summary>
    public void OpenBurstDeckCheckWindow(PartnerDeckInfo deckInfo)
    {
        PartnerDeckInfo deck_info2 = deckInfo;
        UIMgr.create2DAsync("Deck_WindowCheck3", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            if (!(obj == null))
            {
                DeckSlCheckWindow checkWindow = obj.GetComponent<DeckSlCheckWindow>();
                ARTHUR_TYPE deck_arthur_type = SelectedArthurType;
                int select_deck_index = SelectedDeckIndex;
                string deck_name = string.Empty;
                CardInfo[] deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                checkWindow.setBtnActive(0, !DeckUtility.IsEmptyDeck(deck_info2));
                deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                checkWindow.setBtnActive(1, !DeckUtility.IsEmptySupportDeck(deck_info2));
                checkWindow.setBtnActive(2, !DeckUtility.IsEmptyDeckSphere(deck_info2));
                checkWindow.setBtnActive(3, !DeckUtility.IsEmptyDeckBuddyLeader(deck_info2));
                checkWindow.setBtnActive(4, !DeckUtility.IsEmptyDeckBuddy(deck_info2));
                deck_name = deck_info2.name;
                if (deck_arthur_type != 0 && select_deck_index >= 0)
                {
                    checkWindow.callback01 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Deck);
                    };
                    checkWindow.callback02 = delegate
                    {
                        deck_card_infos = DeckUtility.GetDeckSupportCardInfoArray(deck_info2);
                        OpenSkillListWindow(deck_card_infos, deck_arthur_type, deck_name, decksl.DISPLAY.Support);
                    };
                    checkWindow.callback03 = delegate
                    {
                        OpenSphereWindowView(deck_info2);
                    };
                    checkWindow.callback04 = delegate
                    {
                        OpenBuddySkillListWindow(DeckUtility.GetDeckBuddyInfoArray(deck_info2), deck_arthur_type, deck_name, BuddySkillListWindow.MODE.ABILITY);
                    };
                    checkWindow.callback05 = delegate
                    {
                        OpenBuddySkillListWindow(DeckUtility.GetDeckBuddyInfoArray(deck_info2), deck_arthur_type, deck_name, BuddySkillListWindow.MODE.BURST);
                    };
                    checkWindow.endedCloseAnimationFunc += delegate
                    {
                        UnityEngine.Object.Destroy(checkWindow.gameObject);
                    };
                    checkWindow.gameObject.SetActive(false);
                    checkWindow.setExplan(StrTable.getString(StrTable.MAIN_ID.DECK, 20, 0));
                    checkWindow.setBtnName(0, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 1));
                    checkWindow.setBtnName(1, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 3));
                    checkWindow.setBtnName(2, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 4));
                    checkWindow.setBtnName(3, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 6));
                    checkWindow.setBtnName(4, StrTable.getString(StrTable.MAIN_ID.DECK, 20, 7));
                    checkWindow.Open();
                }
            }
        }, this);
    }

    /// <summary>
    /// Loads the skill list window; Support shows support skills and any other display, Buddy
    /// included, shows the main skill list.
    /// </summary>
    public void OpenSkillListWindow(CardInfo[] cardInfos, ARTHUR_TYPE arthurType, string deckName, decksl.DISPLAY display)
    {
        decksl.DISPLAY deck_display = display;
        CardInfo[] deck_card_infos = cardInfos;
        ARTHUR_TYPE deck_arthur_type = arthurType;
        string deck_name = deckName;
        UIMgr.create2DAsync("Deck_WindowSkill", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            if (!(obj == null))
            {
                SkillListWindow skillWindow = obj.GetComponent<SkillListWindow>();
                switch (deck_display)
                {
                    case decksl.DISPLAY.Deck:
                        skillWindow.SetMode(SkillListWindow.MODE.SKILL);
                        break;
                    case decksl.DISPLAY.Support:
                        skillWindow.SetMode(SkillListWindow.MODE.SUPPORTSKILL);
                        break;
                    default:
                        skillWindow.SetMode(SkillListWindow.MODE.SKILL);
                        break;
                }
                skillWindow.SetDeckCards(deck_card_infos, deck_arthur_type);
                skillWindow.setDeckName(deck_name);
                skillWindow.endedCloseAnimationFunc += delegate
                {
                    UnityEngine.Object.Destroy(skillWindow.gameObject);
                };
                skillWindow.Open();
            }
        });
    }

    /// <summary>
    /// Loads the buddy window in ability or burst mode, any other mode falling back to ability; the
    /// window destroys itself after closing.
    /// </summary>
    public void OpenBuddySkillListWindow(BuddyInfo[] buddyInfos, ARTHUR_TYPE arthurType, string name, BuddySkillListWindow.MODE mode)
    {
        BuddySkillListWindow.MODE deckDisplay = mode;
        BuddyInfo[] deckBuddyInfos = buddyInfos;
        ARTHUR_TYPE deckArthurType = arthurType;
        string deckName = name;
        UIMgr.create2DAsync("Deck_WindowBuddy", Global.ANCHOR.C, Global.LAYER.N, delegate (GameObject obj)
        {
            if (!(obj == null))
            {
                BuddySkillListWindow skillWindow = obj.GetComponent<BuddySkillListWindow>();
                switch (deckDisplay)
                {
                    case BuddySkillListWindow.MODE.ABILITY:
                        skillWindow.SetMode(BuddySkillListWindow.MODE.ABILITY);
                        break;
                    case BuddySkillListWindow.MODE.BURST:
                        skillWindow.SetMode(BuddySkillListWindow.MODE.BURST);
                        break;
                    default:
                        skillWindow.SetMode(BuddySkillListWindow.MODE.ABILITY);
                        break;
                }
                skillWindow.SetDeckBuddys(deckBuddyInfos, deckArthurType);
                skillWindow.setDeckName(deckName);
                skillWindow.endedCloseAnimationFunc += delegate
                {
                    UnityEngine.Object.Destroy(skillWindow.gameObject);
                };
                skillWindow.Open();
            }
        });
    }

    /// <summary>
    /// Opens the sphere window in edit mode for one sphere slot, with a callback for when editing
    /// closes.
    /// </summary>
    public void OpenSphereWindowEdit(DeckInfo deckInfo, int sphereIdx, Action closeCallback)
    {
        DeckInfo deck_info2 = deckInfo;
        int sphere_idx2 = sphereIdx;
        Action close_callback = closeCallback;
        CreateSphereWindow(delegate
        {
            m_sphere_window.openEdit(deck_info2, sphere_idx2, close_callback);
        });
    }

    public void OpenSphereWindowView(DeckInfo deckInfo)
    {
        DeckInfo deck_info2 = deckInfo;
        CreateSphereWindow(delegate
        {
            m_sphere_window.openView(deck_info2);
        });
    }

    public void OpenSphereWindowView(PartnerDeckInfo deckInfo)
    {
        PartnerDeckInfo deck_info2 = deckInfo;
        CreateSphereWindow(delegate
        {
            m_sphere_window.openView(deck_info2);
        });
    }

    /// <summary>
    /// Caches all sphere parameters, then loads the single sphere window once or reuses it. The
    /// callback is skipped while the window is open, so a second request during display is dropped.
    /// </summary>
    private void CreateSphereWindow(Action onCreated)
    {
        Action callback = onCreated;
        SkillParameterCacheRunner.StartAllSphere(this, delegate (bool result)
        {
            if (m_sphere_window == null)
            {
                CreateSphereWindowImpl(delegate
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                if (!m_sphere_window.IsOpen && callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// Loads the window under the centre anchor, keeps it inactive and initialized for later calls,
    /// and destroys the object when it lacks the component. The guard is cleared in the load
    /// callback, so a failed load frees it too.
    /// </summary>
    private void CreateSphereWindowImpl(Action onCreated)
    {
        Action action = onCreated;
        if (isWindowCreate)
        {
            return;
        }
        isWindowCreate = true;
        UIMgr.create2DAsync("Deck_WindowSphere", Global.getAnchor(Global.ANCHOR.C).transform, delegate (GameObject obj)
        {
            isWindowCreate = false;
            if (!(obj == null))
            {
                obj.SetActive(false);
                m_sphere_window = obj.GetComponent<DeckSlSphereWindow>();
                if (m_sphere_window == null)
                {
                    UnityEngine.Object.Destroy(obj);
                }
                else
                {
                    m_sphere_window.Initialize();
                    action();
                }
            }
        }, this);
    }

    /// <summary>
    /// Each button shows for the part that failed: isDeckOk true and isAvatarOk false gives
    /// setBtnActive(false, true).
    /// </summary>
    public void openDeckLimitWarningWindow(string text, bool isDeckOk, bool isAvatarOk)
    {
        string message = text;
        bool is_deck_ok = isDeckOk;
        bool is_avatar_ok = isAvatarOk;
        CreateDeckLimitWarningWindow(delegate
        {
            m_limit_warning_window.Open();
            m_limit_warning_window.setWarningText(message);
            m_limit_warning_window.setBtnActive(!is_deck_ok, !is_avatar_ok);
        });
    }

    /// <summary>
    /// Reuses the single warning window or loads it once; the callback is skipped while the window
    /// is open.
    /// </summary>
    private void CreateDeckLimitWarningWindow(Action onCreated)
    {
        Action callback = onCreated;
        if (m_limit_warning_window == null)
        {
            CreateDeckLimitWarningWindowImpl(delegate
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            if (!m_limit_warning_window.IsOpen && callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Same loading pattern as the sphere window, sharing isWindowCreate, so a sphere load in
    /// flight blocks this one.
    /// </summary>
    private void CreateDeckLimitWarningWindowImpl(Action onCreated)
    {
        Action action = onCreated;
        if (isWindowCreate)
        {
            return;
        }
        isWindowCreate = true;
        UIMgr.create2DAsync("Deck_WindowCaution", Global.getAnchor(Global.ANCHOR.C).transform, delegate (GameObject obj)
        {
            isWindowCreate = false;
            if (!(obj == null))
            {
                obj.SetActive(false);
                m_limit_warning_window = obj.GetComponent<DeckLimitWarningWindow>();
                if (m_limit_warning_window == null)
                {
                    UnityEngine.Object.Destroy(obj);
                }
                else
                {
                    m_limit_warning_window.Initialize();
                    action();
                }
            }
        }, this);
    }

    /// <summary>
    /// A locked arthur shows the lock error; otherwise the auto-edit window gets
    /// OnCreateRecommendDeck as its result handler.
    /// </summary>
    public void OpenDeckAutoEditWindow(DeckUtility.DECK_KIND deckKind)
    {
        if (!IsUnlockArthur(SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }
        DeckUtility.OpenDeckAutoEditWindow(SelectedArthurType, deckKind, SelectedDeckIndex, OnCreateRecommendDeck, null);
    }

    /// <summary>
    /// Builds the recommended deck on the result of CloneDeckInfo for the slot, or on a new deck
    /// when the slot is empty, and sends it. The reply handler is subscribed only when the send
    /// starts. After a successful reply it marks the deck active, recaches skill data and redraws;
    /// a failed reply shows an error dialog.
    /// </summary>
    private void OnCreateRecommendDeck(DeckUtility.DECK_KIND deckKind, int deckIndex, DeckUtility.AutoEditDesc desc)
    {
        int deck_index = deckIndex;
        DeckInfo deckInfo = DeckUtility.CloneDeckInfo(GetDeckInfo(SelectedArthurType, deck_index));
        if (deckInfo == null)
        {
            deckInfo = DeckUtility.CreateNewDeckInfo(SelectedArthurType, deck_index);
        }
        DeckUtility.CreateRecommendDeck(ref deckInfo, deckKind, SelectedArthurType, desc);
        if (TSingleton<CardMgr>.Instance.CardDeckSetSend(new DeckInfo[1]
        {
        deckInfo
        }))
        {
            TSingleton<CardMgr>.Instance.OnCardDeckSetFunc += delegate (CardDeckSetReceiveData data, CommonReceiveData common)
            {
                bool bResult = common.res_code == 0;
                if (!bResult)
                {
                    TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                }
                else
                {
                    SetActiveDeck(GetDeckInfo(SelectedArthurType, deck_index));
                    CacheSkillParameter(delegate
                    {
                        UpdateDisplay();
                    });
                }
            };
        }
    }

    /// <summary>
    /// Switches to copy mode: copy title, main menu button closed, DeckSideBtn in copy mode, model
    /// button hidden, list redrawn.
    /// </summary>
    public void OnStartAtherPlayerCopy()
    {
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.getMenuTitle.SetTitle(menu.Title.DeckCopy);
        TSceneBaseBehaviourSingleton<menu.Menu>.Instance.CloseMenuBtn();
        if (TMonoBehaviourSingleton<DeckSideBtn>.Instance != null)
        {
            TMonoBehaviourSingleton<DeckSideBtn>.Instance.setMode(DeckSideBtn.MODE.DECK_COPY);
        }
        m_menuUI.modelChangeButton.SetActive(false);
        deckList.updateItems();
    }

    /// <summary>
    /// Hides the model and chat buttons while a copy target is chosen; OnEndCopySelect shows them
    /// again.
    /// </summary>
    public void OnStartCopySelect()
    {
        m_menuUI.modelChangeButton.SetActive(false);
        m_menuUI.chatBtn.SetActive(false);
        deckList.updateItems();
    }

    /// <summary>
    /// Returns to the copied class and deck only if a copy was made. CopyDestData is cleared either
    /// way.
    /// </summary>
    public void OnEndCopySelect(bool isCopied)
    {
        m_menuUI.modelChangeButton.SetActive(true);
        m_menuUI.chatBtn.SetActive(true);
        if (isCopied)
        {
            ChangeArthur(TSceneBaseBehaviourSingleton<Deck>.Instance.CopyDestData.arthur_type);
            ChangeDeckIndex(TSceneBaseBehaviourSingleton<Deck>.Instance.CopyDestData.deck_index);
        }
        TSceneBaseBehaviourSingleton<Deck>.Instance.CopyDestData.clear();
        UpdateDisplay();
    }

    private void ShowPartnerDeckInfoSend()
    {
        TeamBattleSoloPartnerInfoSendData param = new TeamBattleSoloPartnerInfoSendData();
        ProtoMgr.instance.TeamBattleSoloPartnerInfoSend(param);
    }

    /// <summary>
    /// Requests the rental decks of one user; the reply goes to
    /// OnTeamBattleSoloPartnerRentalDeckInfo.
    /// </summary>
    private void ShowRentalDeckSend(int userId)
    {
        TeamBattleSoloPartnerRentalDeckSendData param = new TeamBattleSoloPartnerRentalDeckSendData();
        param.userid = userId;
        ProtoMgr.instance.TeamBattleSoloPartnerRentalDeckSend(param);
    }

    /// <summary>
    /// A negative res_code opens an error dialog that returns home; otherwise stores the partner
    /// decks and opens DeckView.
    /// </summary>
    public void OnShowPartnerDeckInfo(ref TeamBattleSoloPartnerInfoReceiveData data, CommonReceiveData common)
    {
        if (common.res_code < 0)
        {
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
        }
        else
        {
            OnSetPartnerDeckList(data.partner_deck);
            Open(decksl.OpenType.DeckView);
        }
    }

    /// <summary>
    /// Caches the decks under the user id of the first deck. An empty reply caches nothing, and
    /// openInitialize then opens with all four arthurs and no deck pages.
    /// </summary>
    public void OnTeamBattleSoloPartnerRentalDeckInfo(ref TeamBattleSoloPartnerRentalDeckReceiveData data, CommonReceiveData common)
    {
        if (common.res_code < 0)
        {
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
        }
        else
        {
            if (data.partner_deck != null && data.partner_deck.Length > 0)
            {
                List<PartnerDeckInfo> partner_deck = new List<PartnerDeckInfo>(data.partner_deck);
                PartnerRentalDecksListCache.Add(data.partner_deck[0].userid, partner_deck);
            }
            Open(decksl.OpenType.DeckView);
        }
    }

    /// <summary>
    /// Null when the user has no cached decks.
    /// </summary>
    public List<PartnerDeckInfo> getPartnerRentalDeckInfo(int userId)
    {
        if (PartnerRentalDecksListCache.ContainsKey(userId))
        {
            return PartnerRentalDecksListCache[userId];
        }
        return null;
    }

    public List<PartnerDeckInfo> getPartnerRentalDeckInfo()
    {
        return getPartnerRentalDeckInfo(m_select_partner_user_id);
    }

    public void clearPartnerRentalDeckInfo()
    {
        PartnerRentalDecksListCache.Clear();
    }

    /// <summary>
    /// A null array keeps the previous list.
    /// </summary>
    public void OnSetPartnerDeckList(PartnerDeckInfo[] deckList)
    {
        if (deckList != null)
        {
            m_partner_deck_list = new List<PartnerDeckInfo>(deckList);
        }
    }

    /// <summary>
    /// Resets the selected user, all partner lists, the rental cache and the deck count; OnDestroy
    /// calls it as its last step.
    /// </summary>
    public void clearPartnerDeckInfo()
    {
        m_select_partner_user_id = 0;
        m_partner_deck_list = null;
        m_clear_deck_list = null;
        clearPartnerRentalDeckInfo();
        m_max_deck_num = 0;
    }

    public void OnSetClearDeckList(PartnerDeckInfo[] deckList)
    {
        if (deckList != null)
        {
            m_clear_deck_list = new List<PartnerDeckInfo>(deckList);
        }
    }

    /// <summary>
    /// Replaces the whole clear list with one deck, creating the list on first use.
    /// </summary>
    public void OnsetClearDeckList(PartnerDeckInfo deck, int index)
    {
        if (m_clear_deck_list == null)
        {
            m_clear_deck_list = new List<PartnerDeckInfo>();
        }
        m_clear_deck_list.Clear();
        m_clear_deck_list.Add(deck);
    }

    /// <summary>
    /// Refuses with a dialog when a flag bit in unlock_feature_flag is clear. Otherwise it passes
    /// the current arthur and deck to the deck scene through the static request fields, which the
    /// next openInitialize there consumes, and pushes the scene change. In MyDeckView the deck's
    /// idx field is passed instead of its list position.
    /// </summary>
    public void onMoveDeckEdit()
    {
        if (TSingleton<GameMgr>.Instance != null && (TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag & 32768) == 0L)
        {
            string message = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
            TSingleton<DialogMgr>.Instance.openErrorDialogDefault(message, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }
        if (TSingleton<TeamBtMgr>.Instance != null)
        {
            TSingleton<TeamBtMgr>.Instance.SetNowTeamBattleSceneTransitionInfo();
        }
        ARTHUR_TYPE select_arthur = TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedArthurType;
        int select_deck_idx = TSceneBaseBehaviourSingleton<DeckSl>.Instance.SelectedDeckIndex;
        if (TSceneBaseBehaviourSingleton<DeckSl>.Instance.CurrentOpenType == decksl.OpenType.MyDeckView)
        {
            select_deck_idx = TSceneBaseBehaviourSingleton<DeckSl>.Instance.GetArthurSelectedMyDeckParamIndex(select_arthur);
        }
        requestSelectArthurType = select_arthur;
        requestSelectDeckIndex = select_deck_idx;
        TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange((int)SCENE_ID.SCENE_DECK, 0, 0L, 0L, SimpleSceneMgr.RENDITION.DEFAULT, null);
    }

    /// <summary>
    /// Detaches what PretreatScene and openInitialize published, restores the reserve selection
    /// into CardMgr when DeckSlDefs reports DeckView and the screen is closed, and writes the
    /// arthur to GameMgr. It then releases the plugin and sphere window this screen created and
    /// clears partner data before the base teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        DeckArthurListItem.isOpenArthurs = null;
        DeckListItem.Decks = null;
        DeckListItem.OnChangeRentalFunc -= OnSetRentalDeck;
        arthurList.OnChangedIndexFunc -= OnChangeArthurIndex;
        deckList.OnChangedIndexFunc -= OnChangeDeckIndex;
        if (decksl.DeckSlDefs.isOpenType(decksl.OpenType.DeckView) && !IsOpen)
        {
            SelectedArthurType = reserveSelectedArthurType;
            SelectedDeckIndex = reserveSelectedDeckIndex;
            TSingleton<CardMgr>.Instance.select_deck_arthur_type = (sbyte)SelectedArthurType;
            TSingleton<CardMgr>.Instance.select_deck_arthur_type_idx = (sbyte)SelectedDeckIndex;
        }
        if (TSingleton<GameMgr>.Instance != null)
        {
            TSingleton<GameMgr>.Instance.setArthurType(SelectedArthurType);
            // The copy source is kept only when a caller has turned IsDeleteDeckCopy off.
            if (IsDeleteDeckCopy)
            {
                TSingleton<GameMgr>.InstanceOrCreate.CopyDeckInfo = null;
            }
        }
        ResetMainMenuEvents();
        if (isBattlepluginInit)
        {
            if (TSingleton<BattlePluginMgr>.Instance != null)
            {
                TSingleton<BattlePluginMgr>.Instance.release();
            }
            isBattlepluginInit = false;
        }
        if (m_sphere_window != null)
        {
            UnityEngine.Object.Destroy(m_sphere_window.gameObject);
            m_sphere_window = null;
        }
        clearPartnerDeckInfo();
        base.OnDestroy();
    }

    /// <summary>
    /// While the main menu is open the deck menu bar is hidden and restored on close; a scene
    /// change from the menu detaches these callbacks.
    /// </summary>
    private void SetMainMenuEvents()
    {
        if (!(TSceneBaseBehaviourSingleton<menu.Menu>.Instance == null))
        {
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.onMenuOpenCallback = m_menuUI.CloseMenuUI;
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.onMenuCloseCallback = m_menuUI.OpenMenuUI;
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.onMenuChanegSceneCallback = ResetMainMenuEvents;
        }
    }

    private void ResetMainMenuEvents()
    {
        if (!(TSceneBaseBehaviourSingleton<menu.Menu>.Instance == null))
        {
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.onMenuOpenCallback = null;
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.onMenuCloseCallback = null;
            TSceneBaseBehaviourSingleton<menu.Menu>.Instance.onMenuChanegSceneCallback = null;
        }
    }

    /// <summary>
    /// Collects cache entries for all cards, plus the selected partner deck when a partner list is
    /// set, runs the cache, and calls onFinished whether it succeeded or not.
    /// </summary>
    private void CacheSkillParameter(Action onFinished)
    {
        Action callback = onFinished;
        SkillParameterCacheRunner.ParameterFunc parameterFunc = (SkillParameterCacheBase cache) =>
        {
            HashSet<CacheSkillInfo> hashSet = cache.CreateCacheInfo();
            cache.AddCacheInfoFromAllCard(hashSet);
            if (CanGetSelectPartnerDeckInfo())
            {
                PartnerDeckInfo selectPartnerDeckInfo = getSelectPartnerDeckInfo();
                if (selectPartnerDeckInfo != null)
                {
                    cache.AddCacheInfoFromDeckInfo(selectPartnerDeckInfo, hashSet);
                }
            }
            return hashSet;
        };
        SkillParameterCacheRunner.Callback callback2 = delegate (bool result)
        {
            if (callback != null)
            {
                callback();
            }
        };
        SkillParameterCacheRunner.Start(parameterFunc, this, callback2);
    }

    /// <summary>
    /// Converts each deck's main and support cards (Union drops duplicate entries) and every sphere
    /// with a non-zero id, skipping cards that convert to null. Spheres are cached first, then
    /// cards, and onFinished runs last.
    /// </summary>
    private void CachePartnerDeckInfo(PartnerDeckInfo[] deckList, Action onFinished)
    {
        Action callback = onFinished;
        List<CardInfo> cardInfos = new List<CardInfo>();
        List<SphrInfo> sphrInfos = new List<SphrInfo>();
        foreach (PartnerDeckInfo deckInfo in deckList)
        {
            PartnerCardInfo[] partnerCards = deckInfo.deck.Union(deckInfo.support_deck).ToArray();
            foreach (PartnerCardInfo card in partnerCards)
            {
                CardInfo cardInfo = CardUtility.ConvPartnerCardInfoToCardInfo(card);
                if (cardInfo != null)
                {
                    cardInfos.Add(cardInfo);
                }
            }
            DeckSphrInfo[] usedSphrs = deckInfo.sphrs.Where((DeckSphrInfo sphrInfo) => sphrInfo.sphrid != 0).ToArray();
            foreach (DeckSphrInfo sphr in usedSphrs)
            {
                sphrInfos.Add(new SphrInfo
                {
                    sphrid = sphr.sphrid,
                    lv = sphr.lv
                });
            }
        }
        SkillParameterCacheRunner.StartSphrInfo(sphrInfos.ToArray(), this, delegate
        {
            SkillParameterCacheRunner.StartCardInfo(cardInfos.ToArray(), this, delegate
            {
                if (callback != null)
                {
                    callback();
                }
            });
        });
    }
}

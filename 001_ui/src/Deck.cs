/*
 * Runs the deck-editing screen. On start it loads card, category and limit data from the server,
 * clones every server deck into a local edit list, and hooks itself into the deck list (DeckSl),
 * the card inventory, the menu and the scene manager. Each edit entry point finds the selected
 * deck (from the edit list, else a clone of the CardMgr deck, else a new deck), stores it in
 * editDeck, registers it in editedDeckList, fills CardInventorySettings and opens the inventory,
 * and the decision handlers write the selection back into editDeck. Copy mode is held either in
 * m_copy_dest_data (copy inside this scene) or in GameMgr.CopyDeckInfo (another player's deck).
 * Before leaving, IsExitDeckScene validates every edited deck, and OnBeforeSceneChange sends the
 * edit list with CardDeckSetSend and holds the scene change until the reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using proto;
using UnityEngine;
using scene;
using InventoryStateKind = card_inve.InventoryStateKind;
using InventoryViewMode = card_inve.InventoryViewMode;
using menu;
using ui.deck;
using Tuple = CSharpExtension.Tuple<ARTHUR_TYPE, bool>;

/// <summary>
/// デッキ
/// </summary>
public class Deck : TSceneBaseBehaviourSingleton<Deck>
{
    /// <summary>
    /// Destination slot of a copy inside this scene, set by OnStartCopySelect; IsDeckCopying is
    /// true exactly while isValid returns true.
    /// </summary>
    public class CopyData
    {
        public ARTHUR_TYPE arthur_type;
        /// <summary>
        /// -1 is the "no destination" value that clear() restores and isValid rejects.
        /// </summary>
        public int deck_index = -1;

        /// <summary>
        /// Both fields must be set: a NULL type or a -1 index each make the destination invalid, so
        /// a half-filled destination does not count as copying.
        /// </summary>
        public bool isValid()
        {
            if (arthur_type == ARTHUR_TYPE.NULL) return false;
            if (deck_index == -1) return false;
            return true;
        }

        public void clear()
        {
            this.arthur_type = ARTHUR_TYPE.NULL;
            this.deck_index = -1;
        }
    }

    // UI
    private card_inve.CardInventory cardInventory;
    /// <summary>
    /// The deck being edited. Every entry point reassigns it and also passes it to
    /// AddEditedDeckList, so changes written through this reference are the ones later validated
    /// and sent.
    /// </summary>
    private DeckInfo editDeck;
    private ui.cmn.CmnWindow06 errorWindow;
    /// <summary>
    /// Set false when the inventory opens and true when it closes; OnDecisionInventory returns at
    /// once while it is true, so a decision can be handled only while the inventory is open.
    /// </summary>
    private bool isDecisionInventory;
    private Scriptor deckEditScriptor;

    /// <summary>
    /// Holds the result of CardDeckSetSend in OnBeforeSceneChange and is reset to false once the
    /// reply handler is registered.
    /// </summary>
    private bool isDeckDataSend;
    private bool isOpenInventory_;
    /// <summary>
    /// Local working copies of decks, at most one per (arthur_type, idx) pair, kept so by
    /// AddEditedDeckList. PretreatScene fills it with clones of all server decks, and it is what
    /// CheckDeckError validates and the send methods transmit.
    /// </summary>
    private List<DeckInfo> editedDeckList = new List<DeckInfo>();
    private CopyData m_copy_dest_data = new CopyData();
    /// <summary>
    /// One remembered auto-edit setting per ARTHUR_TYPE, indexed by the type value minus 1 (type 1
    /// uses element 0). An entry stays null until OnCreateRecommendDeck receives a non-null desc
    /// for that type.
    /// </summary>
    private DeckUtility.AutoEditDesc[] m_auto_edit_descs = new DeckUtility.AutoEditDesc[Const.ARTHUR_TYPE_MAX];

    // ================================================================================================
    // property
    // ================================================================================================

    /// <summary>
    /// カードインベントリ起動中フラグ
    /// </summary>
    public bool IsOpenInventory
    {
        // Every assignment also calls SetupScene on the menu title with SCENE_DECK, even when the
        // value does not change.
        private set
        {
            this.isOpenInventory_ = value;
            menu.Menu.I.getMenuTitle.SetupScene(SCENE_ID.SCENE_DECK);
        }
        get
        {
            return this.isOpenInventory_;
        }
    }

    public bool isEditDeckChanged
    {
        // True when CardMgr.GetChangeDeckList returns at least one entry for a snapshot array of
        // the edit list; OnCreateRecommendDeck uses it to decide whether to set up quest guide 1.
        get { return (TSingleton<CardMgr>.I.GetChangeDeckList(editedDeckList.ToArray()).Count > 0); }
    }

    /// <summary>
    /// Returns the live CopyData object, so a caller that changes its fields changes whether
    /// IsDeckCopying is true.
    /// </summary>
    public CopyData CopyDestData
    {
        get { return this.m_copy_dest_data; }
    }


    // ================================================================================================
    // unity event
    // ================================================================================================

    protected override void Awake()
    {
        base.Awake();

        // A null result means there is no deck-edit tutorial script; every later use of
        // deckEditScriptor checks for null.
        deckEditScriptor = TSingleton<tutorial.TutorialMgr>.I.runScript(TUTORIAL_FLAG.DECKEDIT);
        if (deckEditScriptor != null)
        {
            deckEditScriptor.AddSignalFunc("ScriptPause",
                (handler) =>
                {
                    // The script pauses itself on its ScriptPause signal; RestartScript resumes it
                    // when the inventory or the auto-edit window opens and when the scene is
                    // destroyed.
                    handler.pause(true);
                });
        }

        // The scene starts outside copy mode, so IsDeckCopying is false until OnStartCopySelect
        // sets a valid destination.
        this.m_copy_dest_data.clear();
    }

    /// <summary>
    /// 加算シーン
    /// </summary>
    protected override void registAddScenes()
    {
        base.registAddScenes();

        // Add scenes loaded with the deck scene; PretreatScene later reaches DeckSl and the card
        // inventory through their singletons.
        this.m_addscene_list.Add(new AddScene("DeckSl", true));
        this.m_addscene_list.Add(new AddScene("CardInve", true));
        this.m_addscene_list.Add(new AddScene("CardInfo", true));
    }



    /// <summary>
	/// 初回呼び出し
	/// </summary>
	protected override IEnumerator PostStart()
    {
        // レコメンドマネージャー初期化
        TSingleton<DeckRecommendMgr>.I.Initialize();

        /// 背景ロード中の単一ロードのため、yield returnの前に処理する
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_Deck00/Bg_Deck00", this);

        // PostStart ends only after PretreatScene has finished its server requests, cloning, cache
        // building and event setup.
        yield return StartCoroutine(PretreatScene());
    }

    /// <summary>
    /// Server requests are made one after another, each waiting while card_mgr.is_busy is set. Decks
    /// are cloned into the edit list only after the last request finishes; if there are no decks,
    /// the scene stops here and no events are hooked up.
    /// </summary>
    private IEnumerator PretreatScene()
    {
        // Each request below is started only after the previous one has cleared is_busy, so the
        // three requests never overlap.
        CardMgr card_mgr = TSingleton<CardMgr>.I;

        // The reply is read afterwards from card_mgr.cardshow_data: its deck list here, and its
        // support slot info in the edit and copy handlers.
        card_mgr.CardShowSend(null, true, true);
        while (card_mgr.is_busy) yield return null;

        // 所持カードカテゴリ情報を取得
        card_mgr.CardCategoryGetSend();
        while (card_mgr.is_busy) yield return true;
        // デッキ編成で排除するカード情報を取得
        card_mgr.DeckLimitCardFilterSend(null);
        while (card_mgr.is_busy) yield return true;

        if (card_mgr.cardshow_data.decks == null)
        {
            yield break;
        }

        // コピーする
        foreach (DeckInfo deck in card_mgr.cardshow_data.decks)
        {
            // Edits are made on the result of CloneDeckInfo, not on the deck object held by
            // card_mgr, and each clone is keyed by its type and index in editedDeckList.
            AddEditedDeckList(DeckUtility.CloneDeckInfo(deck));	// 行先
        }

        // スキル発揮パラメータ・バフデバフパネルリスト事前生成
        foreach (var temp in CacheSkillParamterAllCard())
        {
            // Each step of the skill parameter precomputation is followed by one yield, which
            // spreads the work over frames.
            yield return true;
        }

        //イベントセット
        menu.Menu.I.onMenuChanegSceneCallback = new Action(ResetMainMenuEvents);
        // From here on the scene wires itself to the other singletons; every hook is added only
        // when decks exist.
        this.SetDeckMenuEvents();
        // DeckSl reports rental deck changes through OnChangeRentalDeck and asks
        // CheckChangeableArthur before a type change; that check shows its own error dialogs and
        // returns false when the current deck fails.
        TSceneBaseBehaviourSingleton<DeckSl>.I.OnChangeRentalDeckFunc += this.OnChangeRentalDeck;
        TSceneBaseBehaviourSingleton<DeckSl>.I.OnPrevChangeArthurFunc += this.CheckChangeableArthur;
        cardInventory = TSceneBaseBehaviourSingleton<card_inve.CardInventory>.I;
        cardInventory.Initialize();
        cardInventory.OnInventoryDecisionFunc += OnDecisionInventory;
        cardInventory.OnInventoryBackFunc += OnBackInventory;
        // In the four one-slot edit modes, clicking an item decides at once, so one tap both picks
        // and commits; full edit modes wait for the decision button instead.
        cardInventory.OnClickInventoryItemFunc += (a) =>
        {
            switch (cardInventory.currentKind)
            {
                case InventoryStateKind.DeckOneEdit:
                case InventoryStateKind.SupportDeckOneEdit:
                case InventoryStateKind.SphereDeckOneEdit:
                case InventoryStateKind.BuddyDeckOneEdit:
                    OnDecisionInventory();
                    break;
            }
        };

        // Before the menu's back action the deck list is stopped, and the lambda returns the
        // result of the scene exit checks.
        menu.Menu.I.onMenuClickPrevCallback = () =>
        {
            TSceneBaseBehaviourSingleton<DeckSl>.I.stopDeckList();
            return this.IsExitDeckScene();
        };

        // The card info window runs the same exit checks before it moves to another scene.
        ui.cardinfo.CardInfoWindow.I.scene_move_prev_cb = this.IsExitDeckScene;

        // カードスロット情報表示の為のデッキ情報のやり取りコールバックを渡す
        TSceneBaseBehaviourSingleton<DeckSl>.I.OnGetDeckInfoFunc += this.GetDeckInfo;

        this.isDeckDataSend = false;
        // OnBeforeSceneChange can block or postpone any scene change; it is removed again when
        // moving to the title, in OnEditDeckDataSend, and in OnCardDeckSet after a successful
        // send.
        TSingleton<SimpleSceneMgr>.I.before_change_scene_callback += this.OnBeforeSceneChange;

        // The deck screen opens only after every hook above is in place.
        Open();
    }

    protected override void OnDestroy()
    {
        // Order on destroy: resume a paused tutorial script, delete the CardInventorySettings
        // singleton if one exists, clear the menu callbacks, then run the base cleanup.
        RestartScript();
        if (TSingleton<CardInventorySettings>.I != null) TSingleton<CardInventorySettings>.delete();
        ResetMainMenuEvents();
        base.OnDestroy();
    }

    /// <summary>
    /// Back is routed to the topmost overlay first: card info window, buddy info, sphere info, then
    /// the inventory. Only when none of them is open does it try to leave the scene, and only if
    /// IsExitDeckScene passes.
    /// </summary>
    public override void notifyBack()
    {
        // ほか情報ウインドウの「戻る」命令は、Deckシーンでは解放処理をしない
        if (ui.cardinfo.CardInfoWindow.I.isOpen())
        {
            ui.cardinfo.CardInfoWindow.I.notifyBack();
            return;
        }

        // バディ情報ウインドウシーンの「戻る」命令は、Deckシーンでは処理しない
        if (BuddyInfoScene.I != null && BuddyInfoScene.I.isActive)
        {
            BuddyInfoScene.I.notifyBack();
            return;
        }

        // 混沌の器情報ウインドウシーンの「戻る」命令は、Deckシーンでは処理しない
        if (SphrInfoScene.I != null && SphrInfoScene.I.isActive)
        {
            SphrInfoScene.I.notifyBack();
            return;
        }

        //インベントリを閉じる処理
        if (cardInventory.isOpen)
        {
            CloseInventory();
            return;
        }


        //撤退処理
        if (IsExitDeckScene() == false) return;

        OnBack();
    }

    // ================================================================================================

    #region 開く / 閉じるアニメーション

    void Open()
    {
        // Plays the side button's in-animation and sets its deck switch state from the current
        // DeckSl.Display, so the switch matches the shown group.
        DeckSideBtn.I.GetComponent<Animation>().Play("Cmn_Std_In02_00");
        DeckSideBtn.I.setDeckSwitchState((int)TSceneBaseBehaviourSingleton<DeckSl>.I.Display, true);
        DeckSideBtn.I.setMode(DeckSideBtn.MODE.DECK_SWITCH); // 開いた時はデッキ切り替えフェーズにする

        // Mode 1 is chosen when SimpleSceneMgr has a stacked scene and mode 0 otherwise;
        // OnEndCopySelect uses the same expression.
        DeckBackBtn.I.setMode((DeckBackBtn.MODE)(TSingleton<SimpleSceneMgr>.I.isStack() ? 1 : 0));
        DeckBackBtn.I.GetComponent<Animation>().Play("Cmn_Std_In02_00");

        TSceneBaseBehaviourSingleton<DeckSl>.I.Open(decksl.OpenType.DeckEdit);
    }

    void Close()
    {
        // The wall created here is cleared by AnimationClosefunk once the side button's
        // out-animation has finished.
        ScreenEffectMgr.I.createWall();
        Animation anim = DeckSideBtn.I.GetComponent<Animation>();
        anim.Play("Cmn_Std_Out02_00");
        DeckBackBtn.I.GetComponent<Animation>().Play("Cmn_Std_Out02_00");

        TSceneBaseBehaviourSingleton<DeckSl>.I.Close();
        StartCoroutine(AnimationClosefunk(anim));
    }

    IEnumerator AnimationClosefunk(Animation anim)
    {
        // Polls once per frame, waiting only for the side button's animation; the back button's
        // animation is not waited for.
        while (anim.isPlaying)
            yield return null;

        ScreenEffectMgr.I.clearCreateWall();
    }

    /// <summary>
    /// All redrawing goes through DeckSl; this wrapper is what the edit, copy and info handlers
    /// call after a change.
    /// </summary>
    void UpdateDisplay()
    {
        TSceneBaseBehaviourSingleton<DeckSl>.I.UpdateDisplay();
    }

    #endregion

    // ================================================================================================

    #region カードインベントリ

    void OpenInventoryImpl()
    {
        // Order matters: resume the tutorial script, close the deck screen, open the inventory,
        // swap the menu callbacks to the inventory, and reset isDecisionInventory so the next
        // decision is accepted. Setting IsOpenInventory last also updates the menu title.
        RestartScript();

        Close();
        cardInventory.Open(0, 0, 0, 0);
        SetInventoryMenuEvents();
        isDecisionInventory = false;
        IsOpenInventory = true;
    }

    void OpenInventory()
    {
        // When the saved view mode for the current inventory kind is Skill, skill values for all
        // selectable cards are computed first and the inventory opens in the completion callback;
        // otherwise it opens at once.
        if (this.IsSelectingSkillViewInventory(TSingleton<CardInventorySettings>.I.invenKind))
        {
            // 選択し得る全カードのスキル値を算出（画面おおい中）
            battle.SkillParameterCacheRunner.StartAllCard(this,
                (b) =>
                {
                    this.OpenInventoryImpl();
                });
            return;
        }

        this.OpenInventoryImpl();
    }

    /// <summary>
    /// Returns whether the saved view mode for state_kind is Skill, with Level as the fallback
    /// mode.
    /// </summary>
    bool IsSelectingSkillViewInventory(InventoryStateKind state_kind, bool bdefault = false)
    {
        // Without a settings singleton the caller's default is returned, false unless one is
        // passed.
        if (TSingleton<CardInventorySettings>.I == null) return bdefault;
        return (TSingleton<CardInventorySettings>.I.loadCardViewMode(state_kind, ui.common.CardIcon20_00.ViewMode.Level) == ui.common.CardIcon20_00.ViewMode.Skill);
    }

    /// <summary>
    /// Passes the skill list request straight to DeckSl.
    /// </summary>
    void OnOpenSkillList()
    {
        TSceneBaseBehaviourSingleton<DeckSl>.I.OnOpenSkillList();
    }

    /// <summary>
    /// Full edit of one group of the selected deck. The type must be unlocked and no copy inside
    /// this scene may be running; the inventory kind, view mode and limit follow DeckSl.Display,
    /// and the selection is seeded with the deck's current ids.
    /// </summary>
    public void OnEdit()
    {
        //retu_unlockされてなかったらエラーを返す
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }

        //コピー許可が出てなかったら処理しない
        if (this.IsDeckCopying())
        {
            // Only a copy inside this scene blocks here. Another player's copy does not, because
            // OnDecideCopy calls OnEdit while CopyDeckInfo is still set.
            return;
        }

        // カードインベントリ設定
        CardInventorySettings settings = TSingleton<CardInventorySettings>.I;

        // The selectable count for support edits is the number of unlocked support slots of this
        // type, or 0 when there is no slot info.
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        //サポートデッキの枚数
        SupportCardSlotInfo slotInfo = TSingleton<CardMgr>.I.cardshow_data.getSupportCardSlotInfo(decksl.SelectedArthurType);
        // サポートデッキ枚数
        sbyte slotNum = slotInfo != null ? slotInfo.unlock_slot_num : (sbyte)0;

        //はじめにカードインベントリに渡す初期値の設定をしておく
        long[] initcards = null;

        // The kind preset here survives only in the default branch of the switch below; every
        // named Display case overwrites it.
        if (this.IsAtherPlayerDeckCopying())
        {
            // 相手のデッキコピー用としてカードインベントリ起動？
            settings.invenKind = InventoryStateKind.DeckEdit;
        }

        // 編集対象のデッキを取得
        editDeck = this.GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        // When GetDeckInfo finds nothing, a new deck for this type and index is created, and
        // AddEditedDeckList below makes it part of the edit list.
        if (editDeck == null)
        {
            // なければ、新規生成して編集リストにコピー
            editDeck = DeckUtility.CreateNewDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        }

        // デッキ情報表示にデッキをセット（装備チェックの為）
        decksl.SetActiveDeck(editDeck);

        // デッキ（リーダー/3人組/スフィア以外）
        switch (decksl.Display)
        {
            // Each case sets invenKind, viewMode and selectableNum together and takes its seed ids
            // from the matching array of the deck.
            case global::decksl.DISPLAY.Deck:
                {
                    settings.invenKind = InventoryStateKind.DeckEdit;
                    settings.viewMode = InventoryViewMode.Normal;
                    settings.selectableNum = Const.DECK_CARD_MAX;

                    // initcards only seeds the selection; the deck's array is not replaced until
                    // _OnDecisionInventory writes the decided selection back.
                    initcards = editDeck.card_uniqid;
                }
                break;
            // サポート
            case global::decksl.DISPLAY.Support:
                {
                    settings.invenKind = InventoryStateKind.SupportDeckEdit;
                    settings.viewMode = InventoryViewMode.Normal;
                    settings.selectableNum = slotNum;

                    initcards = editDeck.support_card_uniqid;
                }
                break;
            // 混沌の器
            case global::decksl.DISPLAY.Sphere:
                {
                    settings.invenKind = InventoryStateKind.SphereDeckEdit;
                    settings.viewMode = InventoryViewMode.Sphere;
                    settings.selectableNum = Const.DECK_SPHR_MAX;

                    initcards = editDeck.sphr_uniqid;
                }
                break;
            // バディ
            case global::decksl.DISPLAY.Buddy:
                {
                    settings.invenKind = InventoryStateKind.BuddyDeckEdit;
                    settings.viewMode = InventoryViewMode.Buddy;
                    settings.selectableNum = Const.DECK_BUDDY_MAX;

                    initcards = editDeck.buddy_uniqid;
                }
                break;
            default:
                {
                    // For any other Display the selection starts empty, and kind, view mode and
                    // limit stay as they were (DeckEdit as the kind when another player's deck is
                    // being copied).
                    initcards = new long[0];
                }
                break;
        }
        // いままで選択されていたカードをクリア
        settings.selectedList.Clear();

        // カードスロット表示にデッキDataのカード情報リストを渡す
        foreach (long uniqid in initcards)
        {
            // Every id is added, including zeros, so empty slots keep their positions: a deck of
            // [5, 0, 7] gives three entries with the middle uniqID 0.
            settings.selectedList.Add(new CardInventorySettings.SelectedData() { uniqID = uniqid });
        }

        // The deck is registered before the inventory opens, so it stays in the edit list even if
        // the edit is cancelled.
        AddEditedDeckList(editDeck);            // 編集デッキに加える

        settings.nowEditingDeckInfo = editDeck;                // 編集対象のデッキを伝える		

        // The battle plugin receives the deck now being edited; _OnDecisionInventory clears its
        // check data and hands it the updated deck after a decision.
        battle.BattlePluginMgr.I.UserSetForSetPlayerDeck(settings.nowEditingDeckInfo);

        OpenInventory();
    }

    /// <summary>
    /// Routes a tap on a deck list slot by its state: OPEN starts a full OnEdit, and the two lock
    /// states open support windows. Unlike OnEdit, it also refuses while another player's deck is
    /// being copied.
    /// </summary>
    public void OnOneEdit(ui.decksl.DeckListCardSlot card_slot)
    {
        //retu_unlockされてなかったらエラーを返す
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }

        //コピー許可が出てなかったら処理しない
        if (this.IsDeckCopying() || this.IsAtherPlayerDeckCopying())
        {
            return;
        }

        // A null slot is ignored only after the lock and copy checks, so a locked type still shows
        // its error.
        if (card_slot == null)
        {
            return;
        }

        // ワンタップ編集で表示するウインドウを切り替え
        switch (card_slot.state)
        {
            //ワンタップ編集一つ目のウインドウ
            case ui.decksl.DeckListCardSlot.STATE.OPEN:
                OnEdit();
                break;
            //ワンタップ編集二つ目のウインドウ
            case ui.decksl.DeckListCardSlot.STATE.LOCK_REQUIREMENT:
                // The wall goes up before the async load and comes down when the window finishes
                // opening, or at once if loading returns null.
                ScreenEffectMgr.I.createWall();
                UIMgr.create2DAsync("Deck_WindowSupport02", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
                {
                    if (obj == null) { ScreenEffectMgr.I.clearCreateWall(); return; }

                    var wnd = obj.GetComponent<ui.decksl.DeckSlSupportWindow02>();
                    wnd.endedOpenAnimationFunc += () => { ScreenEffectMgr.I.clearCreateWall(); };
                    wnd.endedCloseAnimationFunc += () => { Destroy(obj); };
                    // The window is set up while inactive, then opened; it destroys its own
                    // GameObject after its close animation.
                    wnd.gameObject.SetActive(false);
                    wnd.set(card_slot.index);
                    wnd.Open();
                }, null);
                break;
            //ワンタップ編集三つ目のウインドウ
            case ui.decksl.DeckListCardSlot.STATE.LOCK_UNLOCK:
                ScreenEffectMgr.I.createWall();
                UIMgr.create2DAsync("Deck_WindowSupport01", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
                {
                    if (obj == null) { ScreenEffectMgr.I.clearCreateWall(); return; }

                    var window = obj.GetComponent<ui.decksl.DeckSlSupportWindow01>();
                    window.endedOpenAnimationFunc += () => { ScreenEffectMgr.I.clearCreateWall(); };
                    window.endedCloseAnimationFunc += () => { Destroy(obj); };
                    window.gameObject.SetActive(false);
                    // This window receives the selected type as well as the slot index, while
                    // Deck_WindowSupport02 receives only the index.
                    window.set(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, card_slot.index);
                    window.Open();
                }, null);
                break;
        }
    }

    /// <summary>
    /// One-slot buddy edit with a limit of 1. The tapped slot's id is stored as both the current
    /// and the original selection, and all of the deck's buddy ids are loaded into the selection,
    /// so the inventory sees the rest of the deck.
    /// </summary>
    public void OnOneEditBuddy(int num)
    {
        //retu_unlockされてなかったらエラーを返す
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }

        //ワンタップ編集はコピー中・コピー編集時処理しない
        if (this.IsDeckCopying() || this.IsAtherPlayerDeckCopying())
        {
            return;
        }

        CardInventorySettings settings = TSingleton<CardInventorySettings>.I;
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        settings.invenKind = InventoryStateKind.BuddyDeckOneEdit;

        settings.viewMode = InventoryViewMode.Buddy;
        settings.selectableNum = 1;


        editDeck = this.GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        if (editDeck == null)
        {
            editDeck = DeckUtility.CreateNewDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        }
        decksl.SetActiveDeck(editDeck);

        long[] cards = editDeck.buddy_uniqid;
        // An index at or beyond the array length gives 0, an empty slot: num 3 on a three-entry
        // array selects nothing.
        long uniqid = cards.Length > num ? cards[num] : 0;
        settings.nowSelectedDeckCardUniqueID = uniqid;
        settings.originSelectedDeckCardUniqueID = uniqid;

        settings.selectedList.Clear();
        foreach (var card in cards)
        {
            settings.selectedList.Add(new CardInventorySettings.SelectedData() { uniqID = card });
        }

        // The slot index is stored after the selection is rebuilt and before the inventory opens.
        settings.currentSelectedDeckCardIndex = num; // ワンタップ編集で開いたカードスロット位置

        AddEditedDeckList(editDeck);            // 編集デッキに加える

        settings.nowEditingDeckInfo = editDeck;                // 編集対象のデッキを伝える

        battle.BattlePluginMgr.I.UserSetForSetPlayerDeck(settings.nowEditingDeckInfo);

        OpenInventory();

    }

    /// <summary>
    /// Same sequence as OnOneEditBuddy, applied to sphr_uniqid with SphereDeckOneEdit and the
    /// Sphere view mode.
    /// </summary>
    public void OnOneEditSphere(int num)
    {
        //retu_unlockされてなかったらエラーを返す
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }

        //ワンタップ編集はコピー中・コピー編集時処理しない
        if (this.IsDeckCopying() || this.IsAtherPlayerDeckCopying())
        {
            return;
        }

        CardInventorySettings settings = TSingleton<CardInventorySettings>.I;
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        settings.invenKind = InventoryStateKind.SphereDeckOneEdit;

        settings.viewMode = InventoryViewMode.Sphere;
        settings.selectableNum = 1;


        editDeck = this.GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        if (editDeck == null)
        {
            editDeck = DeckUtility.CreateNewDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        }
        decksl.SetActiveDeck(editDeck);

        long[] cards = editDeck.sphr_uniqid;
        // The same out-of-range rule applies: an index past the end gives 0.
        long uniqid = cards.Length > num ? cards[num] : 0;
        settings.nowSelectedDeckCardUniqueID = uniqid;
        settings.originSelectedDeckCardUniqueID = uniqid;

        settings.selectedList.Clear();
        foreach (var card in cards)
        {
            settings.selectedList.Add(new CardInventorySettings.SelectedData() { uniqID = card });
        }

        settings.currentSelectedDeckCardIndex = num; // ワンタップ編集で開いたカードスロット位置

        AddEditedDeckList(editDeck);            // 編集デッキに加える

        settings.nowEditingDeckInfo = editDeck;                // 編集対象のデッキを伝える

        battle.BattlePluginMgr.I.UserSetForSetPlayerDeck(settings.nowEditingDeckInfo);

        OpenInventory();
    }



    /// <summary>
    /// Opens the buddy detail for slot idx of the selected deck, and returns without opening when
    /// the deck or the buddy info is missing.
    /// </summary>
    public void OnOpenBuddyInfo(int idx)
    {
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;
        DeckInfo deckInfo = GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);

        if (deckInfo == null)
        {
            return;
        }

        // idx indexes buddy_uniqid directly; a 0 id is passed on to GetBuddyInfo like any other.
        long uniqid = deckInfo.buddy_uniqid[idx];

        proto.BuddyInfo buddy_info = TSingleton<CardMgr>.I.GetBuddyInfo(uniqid);

        if (buddy_info == null)
        {
            return;
        }

        // These handlers are added on each open and removed in onCloseBuddyInfo, so one pair is
        // registered per open.
        BuddyInfoScene.I.onClose += this.onCloseBuddyInfo;
        // If the info scene moves on to exp or evolution, the deck scene's exit checks decide
        // whether that is allowed.
        BuddyInfoScene.I.onMoveExpOrEvo += this.IsExitDeckScene;
        BuddyInfoScene.I.Open(buddy_info, false, false);
    }

    /// <summary>
    /// Both handlers are removed before redrawing, so a later open does not stack them.
    /// </summary>
    private void onCloseBuddyInfo()
    {
        BuddyInfoScene.I.onClose -= this.onCloseBuddyInfo;
        BuddyInfoScene.I.onMoveExpOrEvo -= this.IsExitDeckScene;

        this.UpdateDisplay();
    }


    /// <summary>
    /// Same flow as OnOpenBuddyInfo for sphere slots, using SphrInfoScene and onCloseSphereInfo.
    /// </summary>
    public void OnOpenSphereInfo(int idx)
    {
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;
        DeckInfo deckInfo = GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);

        if (deckInfo == null)
        {
            return;
        }

        long uniqid = deckInfo.sphr_uniqid[idx];

        proto.SphrInfo sphr_info = TSingleton<CardMgr>.I.GetSphereInfo(uniqid);

        if (sphr_info == null)
        {
            return;
        }

        SphrInfoScene.I.onClose += this.onCloseSphereInfo;
        SphrInfoScene.I.onMoveExpOrEvo += this.IsExitDeckScene;
        SphrInfoScene.I.Open(sphr_info, false, false);
    }

    /// <summary>
    /// Removes both sphere handlers, then redraws the deck display.
    /// </summary>
    private void onCloseSphereInfo()
    {
        SphrInfoScene.I.onClose -= this.onCloseSphereInfo;
        SphrInfoScene.I.onMoveExpOrEvo -= this.IsExitDeckScene;

        this.UpdateDisplay();
    }

    /// <summary>
    /// The deck display is redrawn before Deck_WindowSupport03 opens; the window follows the same
    /// wall and self-destroy pattern as the other support windows.
    /// </summary>
    public void onSupportCardSlotUnlock()
    {
        UpdateDisplay();

        ScreenEffectMgr.I.createWall();
        UIMgr.create2DAsync("Deck_WindowSupport03", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
        {
            if (obj == null) { ScreenEffectMgr.I.clearCreateWall(); return; }

            var wnd = obj.GetComponent<ui.decksl.DeckSlSupportWindow03>();
            wnd.endedOpenAnimationFunc += () => { ScreenEffectMgr.I.clearCreateWall(); };
            wnd.endedCloseAnimationFunc += () => { Destroy(obj); };
            wnd.gameObject.SetActive(false);
            wnd.Open();
        }, null);
    }

    #endregion

    // ================================================================================================

    #region デッキ・コピー


    public void OnDecideCopy()
    {
        // Copies another player's deck (GameMgr.CopyDeckInfo) into the selected slot, using this player's
        // own cards. Every slot group is first reset to empty arrays of full size, and entries
        // whose ids cannot be mapped stay 0.
        PartnerDeckInfo copy_deck = TSingleton<GameMgr>.I.CopyDeckInfo;
        // Without a copy source there is nothing to copy, and copy mode and the inventory stay
        // unchanged.
        if (copy_deck == null)
        {
            return;
        }

        if (TSingleton<CardMgr>.I == null)
        {
            return;
        }

        PartnerCardInfo[] deck_cards = copy_deck.deck;
        PartnerCardInfo[] support_cards = copy_deck.support_deck;
        // Support slot info for the selected type limits how many support cards are copied; a null
        // value copies none.
        SupportCardSlotInfo slotInfo = TSingleton<CardMgr>.I.cardshow_data.getSupportCardSlotInfo(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType);

        editDeck = GetDeckInfo(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex);
        if (editDeck == null)
        {
            editDeck = DeckUtility.CreateNewDeckInfo(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex);
        }
        // デッキ情報表示にデッキをセット
        TSceneBaseBehaviourSingleton<DeckSl>.I.SetActiveDeck(editDeck);

        // The destination is registered before its arrays are replaced below, so the edit list
        // holds the same object that gets filled.
        AddEditedDeckList(editDeck);            // 編集デッキに加える

        // デッキ情報ベース
        editDeck.leader_card_idx = copy_deck.leader_card_idx;

        //デッキのカードの設定
        editDeck.card_uniqid = new long[(int)Const.DECK_CARD_MAX];

        //サポートデッキの設定
        editDeck.support_card_uniqid = new long[(int)Const.SUPPORT_DECK_CARD_MAX];

        //バディデッキの設定
        editDeck.buddy_uniqid = new long[(int)Const.DECK_BUDDY_MAX];

        //混沌の器
        editDeck.sphr_uniqid = new long[(int)Const.DECK_SPHR_MAX];


        // Each source card id is mapped to the uniq id of the player's own card and kept at the
        // same position, so source slot i fills slot i. When slot 2 maps to 0, slot 2 stays empty.
        for (int i = 0; i < deck_cards.Length; i++)
        {
            //ユニークIDに変換
            long uniqid = CardUtility.GetUniqIDFromCardID(deck_cards[i].cardid);

            //変換前がID０であれば代入しない
            if (uniqid != 0) editDeck.card_uniqid[i] = uniqid;
        }

        // At most unlock_slot_num support cards are copied: with 2 unlocked slots only
        // support_cards[0] and [1] are read.
        for (int i = 0; i < Const.SUPPORT_DECK_CARD_MAX; i++)
        {
            if (slotInfo == null)
            {
                break;
            }

            if (i >= slotInfo.unlock_slot_num)
            {
                break;
            }

            //ユニークIDに変換
            long uniqid = CardUtility.GetUniqIDFromCardID(support_cards[i].cardid);
            //変換前がID０でなければ代入
            if (uniqid != 0) editDeck.support_card_uniqid[i] = uniqid;
        }

        // checks is indexed by arthur_type minus 1, and Item2 of this deck's entry must be true
        // for buddies to be copied.
        List<Tuple> checks = TSingleton<GameMgr>.I.IsBurstArthurChecks();

        if (checks[editDeck.arthur_type - 1].Item2 && copy_deck.buddys != null)
        {
            //バディデッキの設定
            for (int i = 0; i < Const.DECK_BUDDY_MAX; i++)
            {
                // copy_deck.buddys[i] is read for every i below DECK_BUDDY_MAX.
                long uniqid = CardUtility.GetUniqIDFromBuddyID(copy_deck.buddys[i].buddyid);

                if (uniqid != 0)
                {
                    // A mapped buddy whose id has no csv data is skipped, and its slot stays 0.
                    BuddyCsvData buddyCsvData = TSingleton<BuddyDataContainer>.I.getBuddyCsvData(copy_deck.buddys[i].buddyid);

                    if (buddyCsvData == null)
                    {
                        continue;
                    }

                    //変換前がID０でなければ代入
                    editDeck.buddy_uniqid[i] = uniqid;
                }
            }
        }

        //混沌の器
        if (copy_deck.sphrs != null)
        {
            // A sphere is kept only when its id maps to a uniq id, csv data exists for it, and
            // isEquipLimit returns true for this deck's type; otherwise its slot stays 0.
            for (int i = 0; i < Const.DECK_SPHR_MAX; i++)
            {
                long uniqid = CardUtility.GetUniqIDFromSphrID(copy_deck.sphrs[i].sphrid);

                if (uniqid != 0)
                {
                    // コピー先にも同じ混沌の器があるか チェック
                    SphrCsvData data = TSingleton<SphrContainer>.I.getData(copy_deck.sphrs[i].sphrid);

                    if (data == null)
                    {
                        continue;
                    }

                    // アルトリア装備制限
                    if (!data.isEquipLimit((ARTHUR_TYPE)editDeck.arthur_type))
                    {
                        // Spheres that isEquipLimit rejects for the destination type are skipped,
                        // not moved to another slot.
                        continue;
                    }

                    //変換前がID０でなければ代入
                    editDeck.sphr_uniqid[i] = uniqid;
                }
            }
        }

        //完了しました
        TSingleton<DialogMgr>.I.openBeltDialog(StrTable.format(StrTable.MAIN_ID.DECK, 11, 0), null, null, null);
        // Copy mode ends without a fade, and the inventory opens on the result. CopyDeckInfo is cleared
        // last, so OnEdit still sees another player's copy as in progress.
        OnEndCopySelect(false);
        OnEdit();
        TSingleton<GameMgr>.I.CopyDeckInfo = null;
    }

    /// <summary>
    /// Copy inside this scene: the deck selected now is the source, and the destination is the one
    /// recorded by OnStartCopySelect. When both are the same deck nothing is copied, but the dialog
    /// still shows and copy mode ends with a fade.
    /// </summary>
    public void OnDecide()
    {
        //retu_unlockされてなかったらエラーを返す
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }

        //コピー中ではなかったら処理しない
        if (!IsDeckCopying())
        {
            return;
        }

        // The destination comes from m_copy_dest_data, not from the current DeckSl selection.
        editDeck = this.GetDeckInfo(m_copy_dest_data.arthur_type, m_copy_dest_data.deck_index);
        if (editDeck == null)
        {
            editDeck = DeckUtility.CreateNewDeckInfo(m_copy_dest_data.arthur_type, m_copy_dest_data.deck_index);
        }
        // デッキ情報表示にデッキをセット
        TSceneBaseBehaviourSingleton<DeckSl>.I.SetActiveDeck(editDeck);

        AddEditedDeckList(editDeck);            // 編集デッキに加える

        // Copying runs only when the selected type or index differs from the destination.
        if (TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType != m_copy_dest_data.arthur_type || TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex != m_copy_dest_data.deck_index)
        {
            //コピー元のデッキの情報を参照する
            DeckInfo copyDeckInfo = this.GetDeckInfo(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex);
            if (copyDeckInfo == null)
            {
                copyDeckInfo = DeckUtility.CreateNewDeckInfo(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex);
            }

            //デッキリーダーをセット
            editDeck.leader_card_idx = copyDeckInfo.leader_card_idx;

            //デッキのカードをセット
            editDeck.card_uniqid = new long[(int)Const.DECK_CARD_MAX];
            // Source cards are copied index by index into a fresh DECK_CARD_MAX array; a null
            // source leaves every slot 0.
            if (copyDeckInfo.card_uniqid != null)
            {
                for (int i = 0; i < copyDeckInfo.card_uniqid.Length; i++) editDeck.card_uniqid[i] = copyDeckInfo.card_uniqid[i];
            }

            //サポートデッキのカードをセット
            editDeck.support_card_uniqid = new long[(int)Const.SUPPORT_DECK_CARD_MAX];
            if (copyDeckInfo.support_card_uniqid != null)
            {
                // Slot info is taken for the destination deck's type, not the source's.
                SupportCardSlotInfo slotInfo = TSingleton<CardMgr>.I.cardshow_data.getSupportCardSlotInfo((ARTHUR_TYPE)editDeck.arthur_type);
                int slotNum = (slotInfo != null) ? slotInfo.unlock_slot_num : (int)0;
                // The count is the smaller of the source length and the destination's unlocked
                // slots: a source of 4 with 2 unlocked copies the first 2 and leaves the rest 0.
                int minNum = (copyDeckInfo.support_card_uniqid.Length < slotNum) ? copyDeckInfo.support_card_uniqid.Length : slotNum;

                for (int i = 0; i < minNum; i++)
                {
                    editDeck.support_card_uniqid[i] = copyDeckInfo.support_card_uniqid[i];
                }
            }

            // 現在のブースト中アルトリア取得
            List<Tuple> checks = TSingleton<GameMgr>.I.IsBurstArthurChecks();

            //バディデッキをセット
            editDeck.buddy_uniqid = new long[(int)Const.DECK_BUDDY_MAX];
            // Buddies are copied only when the destination type's entry in checks has Item2 true;
            // otherwise the fresh array stays all 0.
            if (checks[editDeck.arthur_type - 1].Item2 && copyDeckInfo.buddy_uniqid != null)
            {
                for (int i = 0; i < copyDeckInfo.buddy_uniqid.Length; i++)
                {
                    editDeck.buddy_uniqid[i] = 0;

                    // Each id is looked up again with GetBuddyInfo and written as info.uniqid; ids
                    // that do not resolve leave 0.
                    proto.BuddyInfo info = TSingleton<CardMgr>.I.GetBuddyInfo(copyDeckInfo.buddy_uniqid[i]);
                    if (info == null)
                    {
                        continue;
                    }

                    editDeck.buddy_uniqid[i] = info.uniqid;
                }
            }

            //混沌の器
            editDeck.sphr_uniqid = new long[(int)Const.DECK_SPHR_MAX];
            if (copyDeckInfo.sphr_uniqid != null)
            {
                // 混沌の器情報生成
                for (int i = 0; i < copyDeckInfo.sphr_uniqid.Length; i++)
                {
                    editDeck.sphr_uniqid[i] = 0;

                    // A sphere is kept only when its info resolves, csv data exists, and
                    // isEquipLimit allows it for the destination type.
                    proto.SphrInfo info = TSingleton<CardMgr>.I.GetSphereInfo(copyDeckInfo.sphr_uniqid[i]);
                    if (info == null)
                    {
                        continue;
                    }

                    // コピー先にも同じ混沌の器があるか チェック
                    SphrCsvData data = TSingleton<SphrContainer>.I.getData(info.sphrid);
                    if (data == null)
                    {
                        continue;
                    }

                    // アルトリア装備制限
                    if (!data.isEquipLimit((ARTHUR_TYPE)editDeck.arthur_type))
                    {
                        continue;
                    }

                    editDeck.sphr_uniqid[i] = info.uniqid;
                }
            }
        }

        //「デッキ情報をコピーしました。」
        TSingleton<DialogMgr>.I.openBeltDialog(StrTable.format(StrTable.MAIN_ID.DECK, 11, 0), null, null, null);
        OnEndCopySelect(true);	// 暗転演出にするか
    }

    /// <summary>
    /// Opens the auto-edit window for the selected type and deck. The tutorial script is resumed
    /// even when the type turns out to be locked.
    /// </summary>
    public void OpenDeckAutoEditWindow(DeckUtility.DECK_KIND kind)
    {
        // 操作
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        // The setting last used for this type (null on first use) is passed in, and the result
        // comes back through OnCreateRecommendDeck.
        RestartScript();

        // アーサー制限解除に到達しているかどうか
        if (!decksl.IsUnlockArthur(decksl.SelectedArthurType))
        {
            DeckUtility.OpenLockArthurError();
            return;
        }

        // カード編成ウインドウを開く
        DeckUtility.OpenDeckAutoEditWindow(decksl.SelectedArthurType, kind, decksl.SelectedDeckIndex, OnCreateRecommendDeck, m_auto_edit_descs[(int)decksl.SelectedArthurType - 1]);
    }


    /// <param name="kind"></param>
    /// <param name="no"></param>
    /// <param name="desc"></param>
    private void OnCreateRecommendDeck(DeckUtility.DECK_KIND kind, int no, DeckUtility.AutoEditDesc desc)
    {
        // 操作
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        // 記憶しておく
        if (desc != null)
        {
            // A non-null desc replaces the remembered setting for the selected type, so the next
            // auto-edit window starts from it.
            m_auto_edit_descs[(int)decksl.SelectedArthurType - 1] = desc;
        }

        // 編集対象のデッキを取得
        editDeck = GetDeckInfo(decksl.SelectedArthurType, no);
        // The target deck is index no of the selected type, which need not be the DeckSl
        // selection.
        if (editDeck == null)
        {
            editDeck = DeckUtility.CreateNewDeckInfo(decksl.SelectedArthurType, no);
        }

        // デッキ作成
        DeckUtility.CreateRecommendDeck(ref editDeck, kind, decksl.SelectedArthurType, desc);

        // CreateRecommendDeck takes editDeck by ref and may replace it, so registration and
        // SetActiveDeck use the reference it leaves.
        AddEditedDeckList(editDeck);            // 編集デッキに加える

        // デッキ情報表示にデッキをセット
        decksl.SetActiveDeck(editDeck);

        // スキル発揮パラメータ・バフデバフパネルリスト事前生成
        this.CacheSkillParameterAllDeck(()=>
        {
            // The display is redrawn only after the skill parameter cache for all decks has
            // finished.
            UpdateDisplay();
        });

        //自動クエストガイド
        if (TSingleton<QuestGuideMgr>.I.HasGuide(1) && Deck.I != null && Deck.I.isEditDeckChanged)
        {
            // Reached only when guide 1 exists and isEditDeckChanged is true, that is, when
            // CardMgr reports a changed deck in the edit list.
            TSingleton<QuestGuideMgr>.I.SetupGuide(1);
        }
    }

    /// <summary>
    /// Records the current selection as the copy destination. With a NULL type or a -1 index, copy
    /// mode is not entered and no UI changes; otherwise the title, menu buttons and side and back
    /// buttons switch to copy mode.
    /// </summary>
    public void OnStartCopySelect()
    {
        m_copy_dest_data.clear();
        m_copy_dest_data.arthur_type = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType;
        m_copy_dest_data.deck_index = TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex;
        if (m_copy_dest_data.isValid() == false)
        {
            return;
        }

        menu.Menu.I.getMenuTitle.SetTitle(menu.Title.DeckCopy);
        menu.Menu.I.CloseMenuBtn();

        DeckSideBtn.I.setMode(DeckSideBtn.MODE.DECK_COPY);
        DeckBackBtn.I.setMode(DeckBackBtn.MODE.BACK_COPY);

        TSceneBaseBehaviourSingleton<DeckSl>.I.OnStartCopySelect();
    }

    /// <summary>
    /// Restores the title, menu buttons and button modes set by OnStartCopySelect; is_fade is
    /// passed unchanged to DeckSl.
    /// </summary>
    public void OnEndCopySelect(bool is_fade = true)
    {
        menu.Menu.I.getMenuTitle.SetPrevTitle();
        menu.Menu.I.OpenMenuBtn();

        DeckSideBtn.I.setMode(DeckSideBtn.MODE.DECK_SWITCH);
        DeckBackBtn.I.setMode((DeckBackBtn.MODE)(TSingleton<SimpleSceneMgr>.I.isStack() ? 1 : 0));

        TSceneBaseBehaviourSingleton<DeckSl>.I.OnEndCopySelect(is_fade);
    }

    #endregion

    // ================================================================================================

    public void OnBack()
    {
        if (!IsExitDeckScene())
        {
            return;
        }

        // The deck list's selection is applied after the checks pass and before any scene change.
        TSceneBaseBehaviourSingleton<DeckSl>.I.ApplySelectData();

        // With a scene stack, the deck screen returns to the previous scene. For scene ids 28, 29
        // and 39, when GameMgr.TeamBattleSceneTransition is set, it pops without a transition and goes straight into
        // battle.
        if (TSingleton<SimpleSceneMgr>.I.isStack())
        {
            switch (TSingleton<SimpleSceneMgr>.I.peekStack())
            {
                case 28: // 2016/02/23 あくせさり・ぶー001-002 再強化時バトル準備追加
                case 29:
                case 39:
                    {
                        if (TSingleton<GameMgr>.I.TeamBattleSceneTransition != null)
                        {
                            TSingleton<SimpleSceneMgr>.I.pop(false); // BgGear02 シーンに戻ってからBgBattle04 シーンに入る。バトル準備を行う。
                            TSingleton<GameMgr>.I.ChangeBattleScene(true);
                        }
                        else
                        {
                            TSingleton<SimpleSceneMgr>.I.pop(true);
                        }
                    }
                    break;
                default:
                    {
                        TSingleton<SimpleSceneMgr>.I.pop(true);
                    }
                    break;
            }
        }
        else
        {
            // Without a scene stack the deck screen always moves to SCENE_HOME.
            TSingleton<SimpleSceneMgr>.I.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0);
        }
    }

    /// <summary>
    /// Back in copy mode ends the copy with the default fade.
    /// </summary>
    public void OnBackCopy()
    {
        OnEndCopySelect();
    }

    //--------------------------------------------------

    /// <param name="arg"></param>
    /// <param name="arg2"></param>
    void OnCardDeckSet(proto.CardDeckSetReceiveData arg, CommonReceiveData arg2)
    {
        // Reply to the deck send started in OnBeforeSceneChange. On an error the dialog shows and
        // the held scene change is not replayed.
        if (arg2.res_code != 0)
        {
            TSingleton<DialogMgr>.I.openErrorDialogDefault(ref arg2, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // The hook is removed first, so replaying the held change is not intercepted and sent
        // again.
        TSingleton<SimpleSceneMgr>.I.before_change_scene_callback -= this.OnBeforeSceneChange;
        // Replays the change stored by OnBeforeSceneChange; the last argument is false only when
        // the target is SCENE_CHAT_EDIT.
        TSingleton<SimpleSceneMgr>.I.setNextSceneID(
            nextSceneID, nextPageID, nextPageData, nextRendition, true, null,
            nextSceneID != (int)SCENE_ID.SCENE_CHAT_EDIT);
    }

    /// <summary>
    /// Writes the inventory selection into editDeck for the current inventory mode. Each mode pads
    /// settings.selectedList with empty entries up to its slot maximum before selectUniqIDList is
    /// read. For example, 12 chosen cards with a maximum of 15 gets 3 empty entries, so the stored
    /// array has the full slot length.
    /// </summary>
    private void _OnDecisionInventory()
    {
        // モードによって表示方法を変更
        CardInventorySettings settings = TSingleton<CardInventorySettings>.I;
        // Each case pads the selection to its maximum and then writes selectUniqIDList into the
        // matching array of editDeck.
        switch (settings.invenKind)
        {
            case InventoryStateKind.DeckEdit:
            case InventoryStateKind.DeckOneEdit:
                //編集リストにデッキ編集時の情報を代入する
                {
                    int iRestNum = Const.DECK_CARD_MAX - settings.selectedList.Count;

                    if (iRestNum > 0)
                    {
                        for (int i = 0; i < iRestNum; i++)
                        {
                            settings.selectedList.Add(new CardInventorySettings.SelectedData());
                        }
                    }
                }
                {
                    // After the deck cards are written, any support entry equal to a deck card is
                    // set to 0, first match only per deck card: deck [5, 7, 0] with support [7, 9]
                    // leaves support [0, 9].
                    editDeck.card_uniqid = settings.selectUniqIDList;
                    // 重複しているサポートカードを外す
                    for (int i = 0; i < editDeck.card_uniqid.Length; i++)
                    {
                        for (int j = 0; j < editDeck.support_card_uniqid.Length; j++)
                        {
                            if (editDeck.support_card_uniqid[j] == editDeck.card_uniqid[i])
                            {
                                editDeck.support_card_uniqid[j] = 0;
                                break;
                            }
                        }
                    }
                }
                break;
            case InventoryStateKind.SupportDeckEdit:
            case InventoryStateKind.SupportDeckOneEdit:
                //編集リストにサポートデッキ編集時の情報を代入する
                {
                    int iRestNum = Const.SUPPORT_DECK_CARD_MAX - settings.selectedList.Count;

                    if (iRestNum > 0)
                    {
                        for (int i = 0; i < iRestNum; i++)
                        {
                            settings.selectedList.Add(new CardInventorySettings.SelectedData());
                        }
                    }
                }
                {
                    // The reverse rule: a support pick wins, and the matching deck card is set to
                    // 0.
                    editDeck.support_card_uniqid = settings.selectUniqIDList;
                    // 重複しているカードを外す
                    for (int i = 0; i < editDeck.support_card_uniqid.Length; i++)
                    {
                        for (int j = 0; j < editDeck.card_uniqid.Length; j++)
                        {
                            if (editDeck.card_uniqid[j] == editDeck.support_card_uniqid[i])
                            {
                                editDeck.card_uniqid[j] = 0;
                                break;
                            }
                        }
                    }
                }
                break;
            // Buddy picks are written without any cross-check against the other groups.
            case InventoryStateKind.BuddyDeckOneEdit:
            case InventoryStateKind.BuddyDeckEdit:
                {
                    // 全体のバディ
                    int iRestNum = Const.DECK_BUDDY_MAX - settings.selectedList.Count;

                    if (iRestNum > 0)
                    {
                        for (int i = 0; i < iRestNum; i++)
                        {
                            settings.selectedList.Add(new CardInventorySettings.SelectedData());
                        }
                    }
                }
                {
                    //バディのセット
                    editDeck.buddy_uniqid = settings.selectUniqIDList;
                }
                break;
            // One-slot sphere edits write the padded selection without the CHALICE reordering done
            // for full sphere edits.
            case InventoryStateKind.SphereDeckOneEdit:
                {
                    int iRestNum = Const.DECK_SPHR_MAX - settings.selectedList.Count;

                    if (iRestNum > 0)
                    {
                        for (int i = 0; i < iRestNum; i++)
                        {
                            settings.selectedList.Add(new CardInventorySettings.SelectedData());
                        }
                    }
                }
                {
                    //混沌の器のセット
                    editDeck.sphr_uniqid = settings.selectUniqIDList;
                }
                break;
            case InventoryStateKind.SphereDeckEdit:
                {
                    // The first CHALICE sphere found is moved to position 0 and the others keep
                    // their order: [A, C, B] with C a chalice becomes [C, A, B]. Zero ids are
                    // skipped.
                    for (int i = 0; i < settings.selectedList.Count; i++)
                    {
                        if (settings.selectedList[i].uniqID == 0)
                        {
                            continue;
                        }

                        proto.SphrInfo info = TSingleton<CardMgr>.I.GetSphereInfo(settings.selectedList[i].uniqID);
                        SphrCsvData data = TSingleton<SphrContainer>.I.getData(info.sphrid);
                        if (data != null && data.type == SPHR_TYPE.CHALICE)
                        {
                            // Reorder
                            CardInventorySettings.SelectedData selected = settings.selectedList[i];
                            settings.selectedList.Remove(selected);
                            settings.selectedList.Insert(0, selected);
                            break;
                        }
                    }
                }
                {
                    int iRestNum = Const.DECK_SPHR_MAX - settings.selectedList.Count;

                    if (iRestNum > 0)
                    {
                        for (int i = 0; i < iRestNum; i++)
                        {
                            settings.selectedList.Add(new CardInventorySettings.SelectedData());
                        }
                    }
                }
                {
                    //混沌の器のセット
                    editDeck.sphr_uniqid = settings.selectUniqIDList;
                }
                break;
        }

        // After the write-back the selection is cleared, the battle plugin's check data is reset
        // and it is given the updated deck, then the inventory closes and the display is redrawn.
        settings.ClearSelectedIDList();
        battle.BattlePluginMgr.I.clearDeckCheckData();
        battle.BattlePluginMgr.I.UserSetForSetPlayerDeck(editDeck);
        CloseInventory();
        UpdateDisplay();
    }

    /// <summary>
    /// Decision from the inventory. CardMoveSelect and repeated decisions are ignored. Deck and
    /// support edits are checked for overlap with the other group of editDeck before committing;
    /// sphere and buddy edits commit directly.
    /// </summary>
    void OnDecisionInventory()
    {
        if (cardInventory.currentKind == InventoryStateKind.CardMoveSelect)
        {
            return;
        }
        // After CloseInventory sets the flag, further decision events are ignored until the
        // inventory opens again.
        if (isDecisionInventory) return;

        // モードによって表示方法を変更
        CardInventorySettings settings = TSingleton<CardInventorySettings>.I;

        //デッキチェック
        {
            bool isErrCheck = false;
            // isErrCheck becomes true on the first selected id that the other group already uses.
            switch (settings.invenKind)
            {
                case InventoryStateKind.DeckEdit:
                case InventoryStateKind.DeckOneEdit:
                    {
                        // サポートデッキとのかぶり
                        for (int i = 0; i < settings.selectedList.Count; i++)
                        {
                            long uniqid = settings.selectedList[i].uniqID;

                            // Ids of 0 or below are empty slots and are never treated as overlaps.
                            if (uniqid <= 0)
                            {
                                continue;
                            }

                            if (DeckUtility.IsUseCardFromSupportDeck(uniqid, editDeck))
                            {
                                isErrCheck = true;
                                break;
                            }
                        }
                    }
                    break;
                case InventoryStateKind.SupportDeckEdit:
                case InventoryStateKind.SupportDeckOneEdit:
                    {
                        // デッキとのかぶり
                        for (int i = 0; i < settings.selectedList.Count; i++)
                        {
                            long uniqid = settings.selectedList[i].uniqID;

                            if (uniqid <= 0)
                            {
                                continue;
                            }

                            if (DeckUtility.IsUseCardFromDeck(uniqid, editDeck))
                            {
                                isErrCheck = true;
                                break;
                            }
                        }
                    }
                    break;
                case InventoryStateKind.SphereDeckOneEdit:
                case InventoryStateKind.SphereDeckEdit:
                    break;
                case InventoryStateKind.BuddyDeckOneEdit:
                case InventoryStateKind.BuddyDeckEdit:
                    break;
            }
            // On an overlap the decision is not applied here; the confirm window decides, and the
            // method returns.
            if (isErrCheck == true)
            {
                // ウインドウ起動
                ScreenEffectMgr.I.createWall();
                UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
                {
                    if (obj == null) { ScreenEffectMgr.I.clearCreateWall(); return; }

                    var wnd = obj.GetComponent<ui.cmn.CmnWindow02>();
                    // The left button commits anyway; _OnDecisionInventory then removes the
                    // clashing entries from the other group.
                    wnd.onLeftButtonFunc += () =>
                    {
                        _OnDecisionInventory();
                        wnd.Close();
                    };
                    wnd.onRightButtonFunc += () =>
                    {
                        // For one-slot edits, the tapped card (settings.nowSelectedDeckCardUniqueID) is selected again
                        // with cardid 0 so the conflicting pick is undone. Full edits leave the
                        // selection as it is.
                        switch (settings.invenKind)
                        {
                            case InventoryStateKind.DeckOneEdit:
                            case InventoryStateKind.SupportDeckOneEdit:
                                long uniqId = settings.nowSelectedDeckCardUniqueID;
                                settings.CardSelectProcess(new CardIDPair()
                                {
                                    uniqid = uniqId,
                                    cardid = 0,
                                });
                                this.cardInventory.UpdateInventory();
                                break;
                        }

                        wnd.Close();
                    };
                    wnd.endedOpenAnimationFunc += () => { ScreenEffectMgr.I.clearCreateWall(); };
                    wnd.endedCloseAnimationFunc += () => { Destroy(obj); };
                    wnd.gameObject.SetActive(false);

                    // テキストとボタン
                    wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.DECK, 331, 0));
                    // The body text depends on the group; other kinds never reach this window,
                    // because isErrCheck stays false for them.
                    switch (settings.invenKind)
                    {
                        case InventoryStateKind.DeckEdit:
                        case InventoryStateKind.DeckOneEdit:
                            wnd.SetBodyText(StrTable.format(StrTable.MAIN_ID.DECK, 331, 1));
                            break;
                        case InventoryStateKind.SupportDeckEdit:
                        case InventoryStateKind.SupportDeckOneEdit:
                            wnd.SetBodyText(StrTable.format(StrTable.MAIN_ID.DECK, 331, 2));
                            break;
                    }
                    wnd.SetLeftButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 0));
                    wnd.SetRightButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 10));
                    wnd.Open();
                }, null);
                return;
            }
        }

        //決定処理
        _OnDecisionInventory();
    }

    /// <summary>
    /// Backing out of the inventory discards the selection; editDeck stays as it was before the
    /// inventory opened.
    /// </summary>
    void OnBackInventory()
    {
        CloseInventory();
    }

    /// <summary>
    /// Reverses OpenInventoryImpl: closes the inventory, reopens the deck screen, restores the deck
    /// menu callbacks, marks the decision as handled, and clears the open flag.
    /// </summary>
    void CloseInventory()
    {
        cardInventory.Close();
        Open();
        SetDeckMenuEvents();
        isDecisionInventory = true;
        IsOpenInventory = false;
    }

    /// <summary>
    /// Rental decks are added first and deck_info last, so when deck_info has the same type and
    /// index as a rental deck, its entry wins.
    /// </summary>
    void OnChangeRentalDeck(proto.DeckInfo deck_info, proto.DeckInfo[] rental_deck_infos)
    {
        AddEditedDeckList(rental_deck_infos);
        AddEditedDeckList(deck_info);
        UpdateDisplay();
    }

    #region EditedDeckList

    /// <param name="deck_info"></param>
    void AddEditedDeckList(proto.DeckInfo deck_info)
    {
        // Null is ignored; otherwise an entry with the same arthur_type and idx is replaced by
        // this reference, or the deck is appended.
        if (deck_info == null) return;

        // The key is the (arthur_type, idx) pair, so each pair appears once and the latest
        // reference wins.
        int idx = editedDeckList.FindIndex(delegate (proto.DeckInfo v) { return v.arthur_type == deck_info.arthur_type && v.idx == deck_info.idx; });

        if (idx != -1)
        {
            editedDeckList[idx] = deck_info;
        }
        else
        {
            editedDeckList.Add(deck_info);
        }
    }

    /// <param name="deck_infos"></param>
    void AddEditedDeckList(proto.DeckInfo[] deck_infos)
    {
        // A null array is ignored; each element goes through the single-deck version, so null
        // elements are skipped too.
        if (deck_infos == null) return;

        foreach (proto.DeckInfo deck_info in deck_infos)
        {
            AddEditedDeckList(deck_info);
        }
    }

    /// <param name="arthur_type"></param>
    /// <param name="deck_idx"></param>
    /// <returns></returns>
    proto.DeckInfo GetDeckInfo(ARTHUR_TYPE arthur_type, int deck_idx)
    {
        // The edit list is searched first, with both values compared as sbyte.
        proto.DeckInfo deck_info = editedDeckList.FirstOrDefault(e => e.arthur_type == (sbyte)arthur_type && e.idx == (sbyte)deck_idx);
        // When the deck is not in the list, CardMgr's deck is cloned but not added to the list;
        // callers that edit it register it through AddEditedDeckList.
        if (deck_info == null)
        {
            deck_info = TSingleton<CardMgr>.I.GetDeckInfo((sbyte)arthur_type, (sbyte)deck_idx);
            deck_info = DeckUtility.CloneDeckInfo(deck_info);
        }
        return deck_info;
    }

    /// <summary>
    /// Exit checks, in order: copy mode inside this scene blocks with an error; then CheckDeckError
    /// validates the whole edit list; then, only when the selected type is unlocked, its deck must
    /// exist and, if its checks entry has Item2 true, its buddy deck must have a leader. The first
    /// failure shows its dialog and returns false.
    /// </summary>
    bool IsExitDeckScene()
    {
        //コピー中は処理しない
        if (IsDeckCopying())
        {
            DeckUtility.OpenCopyingError();
            return false;
        }

        if (!CheckDeckError())
        {
            return false;
        }

        //リーダーが設定されているかどうか
        if (TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType))
        {
            DeckInfo deckInfo = this.GetDeckInfo(TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.I.SelectedDeckIndex);
            if (deckInfo == null)
            {
                DeckUtility.OpenNotCardOfAllError();
                return false;
            }

            // ブーストアルトリアが設定されているか
            // 現在のブースト中アルトリア取得
            List<Tuple> checks = TSingleton<GameMgr>.I.IsBurstArthurChecks();

            if (checks[deckInfo.arthur_type - 1].Item2 && DeckChecker.IsBuddyDeckThereLeader(deckInfo) == false)
            {
                DeckUtility.OpenNotBuddyDeckThereLeaderError();
                return false;
            }
        }
        return true;
    }

    #endregion
    #region Copy

    /// <summary>
    /// True only for a copy inside this scene; another player's copy is reported by
    /// IsAtherPlayerDeckCopying.
    /// </summary>
    public bool IsDeckCopying()
    {
        return m_copy_dest_data.isValid();
    }

    /// <summary>
    /// False when the GameMgr singleton is null, so callers need not check it.
    /// </summary>
    public bool IsAtherPlayerDeckCopying()
    {
        return TSingleton<GameMgr>.I != null && TSingleton<GameMgr>.I.CopyDeckInfo != null;
    }

    /// <summary>
    /// Check DeckSl runs before changing type. A locked type or any copy mode passes without
    /// checks; otherwise the selected deck must have all its cards, no repeated chara card IDs, and
    /// a buddy leader when its checks entry has Item2 true.
    /// </summary>
    bool CheckChangeableArthur()
    {
        var decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        // 解放トグルが解除されているか
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(decksl.SelectedArthurType))
        {
            return true;
        }

        // コピー中か
        if (IsDeckCopying() || IsAtherPlayerDeckCopying())
        {
            return true;
        }

        DeckInfo deck_info = GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        if (deck_info == null || !DeckChecker.HasCardOfAll(deck_info))
        {
            DeckUtility.OpenNotCardOfAllError();
            return false;
        }

        if (DeckChecker.IsCharaCardIDInCards(DeckUtility.GetDeckCardInfoArray(deck_info)))
        {
            DeckUtility.OpenSameCardIDInCardsError();
            return false;
        }

        // 現在のブースト中アルトリア取得
        List<Tuple> checks = TSingleton<GameMgr>.I.IsBurstArthurChecks();

        if (checks[deck_info.arthur_type - 1].Item2 && DeckChecker.IsBuddyDeckThereLeader(deck_info) == false)
        {
            DeckUtility.OpenNotBuddyDeckThereLeaderError();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same gating as CheckChangeableArthur, but only rental decks are checked, for full cards and
    /// the buddy leader rule, without the repeated chara card check.
    /// </summary>
    bool CheckChangeableDeck()
    {
        var decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        // 解放トグルが解除されているか
        if (!TSceneBaseBehaviourSingleton<DeckSl>.I.IsUnlockArthur(decksl.SelectedArthurType))
        {
            return true;
        }

        // コピー中か
        if (IsDeckCopying() || IsAtherPlayerDeckCopying())
        {
            return true;
        }

        DeckInfo deck_info = this.GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        if (deck_info == null)
        {
            return true;
        }

        // is_rental 0 marks a non-rental deck, which passes at once.
        if (deck_info.is_rental == 0)
        {
            // レンタルデッキではないのでチェックしない
            return true;
        }

        if (!DeckChecker.HasCardOfAll(deck_info))
        {
            DeckUtility.OpenNotCardOfAllError();
            return false;
        }

        // 現在のブースト中アルトリア取得
        List<Tuple> checks = TSingleton<GameMgr>.I.IsBurstArthurChecks();

        if (checks[deck_info.arthur_type - 1].Item2 && DeckChecker.IsBuddyDeckThereLeader(deck_info) == false)
        {
            DeckUtility.OpenNotBuddyDeckThereLeaderError();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Validates the whole edit list, not just the selected deck: rental deck rules, rental buddy
    /// rules and card counts across all decks, then repeated chara cards and sphere compatibility
    /// deck by deck. The first failure shows its dialog and returns false.
    /// </summary>
    bool CheckDeckError()
    {
        // 編集デッキの内容をチェック（4つのアルトリア常駐）
        if (DeckChecker.IsCorrectRentalDeck(editedDeckList.ToArray()) == false)
        {
            DeckUtility.OpenNotCorrectRentalDeckError();
            return false;
        }

        // 編集デッキの内容をチェック(レンタルデッキの設定にサーヴァントが微妙に駄目、ぐだが４体な状況防止)
        if (!DeckChecker.IsCorrectRentalBuddyDeck(editedDeckList.ToArray()))
        {
            DeckUtility.OpenNotCorrectRentalBuddyDeckError();
            return false;
        }

        // カード枚数が足りているかどうか
        if (!DeckChecker.HasCardOfAllArray(editedDeckList.ToArray()))
        {
            DeckUtility.OpenNotCardOfAllError();
            return false;
        }

        foreach (DeckInfo deck_info in editedDeckList)
        {
            // キャラクターカードの組み合わせが同じカードがないかどうか
            if (DeckChecker.IsCharaCardIDInCards(DeckUtility.GetDeckCardInfoArray(deck_info)))
            {
                DeckUtility.OpenSameCardIDInCardsError();
                return false;
            }

            //混沌の器の制限
            int iResult = DeckChecker.IsSphereDeckCompatible(DeckUtility.GetDeckSphereInfoArray(deck_info));
            // A negative result from IsSphereDeckCompatible is passed unchanged to
            // OpenSphereDeckError, which picks the message.
            if (iResult < 0)
            {
                DeckUtility.OpenSphereDeckError(iResult);
                return false;
            }
        }

        return true;
    }

    #endregion

    //--------------------------------------------------

    /// <summary>
    /// 編集したデッキをサーバデータに保存する
    /// </summary>
    public void OnEditDeckDataSend(Action<bool> recv_callback)
    {
        // デッキを編集していたならば、デッキセットを行う
        if (editedDeckList.Count != 0 && !TSingleton<CardMgr>.I.CardDeckSetSend(editedDeckList.ToArray()))
        {
            // Reached when the list is not empty and CardDeckSetSend returns false; the callback
            // gets true and no reply handler is registered.
            if (recv_callback != null)
            {
                recv_callback(true);
            }
            return;
        }

        // With an empty list no request is made, yet this handler is still registered. It reports
        // res_code 0 as success, and on failure it shows an error dialog that goes to the title.
        TSingleton<CardMgr>.I.OnCardDeckSetFunc += (arg, arg2) =>
        {
            bool is_ok = arg2.res_code == 0;
            if (!is_ok)
            {
                TSingleton<DialogMgr>.I.openErrorDialogDefault(ref arg2, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }

            if (recv_callback != null)
            {
                recv_callback(is_ok);
            }
        };
        // The scene-change hook is removed here, so the following scene change is not held for a
        // second send.
        TSingleton<SimpleSceneMgr>.I.before_change_scene_callback -= this.OnBeforeSceneChange;
    }

    /// <summary>
    /// Returning true lets the scene change go ahead and false stops it. Moving to the title
    /// unhooks and allows it, and failing exit checks block it. If a send starts, the target is
    /// stored and the change is held until OnCardDeckSet replays it: leaving for SCENE_HOME with 2
    /// edited decks sends both, returns false, and moves on only after a reply with res_code 0.
    /// </summary>
    private bool OnBeforeSceneChange(int next_scene_id, int next_page_id, long next_page_data, SimpleSceneMgr.RENDITION rendition)
    {
        // モジュールリセット時の処理
        if (next_scene_id == (int)SCENE_ID.SCENE_TITLE)
        {
            TSingleton<SimpleSceneMgr>.I.before_change_scene_callback -= this.OnBeforeSceneChange;
            return true;
        }

        //撤退処理
        if (IsExitDeckScene() == false)
        {
            return false;
        }

        if (editedDeckList.Count != 0)
        {
            // With an empty list isDeckDataSend stays false and the change is allowed without
            // sending.
            this.isDeckDataSend = TSingleton<CardMgr>.I.CardDeckSetSend(editedDeckList.ToArray());
        }

        // デッキの送信リクエスト
        if (!this.isDeckDataSend)
        {
            return true;
        }

        // The reply handler must be registered before the target is stored and the change blocked,
        // so the replay has a handler.
        TSingleton<CardMgr>.I.OnCardDeckSetFunc += this.OnCardDeckSet;
        this.isDeckDataSend = false;

        this.nextSceneID = next_scene_id;
        this.nextPageID = next_page_id;
        this.nextPageData = next_page_data;
        this.nextRendition = rendition;

        return false;
    }

    /// <summary>
    /// Target of a scene change held while the deck send is pending; written by OnBeforeSceneChange
    /// and read only by OnCardDeckSet.
    /// </summary>
    private int nextSceneID;
    private int nextPageID;
    private long nextPageData;
    private SimpleSceneMgr.RENDITION nextRendition;

    // ================================================================================================

    #region Menu

    void SetDeckMenuEvents()
    {
        // While the deck screen is shown, opening the menu closes DeckSl's current menu UI, and
        // closing the menu reopens it.
        menu.Menu.I.onMenuOpenCallback = TSceneBaseBehaviourSingleton<DeckSl>.I.CurrentMenuUI.CloseMenuUI;
        menu.Menu.I.onMenuCloseCallback = TSceneBaseBehaviourSingleton<DeckSl>.I.CurrentMenuUI.OpenMenuUI;
    }

    void SetInventoryMenuEvents()
    {
        // The same pairing for the inventory; CloseInventory switches back with SetDeckMenuEvents.
        menu.Menu.I.onMenuOpenCallback = cardInventory.CloseInventoryMenu;
        menu.Menu.I.onMenuCloseCallback = cardInventory.OpenInventoryMenu;
    }

    /// <summary>
    /// Clears the menu callbacks this scene set. PretreatScene also sets it as the menu's
    /// scene-change callback, so a menu scene change clears them, that callback included.
    /// </summary>
    void ResetMainMenuEvents()
    {
        // Skipped when the menu singleton no longer exists, as can happen during OnDestroy.
        if (menu.Menu.I == null)
        {
            return;
        }

        menu.Menu.I.onMenuOpenCallback = null;
        menu.Menu.I.onMenuCloseCallback = null;
        menu.Menu.I.onMenuChanegSceneCallback = null;
    }
    #endregion

    #region Script

    /// <summary>
    /// Resumes the tutorial script paused by its ScriptPause signal; it does nothing when there is
    /// no script.
    /// </summary>
    void RestartScript()
    {
        if (deckEditScriptor != null)
        {
            deckEditScriptor.pause(false);
        }
    }

    #endregion

    /*__________________________________________________________________________________________*/

    public proto.DeckInfo GetEditDeckInfo()
    {
        // Returns null when DeckSl is missing; otherwise it finds, activates and registers the
        // selected deck as OnEdit does, and returns it, which also makes it editDeck.
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        if (decksl == null)
        {
            return null;
        }

        // 編集対象のデッキを取得
        editDeck = this.GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        if (editDeck == null)
        {
            // なければ、新規生成して編集リストにコピー
            editDeck = DeckUtility.CreateNewDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        }

        // デッキ情報表示にデッキをセット（装備チェックの為）
        decksl.SetActiveDeck(editDeck);

        AddEditedDeckList(editDeck);            // 編集デッキに加える

        return editDeck;
    }

    /// <summary>
    /// Same find, activate and register sequence as GetEditDeckInfo, without returning the deck.
    /// </summary>
    public void CreateDeckInfo()
    {
        DeckSl decksl = TSceneBaseBehaviourSingleton<DeckSl>.I;

        if (decksl == null)
        {
            return;
        }

        editDeck = this.GetDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        if (editDeck == null)
        {
            editDeck = DeckUtility.CreateNewDeckInfo(decksl.SelectedArthurType, decksl.SelectedDeckIndex);
        }

        // デッキ情報表示にデッキをセット
        decksl.SetActiveDeck(editDeck);

        AddEditedDeckList(editDeck);            // 編集デッキに加える
    }

    /// <summary>
    /// 所持カード全スキル根源事前計算
    /// </summary>
    /// <returns></returns>
    private IEnumerable CacheSkillParamterAllCard()
    {
        // Wraps the runner's enumerator so that PretreatScene can yield once per step; each step
        // yields true.
        var enumerator = battle.SkillParameterCacheRunner.CreateEnumerator(
            (cache) =>
            {
                return battle.SkillParameterCacheRunner.ParameterCreator.CreateFromAllCard(cache);
            },
            null);

        // A null enumerator gives an empty sequence, and PretreatScene goes on at once.
        if (enumerator == null)
        {
            yield break;
        }

        while (enumerator.MoveNext())
        {
            yield return true;
        }
    }

    /// <summary>
    /// 3人組スキル根源事前計算
    /// </summary>
    /// <param name="callback">完了時呼び出しイベント</param>
    private void CacheSkillParameterAllDeck(System.Action callback)
    {
        // Runs on this MonoBehaviour and calls callback when the runner finishes, ignoring the
        // runner's bool; callback must not be null.
        battle.SkillParameterCacheRunner.StartAllDeck(this,
            (b) =>
            {
                callback();
            });
    }
}

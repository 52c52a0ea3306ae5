/*
 * Runs the experience-fusion screen. It takes an optional base id and base kind from the scene
 * manager, then loads cards, categories, deck limits and auto-fusion data one after another. After
 * that it wires the fusion UI, the card inventory and the main menu together. Tapping the base or
 * a material slot packs the current CardFusionDataPool selection into arrays and opens the
 * inventory. Confirming or leaving the inventory drops locked materials and restores the fusion UI
 * and menu callbacks, while the fuse button runs warning checks, a deck-use window and a caution
 * dialog before fusionUI sends the request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using tutorial;
using card_inve;
using scene;
using menu;
using card;
using fusion;
using ui;
using ui.cardinfo;
using static Global;
using ui.card;
using ui.cmn;

/// <summary>
/// Overrides the FusionSceneBase hooks for setup, loading, back handling, inventory opening and the
/// in and out animations; m_addscene_list is inherited.
/// </summary>
public class ExpFusion : FusionSceneBase<ExpFusion>
{
    // 基本では使用しないSelectableNumが2以上の素材選択の数
    const int BaseSelectableNum = 1;

    /// <summary>
    /// Serialized field; Initialize runs in PretreatScene and Release in OnDestroy, so UI calls
    /// before PretreatScene finishes act on an uninitialized instance.
    /// </summary>
    [SerializeField] ExpFusionUI fusionUI= new ExpFusionUI();
    /// <summary>
    /// Assigned only when the asynchronous prefab load started in Awake completes; until then, or
    /// if the load returns null, it stays null.
    /// </summary>
    DeckCardUseCheckWindow deckUseCheckWindow; //デッキ使用の時にセットする警告表示
    /// <summary>
    /// Set in PretreatScene; notifyBack, moveTop and IsTop read its isOpen, so they expect
    /// PretreatScene to have run.
    /// </summary>
    CardInventory cardInventory;
    /// <summary>
    /// Set in PretreatScene; ResetMainMenuEvents checks it for null because OnDestroy or a scene
    /// change can come earlier.
    /// </summary>
    Menu mainMenu;
    
    /// <summary>
    /// Filled by OnFusionButton and read again by CheckOtherWarning, which may run later from the
    /// deck window's OK button, so the list carries the check result across that confirmation.
    /// </summary>
    List<WarningType> warningList;

    /// <summary>
    /// Each scriptor is kept so RestartScript can unpause it; it stays null when
    /// TutorialMgr.runScript returned null for that flag.
    /// </summary>
    Scriptor expFusionScriptor = null;
    Scriptor baseSelectScriptor = null;
    Scriptor materialSelectScriptor = null;

    bool isOpenCardInfo;

    protected override void Awake()
    {
        // The base Awake runs before the pool and UI setup below.
        base.Awake();

        // 進化合成基本データの取得
        CardFusionDataPool fusionDataPool = CardFusionDataPool.Instance;
        if (fusionDataPool == null)
        {
            fusionDataPool = CardFusionDataPool.instance;
        }
        
        // カードのタイプによって、カード、球体
        if (SimpleSceneMgr.Instance.nowPageData != 0)
        {
            // Runs only when the previous scene passed a non-zero id in nowPageData; the base
            // array is replaced with that single id, e.g. nowPageData 123 with nowPageData2 Sphere
            // gives ExpBaseUniqueIDArray {123} and BaseType SPHERE.
            fusionDataPool.ClearExpBaseArray();
            fusionDataPool.ExpBaseUniqueIDArray = new long[1] { SimpleSceneMgr.Instance.nowPageData };
            
            // A SerialIDType outside these three cases leaves BaseType as it was.
            switch ((CardInventorySettings.SerialIDType)SimpleSceneMgr.Instance.nowPageData2)
            {
                case CardInventorySettings.SerialIDType.Card:
                    fusionDataPool.BaseType = CardFusionDataPool.BASE_TYPE.CARD;
                    break;
                case CardInventorySettings.SerialIDType.Sphere:
                    fusionDataPool.BaseType = CardFusionDataPool.BASE_TYPE.SPHERE;
                    break;
                case CardInventorySettings.SerialIDType.Buddy:
                    fusionDataPool.BaseType = CardFusionDataPool.BASE_TYPE.BUDDY;
                    break;
            }
        }
        
        // UI設定
        fusionUI.baseSlot.m_click_callback += OnBaseSelectButton;
        // A tap opens the inventory for base selection and a long press opens the base's detail
        // view; FinalizeScene removes both handlers.
        fusionUI.baseSlot.m_long_press_callback += OpenBaseCardInfo;
        
        // チュートリアル開始
        expFusionScriptor = TutorialMgr.Instance.runScript(TUTORIAL_FLAG.EXPFUSION);
        
        //シグナルを受けてスクリプトをポーズさせる
        if (expFusionScriptor != null)
        {
            // When the tutorial script emits the ScriptPause signal it pauses itself;
            // RestartScript resumes it later.
            expFusionScriptor.AddSignalFunc("ScriptPause", (ScriptorBase _) =>
                {
                    _.pause(true);
                }
            );
        }
        
        // デッキカード使用警告ウィンドウプレハブ読み込み
        UIMgr.create2DAsync("CardInve_DeckCheck", ANCHOR.C, LAYER.N,
            (a) =>
            {
                // A failed load returns null here and leaves deckUseCheckWindow unset.
                if (a == null) return;
                deckUseCheckWindow = a.GetComponent<DeckCardUseCheckWindow>();
                // The window stays hidden until OnFusionButton finds a deck warning and opens it.
                a.SetActive(false);
            }, this);
    }
    
    /// <summary>
    /// Each request waits for the previous send to finish, since is_busy covers only one request
    /// at a time.
    /// </summary>
    protected override IEnumerator PostStart()
    {
        // 全カード取得
        CardMgr.Instance.CardShowSend(null,true);
        while (CardMgr.Instance.is_busy)
            yield return true;
        
        // カテゴリ取得
        CardMgr.Instance.CardCategoryGetSend();
        while (CardMgr.Instance.is_busy) yield return true;
        
        // デッキ情報取得
        CardMgr.Instance.DeckLimitCardFilterSend(null);
        while (CardMgr.Instance.is_busy) yield return true;

        // 背景表示
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_Deck00/Bg_Deck00", this);

        // 初期化処理
        yield return StartCoroutine("PretreatScene");
    }

    /// <summary>
    /// Closes the topmost layer first, checked in this order: card info window, sphere info, buddy
    /// info, then the inventory. Only when none of them is showing does back leave for the home
    /// scene.
    /// </summary>
    public override void notifyBack()
    {
        // カード、球体、バディの情報ウィンドウの表示中なら、その情報ウィンドウを閉じる
        if (TMonoBehaviourSingleton<CardInfoWindow>.I.isOpen())
        {
            TMonoBehaviourSingleton<CardInfoWindow>.I.notifyBack();
        }
        else if (TSceneBaseBehaviourSingleton<SphrInfoScene>.I != null && TSceneBaseBehaviourSingleton<SphrInfoScene>.I.isAppear)
        {
            TSceneBaseBehaviourSingleton<SphrInfoScene>.I.notifyBack();
        }
        else if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.I != null && TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.isActive)
        {
            TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.notifyBack();
        }
        else if (cardInventory.isOpen)
        {
            OnBackInventory();
        }
        else
        {
            // The GameObject argument is unused by OnHomeBackButton, so null is passed.
            OnHomeBackButton(null);
        }
    }

    protected override void registAddScenes()
    {
        base.registAddScenes();

        // Registers the CardInve scene with the base class's add-scene list, on top of whatever
        // the base registers.
        m_addscene_list.Add(new SceneBaseBehaviour.AddScene("CardInve", true));
    }

    /// <summary>
    /// インベントリシーン以外の開幕演出
    /// </summary>
    protected override void PlayInAnimation()
    {
        // Reopens the fusion screen when the inventory closes.
        fusionUI.Open();   
    }

    /// <summary>
    /// インベントリシーン以外の終幕演出
    /// </summary>
    /// <param name="isSceneChange"></param>
    protected override void PlayOutAnimation(bool isSceneChange = false)
    {
        // The IsOpen guard skips Close when the UI is already closed, e.g. when both OpenInventory
        // and a scene change play the out animation.
        if(fusionUI.IsOpen)
            fusionUI.Close(isSceneChange);
    }

    /// <summary>
    /// Sets up CardInventorySettings, switches the menu callbacks to the inventory, hides the
    /// fusion UI and opens the inventory focused on entry mode of the passed arrays.
    /// </summary>
    protected override void OpenInventory(InventoryStateKind kind, int selectNum, long[] uniqueIds, int[] cardIds, int[] sphrIds, int[] buddyIds, int mode)
    {
        var settings = CardInventorySettings.Instance;
            settings.currentStateKind = kind;
        // For base selection and sphere-material selection, sphere view is chosen only when a base
        // is already set and it is a sphere; otherwise the view mode is left unchanged. Every
        // other kind resets to Normal.
        switch (kind)
        {
            case InventoryStateKind.ExpBaseSelect:
            case InventoryStateKind.SphereExpMaterialSelect:
                if (CardFusionDataPool.Instance.ExpBaseUniqueID != 0 && CardFusionDataPool.Instance.IsSphere)
                {
                    settings.currentViewMode = InventoryViewMode.Sphere;
                }
                break;
            default:
                settings.currentViewMode = InventoryViewMode.Normal;
                break;
        }
            settings.selectableNum = selectNum;
        settings.SetSelectedID(uniqueIds, cardIds, sphrIds, buddyIds);

        // Menu callbacks are switched before the fusion UI closes, so from here the main menu
        // opens and closes the inventory's menu.
        SetInventoryMenuEvents();
        PlayOutAnimation();
        fusionUI.CloseMenuTitle();

        // mode is the slot index that was tapped; each id falls back to 0 when that array is too
        // short. For example, mode 2 with uniqueIds {10, 11, 12} gives 12, while mode 2 with {10,
        // 11} gives 0.
        long uniqueId = 0;
        if (uniqueIds.Length > mode) uniqueId = uniqueIds[mode];
        int cardId = 0;
        if (cardIds.Length > mode) cardId = cardIds[mode];
        int sphrId = 0;
        if (sphrIds.Length > mode) sphrId = sphrIds[mode];
        int buddyId = 0;
        if (buddyIds.Length > mode) buddyId = buddyIds[mode];
        
        cardInventory.Open(uniqueId, cardId, sphrId, buddyId);
        
        // Resumes any tutorial script paused by a ScriptPause signal now that the inventory is
        // showing.
        RestartScript();
    }

    /// <summary>
    /// Returns from the inventory to the fusion screen; when the inventory is already closed
    /// nothing happens.
    /// </summary>
    public void moveTop()
    {
        if (cardInventory.isOpen)
        {
            OnBackInventory();
        }
    }
    
    /// <summary>
    /// True when the fusion screen is on top, meaning the inventory is closed.
    /// </summary>
    public bool IsTop()
    {
        return !(cardInventory.isOpen);
    }
    
    public void FusionUIUpdate()
    {
        fusionUI.UpdateUI();
    }

    /// <summary>
    /// シーン終了時
    /// </summary>
    protected override void OnDestroy()
    {
        // チュートリアルシーンを再開させる
        RestartScript();

        // シーン終了時以外はCardFusionDataPool解放
        if (SimpleSceneMgr.Instance.nextSceneID != (int)SCENE_ID.SCENE_CARDEXPFUSION &&
            SimpleSceneMgr.Instance.nextSceneID != (int)SCENE_ID.SCENE_CARDFUSIONRESULT)
        {
            // CardInventorySettings, CardFusionDataPool and the base slot handlers are kept when
            // the next scene is this one or the fusion result. For any other destination they are
            // deleted.
            FinalizeScene();
        }
        // メインメニューボタンのイベント解除
        ResetMainMenuEvents();

        // UIの解放
        fusionUI.Release();

        // UnityのInstanceを破棄
        base.OnDestroy();
    }

    /// <summary>
    /// Waits for any CardMgr send still running, then requests auto-fusion data and waits for it
    /// before building the UI.
    /// </summary>
    IEnumerator PretreatScene()
    {
        while (CardMgr.Instance.is_busy)
            yield return null;

        CardMgr.Instance.AutoFusionShowSend();
        while (CardMgr.Instance.is_busy) yield return true;

        // UI管理クラスの取得と初期化
        mainMenu = TSceneBaseBehaviourSingleton<Menu>.I;
        // A scene change started from the main menu first resets the menu callbacks and plays the
        // out animation.
        mainMenu.onMenuChanegSceneCallback   = SceneChangeProcess;
        SetFusionMenuEvents();

        fusionUI.Initialize();
        cardInventory = TSceneBaseBehaviourSingleton<CardInventory>.I;
        // The inventory is initialized before its callbacks are subscribed.
        cardInventory.Initialize();
        cardInventory.OnInventoryDecisionFunc += OnDecisionInventory;
        cardInventory.OnInventoryBackFunc += OnBackInventory;
        // In base selection a single item click confirms right away, since only one base can be
        // chosen; clicks in other inventory kinds are ignored here.
        cardInventory.OnClickInventoryItemFunc += (index) =>
        {
            switch (cardInventory.currentKind)
            {
                //ベース素材のみダブルクリックでも選択することにする
                case InventoryStateKind.ExpBaseSelect:
                    OnDecisionInventory();
                    break;
            }
        };
        cardInventory.OnChangeInventoryViewModeFunc += OnChangeInventoryViewMode;

        // 開幕演出再生
        fusionUI.Open();
    }

    /// <summary>
    /// フュージョンシーンがトップのときのメインメニューボタンのイベント設定
    /// </summary>
    void SetFusionMenuEvents()
    {
        // With the fusion screen on top, opening the main menu hides the fusion menu and closing
        // it brings that menu back; SetInventoryMenuEvents swaps these for the inventory's menu.
        mainMenu.onMenuOpenCallback = fusionUI.CloseFusionMenu;
        mainMenu.onMenuCloseCallback  = fusionUI.OpenFusionMenu;
    }

    /// <summary>
    /// インベントリがトップのときのメインメニューボタンのイベント設定
    /// </summary>
    void SetInventoryMenuEvents()
    {
        mainMenu.onMenuOpenCallback = cardInventory.CloseInventoryMenu;
        mainMenu.onMenuCloseCallback  = cardInventory.OpenInventoryMenu;
    }

    /// <summary>
    /// 進化先素材入れ替えボタン
    /// </summary>
    /// <param name="index"></param>
    void OnBaseSelectButton(int index)
    {
        // 操作を受け付けるか
        if (!CanOpenInventory()) return;

        // インベントリに送る情報を作成
        var fusionDataPool  = CardFusionDataPool.Instance;
        // The current base array is sent as the preselection and the other id arrays are empty, so
        // the inventory focuses the chosen base if there is one.
        var _inventoryState = InventoryStateKind.ExpBaseSelect;
        var _selectNum      = BaseSelectableNum;
        var _cardUniqueIds  = fusionDataPool.ExpBaseUniqueIDArray;
        var _cardIds        = new int[0];
        var _sphrIds        = new int[0];
        var _buddyIds       = new int[0];
        var tutorialFlag    = TUTORIAL_FLAG.EXPFUSION_BASESELECT;

        // The inventory open is wrapped in an action and handed to CardInventorySettings, which
        // decides when to run it.
        System.Action save = () =>
            OpenInventoryAndRunTutorial(_inventoryState, _selectNum, _cardUniqueIds, _cardIds, _sphrIds, _buddyIds, tutorialFlag, index);

        CacheSkillParameterIfIsSelectingSkillView(_inventoryState, save);
    }

    /// <summary>
    /// 進化用素材追加ボタン
    /// </summary>
    /// <param name="index"></param>
    public void OnMaterialSelectButton(int index)
    {
        // 操作を受け付けるか
        if (!CanOpenInventory()) return;

        // インベントリに送る情報を作成
        var fusionDataPool  = CardFusionDataPool.Instance;
        // && binds tighter than ||. A chosen sphere base or a buddy fusion gives
        // SphereExpMaterialSelect. Otherwise a chosen buddy base or exp-over-fame gives
        // BuddyExpMaterialSelect, and anything else gives ExpMaterialSelect.
        var _inventoryState = (fusionDataPool.IsSphere && fusionDataPool.ExpBaseUniqueID != 0
                                || fusionDataPool.isBuddyFusion)
                                ? InventoryStateKind.SphereExpMaterialSelect
                                : (fusionDataPool.IsBuddy && fusionDataPool.ExpBaseUniqueID != 0
                                || fusionDataPool.isExpOverFame)
                                ? InventoryStateKind.BuddyExpMaterialSelect
                                : InventoryStateKind.ExpMaterialSelect;

        // The cap depends only on IsSphere, without the base-id check used for the state above.
        var _selectNum     = fusionDataPool.IsSphere
                                ? Const.SPHR_FUSION_ADD_SPHR_MAX
                                : Const.CARD_FUSION_ADD_CARD_MAX;
        // The four arrays are parallel to ExpMaterialList, so position i in each describes
        // material i, and the tapped index selects that entry in OpenInventory.
        var _cardUniqueIds = fusionDataPool.ExpMaterialList
                                .Select(_ => _.uniqId)
                                .ToArray();
        var _cardIds       = fusionDataPool.ExpMaterialList
                                .Select(_ => _.cardId)
                                .ToArray();
        var _sphrIds       = fusionDataPool.ExpMaterialList
                                .Select(_ => _.sphrId)
                                .ToArray();
        var _buddyIds      = fusionDataPool.ExpMaterialList
                                .Select(_ => _.buddyId)
                                .ToArray();
        var tutorialFlag   = TUTORIAL_FLAG.EXPFUSION_MATERIALSELECT;

        System.Action save = () =>
            OpenInventoryAndRunTutorial(_inventoryState, _selectNum, _cardUniqueIds, _cardIds, _sphrIds, _buddyIds, tutorialFlag, index);

        CacheSkillParameterIfIsSelectingSkillView(_inventoryState, save);
    }

    /// <summary>
    /// 合成処理
    /// </summary>
    /// <param name="go"></param>
    void OnFusionButton(GameObject go)
    {
        // Stops when the UI reports the current selection cannot be fused.
        if (!fusionUI.IsFusionable())
        {
            return;
        }
        // 素材のチェック
        CardChecker.CheckType[] data = new CardChecker.CheckType[]
        {
            CardChecker.CheckType.Rarity,
            CardChecker.CheckType.Level,
            CardChecker.CheckType.UseDeck,
            CardChecker.CheckType.OverExp,
            CardChecker.CheckType.ExpOverFame,
            CardChecker.CheckType.LimitCount
        };
        var pool = CardFusionDataPool.Instance;
        // Each branch passes ids parallel to the material uniqIds. Sphere bases mix sphrId and
        // cardId with isSphere flags as the fourth argument. Buddy bases mix buddyId and cardId
        // with isBuddy flags as the fifth argument, and other bases pass card ids only.
        switch (pool.BaseType)
        {
            case CardFusionDataPool.BASE_TYPE.SPHERE:
                warningList = CardChecker.CheckCardUseWarning(data,
                    pool.ExpMaterialList.Select(_ => _.uniqId).ToArray(),
                    pool.ExpMaterialList.Select(_ => _.isSphere ? _.sphrId : _.cardId).ToArray(),
                    pool.ExpMaterialList.Select(_ => _.isSphere).ToArray());
                break;
            case CardFusionDataPool.BASE_TYPE.BUDDY:
                warningList = CardChecker.CheckCardUseWarning(data,
                    pool.ExpMaterialList.Select(_ => _.uniqId).ToArray(),
                    pool.ExpMaterialList.Select(_ => _.isBuddy ? _.buddyId : _.cardId).ToArray(),
                    null,
                    pool.ExpMaterialList.Select(_ => _.isBuddy).ToArray());
                break;
            default:
                warningList = CardChecker.CheckCardUseWarning(data,
                    pool.ExpMaterialList.Select(_ => _.uniqId).ToArray(),
                    pool.ExpMaterialList.Select(_ => _.cardId).ToArray(),
                    null,
                    null);
                break;
        }
        // デッキ警告描画
        if (warningList.Contains(WarningType.UseDeck))
        {
            // デッキ警告用のリスト作成
            long[]  cardIds  = pool.ExpMaterialList.Where(_ => CardMgr.Instance.isUseCard(_.uniqId, _.cardId)).Select(_ => _.uniqId).ToArray();
            // Builds separate uniqId lists of materials that CardMgr reports as used in a card,
            // sphere or buddy deck.
            long[]  sphereIds= pool.ExpMaterialList.Where(_ => CardMgr.Instance.isUseSphereDeck(_.uniqId, _.sphrid)).Select(_ => _.uniqId).ToArray();
            long[]  buddyIds = pool.ExpMaterialList.Where(_ => CardMgr.Instance.isUseBuddyDeck(_.uniqId, _.buddyId)).Select(_ => _.uniqId).ToArray();

            // 渡し
            deckUseCheckWindow.SetDeckCardUniqIds(cardIds);
            // The window receives the deck-bound ids for each kind so it can list them.
            deckUseCheckWindow.SetDeckSphereUniqIds(sphereIds);
            deckUseCheckWindow.SetDeckBuddyUniqIds(buddyIds);
            deckUseCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
            deckUseCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
            deckUseCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
            // Handlers are added on every press and removed by
            // CancelDeckCardUseCautionButtonEvents whichever button closes the window, so they do
            // not accumulate.
            deckUseCheckWindow.onLeftButtonFunc += OnDeckCardUseCautionWindowOk;
            deckUseCheckWindow.onRightButtonFunc += OnDeckCardUseCautionWindowNo;
            deckUseCheckWindow.notifyBackFunc += OnDeckCardUseCautionWindowNo;
            switch (pool.BaseType)
            {
                case CardFusionDataPool.BASE_TYPE.SPHERE:
                    deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.SphereMaterial);
                    break;
                case CardFusionDataPool.BASE_TYPE.BUDDY:
                    deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.BuddyMaterial);
                    break;
                default:
                    deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.Material);
                    break;
            }
        }
        else
        {
            // With no deck warning, the remaining warnings are checked directly.
            CheckOtherWarning();
        }
    }

    /// <summary>
    /// ホームに戻る
    /// </summary>
    /// <param name="_">未使用</param>
    void OnHomeBackButton(GameObject _)
    {
        // Plays the out animation and clears menu callbacks before requesting the home scene.
        SceneChangeProcess();
        SimpleSceneMgr.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
    }

    /// <summary>
    /// 進化先詳細を開く
    /// </summary>
    /// <param name="index">未使用</param>
    void OpenBaseCardInfo(int index)
    {
        // フュージョンUI表示中か判定(演出中も含めて呼ばれるので)
        if (!fusionUI.IsOpen)
        {
            // This is also called while an open or close animation is running, so input is ignored
            // unless the UI is open.
            return;
        }

        // 進化先が選択状態か判定
        var fusionDataPool = CardFusionDataPool.Instance;
        // ExpBaseUniqueID holds the base id for every base type, not only spheres.
        if (fusionDataPool.ExpBaseUniqueID == 0) return;

        // 詳細を開く
        switch (fusionDataPool.BaseType)
        {
            // Sphere and buddy views report closing through onClose, whose handler unsubscribes
            // itself; the card window uses close_cb, which OnCloseCardInfo clears.
            case CardFusionDataPool.BASE_TYPE.SPHERE:
                TSceneBaseBehaviourSingleton<SphrInfoScene>.I.Open(fusionDataPool.ExpBaseUniqueID);
                TSceneBaseBehaviourSingleton<SphrInfoScene>.I.onClose += OnCloseSphereInfo;
                break;
            case CardFusionDataPool.BASE_TYPE.BUDDY:
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.Open(fusionDataPool.ExpBaseUniqueID);
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.onClose += OnCloseBuddyInfo;
                break;
            default:
                TMonoBehaviourSingleton<CardInfoWindow>.I.close_cb = OnCloseCardInfo;
                TMonoBehaviourSingleton<CardInfoWindow>.I.set(CardMgr.Instance.GetCardInfoFromUniqID(fusionDataPool.ExpBaseUniqueID));
                TMonoBehaviourSingleton<CardInfoWindow>.I.open(CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
                break;
        }
    }

    /// <summary>
    /// 素材詳細を開く
    /// </summary>
    /// <param name="index">インデックス値</param>
    public void OpenMaterialInfo(int index)
    {
        // フュージョンUI表示中か判定(演出中も含めて呼ばれるので)
        if (!fusionUI.IsOpen)
        {
            return;
        }

        // インデックスが要素数を超えていないか判定
        var fusionDataPool = CardFusionDataPool.Instance;
        // A tap on an empty slot gives an index past the list and is ignored; with 3 materials,
        // index 3 returns here.
        if (fusionDataPool.ExpMaterialList.Count <= index) return;

        // 別の詳細表示中は新たに開かない
        if (TMonoBehaviourSingleton<CardInfoWindow>.I.close_cb != null)
            return;

        // 詳細を開く
        if (fusionDataPool.ExpMaterialList[index].isCard)
        {
            // close_cb is set before opening, so the close_cb check above blocks a second card
            // window until OnCloseMaterialCardInfo clears it.
            TMonoBehaviourSingleton<CardInfoWindow>.I.close_cb = OnCloseMaterialCardInfo;
            long id = fusionDataPool.ExpMaterialList[index].uniqId;
            int cardId = fusionDataPool.ExpMaterialList[index].cardId;
            TMonoBehaviourSingleton<CardInfoWindow>.I.set(CardUtility.GetCardInfoFromID(id, cardId));
            TMonoBehaviourSingleton<CardInfoWindow>.I.open(CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
        }
        else if (fusionDataPool.ExpMaterialList[index].isSphere)
        {
            TSceneBaseBehaviourSingleton<SphrInfoScene>.I.Open(fusionDataPool.ExpMaterialList[index].uniqId);
            TSceneBaseBehaviourSingleton<SphrInfoScene>.I.onClose += OnCloseMaterialSphrInfo;
        }
        else if (fusionDataPool.ExpMaterialList[index].isBuddy)
        {
            TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.Open(fusionDataPool.ExpMaterialList[index].uniqId);
            TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.onClose += OnCloseMaterialBuddyInfo;
        }
    }

    /// <summary>
    /// インベントリで決定した時
    /// </summary>
    void OnDecisionInventory()
    {
        // Confirming in CardMoveSelect does nothing here and the inventory stays open.
        if (cardInventory.currentKind == InventoryStateKind.CardMoveSelect) { return; }
        // The inventory selection is applied first, so the lock check also covers the newly chosen
        // materials. The UI is then refreshed and the menu callbacks go back to the fusion screen.
        ApplyInventorySelectInfo();
        CheckSelectLockCard();
        cardInventory.Close();
        PlayInAnimation();
        fusionUI.OpenMenuTitle();
        fusionUI.UpdateUI();
        fusionUI.UpdateCardRenderer();
        SetFusionMenuEvents();
    }

    /// <summary>
    /// カードインベントリを閉じたとき
    /// </summary>
    void OnBackInventory()
    {
        // Same restore sequence as a confirm but without applying the selection, so the pool keeps
        // its earlier materials minus any that are now locked.
        CheckSelectLockCard();
        cardInventory.Close();
        PlayInAnimation();
        fusionUI.OpenMenuTitle();
        fusionUI.UpdateUI();
        fusionUI.UpdateCardRenderer();
        SetFusionMenuEvents();
    }

    /// <summary>
    /// 一覧/球体表示変更時
    /// </summary>
    /// <param name="mode"></param>
    void OnChangeInventoryViewMode(InventoryViewMode mode)
    {
        // A view-mode switch resumes paused tutorial scripts.
        RestartScript();
    }

    /// <summary> カード情報を閉じた時 </summary>
    bool OnCloseCardInfo()
    {
        // Clearing close_cb lets OpenMaterialInfo open a card window again.
        TMonoBehaviourSingleton<CardInfoWindow>.I.close_cb = null;
        fusionUI.UpdateUI();
        fusionUI.UpdateCardRenderer();
        return true;
    }

    /// <summary> 球体情報を閉じた時 </summary>
    void OnCloseSphereInfo()
    {
        // The handler unsubscribes itself so each opening of the view triggers this refresh once.
        TSceneBaseBehaviourSingleton<SphrInfoScene>.I.onClose -= OnCloseSphereInfo;
        fusionUI.UpdateUI();
        fusionUI.UpdateCardRenderer();
    }

    void OnCloseBuddyInfo()
    {
        TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.onClose -= OnCloseBuddyInfo;
        fusionUI.UpdateUI();
        fusionUI.UpdateCardRenderer();
    }

    /// <summary> 素材（カード）情報を閉じた時 </summary>
    bool OnCloseMaterialCardInfo()
    {
        TMonoBehaviourSingleton<CardInfoWindow>.I.close_cb = null;
        var fusionDataPool = CardFusionDataPool.Instance;
        // If the card was locked while its info was showing, it is removed from the materials and
        // a belt message is shown. UpdateUI runs only when the list changed, while the renderer is
        // refreshed either way.
        if (TMonoBehaviourSingleton<CardInfoWindow>.I.cardInfo.is_lock != 0)
        {
            fusionDataPool.ExpMaterialList.RemoveAll(_ => _.isCard
                && _.uniqId == TMonoBehaviourSingleton<CardInfoWindow>.I.cardInfo.uniqid);

            // ベルト表示
            UIMgr.create2DAsync("Cmn_Belt", ANCHOR.C, LAYER.N,
                (a) =>
                {
                    if (a == null) return;
                    var belt = a.GetComponent<CmnBeltWindow>();
                    belt.SetText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 30));
                    // The belt object deletes itself once its animation ends.
                    belt.attr_DeletedWithAnimationEnd = true;
                }, this);

            fusionUI.UpdateUI();
        }
        fusionUI.UpdateCardRenderer();
        return true;
    }

    /// <summary> 素材（球体）情報を閉じた時 </summary>
    void OnCloseMaterialSphrInfo()
    {
        TSceneBaseBehaviourSingleton<SphrInfoScene>.I.onClose -= OnCloseMaterialSphrInfo;

        var fusionDataPool = CardFusionDataPool.Instance;
        // A sphere locked while its view was open is dropped from the materials in the same way as
        // a card.
        if (TSceneBaseBehaviourSingleton<SphrInfoScene>.I.infoData.is_lock != 0)
        {
            fusionDataPool.ExpMaterialList.RemoveAll(_ => _.isSphere
                && _.uniqId == TSceneBaseBehaviourSingleton<SphrInfoScene>.I.infoData.uniqid);

            // ベルト表示
            UIMgr.create2DAsync("Cmn_Belt", ANCHOR.C, LAYER.N,
                (a) =>
                {
                    if (a == null) return;
                    var belt = a.GetComponent<CmnBeltWindow>();
                    belt.SetText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 30));
                    belt.attr_DeletedWithAnimationEnd = true;
                }, this);

            fusionUI.UpdateUI();
        }
        fusionUI.UpdateCardRenderer();
    }

    void OnCloseMaterialBuddyInfo()
    {
        TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.onClose -= OnCloseMaterialBuddyInfo;

        var fusionDataPool = CardFusionDataPool.Instance;
        // A buddy locked while its view was open is dropped from the materials in the same way.
        if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.buddyInfo.is_lock != 0)
        {
            fusionDataPool.ExpMaterialList.RemoveAll(_ => _.isBuddy
                && _.uniqId == TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.buddyInfo.uniqid);

            // ベルト表示
            UIMgr.create2DAsync("Cmn_Belt", ANCHOR.C, LAYER.N,
                (a) =>
                {
                    if (a == null) return;
                    var belt = a.GetComponent<CmnBeltWindow>();
                    belt.SetText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 30));
                    belt.attr_DeletedWithAnimationEnd = true;
                }, this);

            fusionUI.UpdateUI();
        }
        fusionUI.UpdateCardRenderer();
    }

    #region DeskCard_UseCautionWindow
    /// <summary>
    /// OK moves on to the remaining warnings, so the fusion can still go out; No only closes the
    /// window and sends nothing.
    /// </summary>
    void OnDeckCardUseCautionWindowOk()
    {
        deckUseCheckWindow.Close();
        CancelDeckCardUseCautionButtonEvents();
        CheckOtherWarning();
    }
    void OnDeckCardUseCautionWindowNo()
    {
        deckUseCheckWindow.Close();
        CancelDeckCardUseCautionButtonEvents();
    }

    /// <summary> ボタンイベント削除 </summary>
    void CancelDeckCardUseCautionButtonEvents()
    {
        // Removing the handlers keeps the next OnFusionButton from attaching duplicates.
        deckUseCheckWindow.onLeftButtonFunc -= OnDeckCardUseCautionWindowOk;
        deckUseCheckWindow.onRightButtonFunc -= OnDeckCardUseCautionWindowNo;
        deckUseCheckWindow.notifyBackFunc -= OnDeckCardUseCautionWindowNo;
    }
    #endregion

    /// <summary>
    /// 警告チェック(LVMAX・限界突破が警告の時モーダルを表示）
    /// </summary>
    void CheckOtherWarning()
    {
        // Any warning other than UseDeck opens a caution dialog with text from fusionUI; otherwise
        // the fusion is sent. For example, {UseDeck, Level} shows the dialog, while {UseDeck}
        // sends right after the deck window's OK.
        if (warningList.Where(a => a != WarningType.UseDeck).ToList().Count != 0)
        {
            OpenCautionWindow(fusionUI.CreateWarningText(warningList));
        }
        else
        {
            fusionUI.SendFusionInfo();
        }
    }

    /// <summary>
    /// 確認ウインドウを出す
    /// </summary>
    /// <param name="themes"></param>
    void OpenCautionWindow(string themes)
    {
        var tErrorText = themes;

        // Only the first button gets a callback, so declining sends nothing from this scene.
        DialogMgr.Instance.openTwoBtnScrollDialog(
            StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 1),
            StrTable.convTag(tErrorText),
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
            OnCautionWindowOk,
            null,
            null,
            null
            );
    }

    /// <summary>
    /// 警告ウインドウの「はい」を押した時処理
    /// </summary>
    void OnCautionWindowOk()
    {
        fusionUI.SendFusionInfo();
    }

    /// <summary>
    /// ロックされているカード・スフィアを選択素材から外す
    /// </summary>
    void CheckSelectLockCard()
    {
        // Only cards and spheres are checked; a material whose info lookup returns null stays in
        // the list.
        var fusionDataPool = CardFusionDataPool.Instance;

        // ロックされているカードを外す
        fusionDataPool.ExpMaterialList.RemoveAll(_ => _.isCard
            && CardUtility.GetCardInfoFromID(_.uniqId, _.cardId) != null
            && CardUtility.GetCardInfoFromID(_.uniqId, _.cardId).is_lock != 0);

        // ロックされているスフィアを外す
        fusionDataPool.ExpMaterialList.RemoveAll(_ => _.isSphere
            && CardMgr.Instance.GetSphereInfo(_.uniqId) != null
            && CardMgr.Instance.GetSphereInfo(_.uniqId).is_lock != 0);
    }

    /// <summary>
    /// シーン終了
    /// </summary>
    void FinalizeScene()
    {
        // Each shared object is deleted only when it exists.
        if (CardInventorySettings.Instance != null)
        {
            CardInventorySettings.delete();
        }
        if (CardFusionDataPool.Instance != null)
        {
            CardFusionDataPool.delete();
        }

        // ボタンイベント削除
        fusionUI.baseSlot.m_click_callback -= OnBaseSelectButton;
        fusionUI.baseSlot.m_long_press_callback -= OpenBaseCardInfo;
    }

    /// <summary>
    /// シーンが切り替わる開始
    /// </summary>
    void SceneChangeProcess()
    {
        // Menu callbacks are cleared first so the menu no longer drives this scene while it
        // closes.
        ResetMainMenuEvents();
        PlayOutAnimation(true);
    }

    void ResetMainMenuEvents()
    {
        // mainMenu is still null if PretreatScene has not run.
        if (mainMenu == null)
        {
            return;
        }
        mainMenu.onMenuCloseCallback      = null;
        mainMenu.onMenuOpenCallback     = null;
        mainMenu.onMenuChanegSceneCallback   = null;
    }

    void RestartScript()
    {
        // Each existing tutorial scriptor is unpaused; unset ones are skipped.
        if (expFusionScriptor != null)
        {
            expFusionScriptor.pause(false);
        }
        if (baseSelectScriptor != null)
        {
            baseSelectScriptor.pause(false);
        }
        if (materialSelectScriptor != null)
        {
            materialSelectScriptor.pause(false);
        }
    }

    /// <summary>
    /// 操作を受け付けるか
    /// UI非表示・カード詳細表示中・球体詳細表示中・バディ詳細表示中は受け付けない
    /// </summary>
    bool CanOpenInventory()
    {
        // UI非表示・インベントリ表示中は呼ばない
        if (!fusionUI.IsOpen) { return false; }

        // カード詳細表示中なら呼ばない
        if (TMonoBehaviourSingleton<CardInfoWindow>.I.isOpen()) { return false; }

        // 球体詳細表示中なら呼ばない
        if (TSceneBaseBehaviourSingleton<SphrInfoScene>.I.isAppear) { return false; }

        // バディ詳細表示中なら呼ばない
        if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.I.isActive) { return false; }

        // Reached only when the fusion UI is open and no card, sphere or buddy detail is showing.
        return true;
    }

    /// <summary>
    /// Opens the inventory, then starts the tutorial for the given flag.
    /// </summary>
    void OpenInventoryAndRunTutorial(
        InventoryStateKind kind, int selectNum, long[] cardUniqueIds, int[] cardIds, int[] sphrIds, int[] buddyIds,
        TUTORIAL_FLAG tutorialId, int mode)
    {
        // インベントリを開く
        OpenInventory(kind, selectNum, cardUniqueIds, cardIds, sphrIds, buddyIds, mode);

        // チュートリアルシーン開始
        Scriptor scriptor = TutorialMgr.Instance.runScript(tutorialId);

        // シグナルを受けてスクリプトをポーズさせる
        if (scriptor == null) { return; }
        // The new scriptor replaces the stored base-select or material-select one, so
        // RestartScript resumes the latest; it pauses itself on the ScriptPause signal.
        if (tutorialId == TUTORIAL_FLAG.EXPFUSION_BASESELECT) { baseSelectScriptor = scriptor; }
        else { materialSelectScriptor = scriptor; }
        scriptor.AddSignalFunc("ScriptPause", (ScriptorBase _) =>
            {
                _.pause(true);
            }
        );
    }

    /// <summary>
    /// Forwards to the static CardInventorySettings method, passing this scene along with the
    /// action to run.
    /// </summary>
    void CacheSkillParameterIfIsSelectingSkillView(InventoryStateKind kind, System.Action then)
    {
        CardInventorySettings.CacheSkillParameterIfIsSelectingSkillView(kind, this, then);
    }
}

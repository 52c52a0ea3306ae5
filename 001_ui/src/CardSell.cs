/*
 * Runs the scene where the player sells cards, spheres or buddies out of the shared card
 * inventory. PostStart wires a toggle that switches the inventory between the Inventory and
 * SellSelect states. It then runs PretreatScene, and runs it again on every rendition end
 * callback; that coroutine loads server data one request at a time, builds the inventory and
 * creates the sell windows asynchronously. A sell press passes through selection checks, then an
 * optional deck-use warning window and caution window, then a confirm window, whose OK button
 * sends a request matched to the current view mode. The reply handler updates gold and counts,
 * removes sold items and shows the gained gold on a belt window, which may wait for the confirm
 * window's close animation through OpenSellBeltWindowFunc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using battle;
using card;
using card_inve;
using PROTO = proto;
using proto;
using scene;

/// <summary>
/// Most state lives in singletons: CardInventorySettings holds the selection that every check and
/// sell request reads, and CardMgr holds the card, sphere, buddy and deck data that the reply
/// handlers change.
/// </summary>
public class CardSell : SceneBaseBehaviour
{
    [SerializeField]
    private Animation modeChangeButtonAnimation;

    [SerializeField]
    private ui.common.ToggleSprite modeChangeButton;

    [SerializeField]
    private GameObject homeBackButton;

    [SerializeField]
    private SideLayout sideLayout;

    /// <summary>
    /// Taken from its scene singleton in PostStart, so it is null until PostStart runs.
    /// </summary>
    private CardInventory cardInventory;

    /// <summary>
    /// The three windows below stay null until their create2DAsync callbacks in PretreatScene run,
    /// and they stay null if a prefab comes back null.
    /// </summary>
    private ui.cmn.CmnWindow03 cautionWindow;
    private ui.card.CardCheckWindow sellCheckWindow;
    private ui.cmn.CmnBeltWindow sellResultBeltWindow;
    private menu.Menu mainMenu;

    /// <summary>
    /// Set by OnSellButton and read again later by the deck warning window's left-button handler,
    /// so it has to outlive the call that filled it.
    /// </summary>
    private List<WarningType> warningList;

    /// <summary>
    /// Holds a belt-window open queued by a sell reply. OnClosedConfirmWindow invokes it and then
    /// sets it back to null, so a queued belt shows once.
    /// </summary>
    private event Action OpenSellBeltWindowFunc;

    //@バグ修正.TABLE_201507-00179
    private Scriptor cardSellScriptor;

	/// <summary>
	/// Keeps the base list and adds one AddScene entry for CardInve to it.
	/// </summary>
	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new AddScene("CardInve", true));
	}

    public override void notifyChangeScene()
    {
        // Detaches initialize before the scene changes, so a later rendition end does not rerun
        // PretreatScene on a scene that is leaving.
        TSingleton<SimpleSceneMgr>.getInstance().rendition_s_end_callback -= initialize;

        base.notifyChangeScene();
    }

    protected override IEnumerator PreStart()
    {
		// Asks CardMgr for card data, then yields one frame at a time until its is_busy flag
		// clears.
		TSingleton<CardMgr>.getInstance().CardShowSend(null, true, true);
		while (TSingleton<CardMgr>.getInstance().is_busy)
		{
			yield return true;
		}

		yield return null;
	}

    protected override IEnumerator PostStart()
    {
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00","Bg_CardSell00/Bg_CardSell00",this);

		cardInventory = TSceneBaseBehaviourSingleton<CardInventory>.getInstance();
        mainMenu = TSceneBaseBehaviourSingleton<menu.Menu>.getInstance();

        // Selected moves the side layout out and targets Inventory, Unselected moves it in and
        // targets SellSelect, and any other state targets Inventory without playing an animation.
        // The selected IDs are cleared before the state changes so that a selection does not carry
        // over between modes.
        modeChangeButton.OnStateChangedFunc += (toggle) =>
        {
            InventoryStateKind toState = InventoryStateKind.Inventory;
            if (toggle.selectedState == ui.common.ToggleState.Selected)
            {
                sideLayout.PlayOutAnimation(this);
                toState = InventoryStateKind.Inventory;
            }
            else if(toggle.selectedState == ui.common.ToggleState.Unselected)
            {
                sideLayout.PlayInAnimation(this);
                toState = InventoryStateKind.SellSelect;
			}

            TSingleton<CardInventorySettings>.getInstance().ClearSelectedIDList();

            cardInventory.ChangeInventoryStateKind(toState);
        };

        // Sets the starting state without raising OnStateChangedFunc, so the handler above does
        // not run now; the out animation on the next line is played by hand to match Selected.
        modeChangeButton.SetSelectedFlagNotEvents(ui.common.ToggleState.Selected);

        sideLayout.PlayOutAnimation(this);

        // Subscribing here and also calling initialize directly makes the setup run now and again
        // after every rendition end; notifyChangeScene and OnDestroy undo the subscription.
        TSingleton<SimpleSceneMgr>.getInstance().rendition_s_end_callback += initialize;

        initialize();

		//@バグ修正.TABLE_201507-00179
		cardSellScriptor = TSingleton<tutorial.TutorialMgr>.getInstance().runScript(TUTORIAL_FLAG.CARDINVE);
		// When the tutorial returns a script, its ScriptPause signal pauses it. RestartScript
		// resumes it on a view mode change, and ReleaseScript frees it on destroy.
		if (cardSellScriptor != null) {
			cardSellScriptor.AddSignalFunc ("ScriptPause", (ScriptorBase s) => {
				s.pause (true);
			});
		}

		yield return null;
    }

    private void initialize()
    {
        // Closes the card info window if it is open, hides the mode button, then starts
        // PretreatScene by name; every call starts a new run of that coroutine.
        if (!TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isClose())
        {
            TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.close();
        }

        CloseSellUI();

        StartCoroutine("PretreatScene");
    }

    protected override void OnUpdate()
    {
        // Turns off the toggle's collider while its in or out animation plays, so the mode cannot
        // be changed in the middle of an animation.
        modeChangeButton.GetComponent<BoxCollider>().enabled = !modeChangeButtonAnimation.isPlaying;
    }

    /// <summary>
    /// Each server request waits for the CardMgr busy flag is_busy to clear before the next one is
    /// sent. The category and deck-limit data must be loaded before cardInventory.Initialize builds
    /// its lists.
    /// </summary>
    IEnumerator PretreatScene()
    {
		TSingleton<CardMgr>.getInstance().CardCategoryGetSend();
		while (TSingleton<CardMgr>.getInstance().is_busy)
		{
			yield return true;
		}

		TSingleton<CardMgr>.getInstance().DeckLimitCardFilterSend();
		while (TSingleton<CardMgr>.getInstance().is_busy)
		{
			yield return true;
		}

		// The card box's auto-select starts from the kept auto-fusion and auto-love-up settings (ChangeAutoFusionState).
		TSingleton<CardMgr>.getInstance().AutoFusionShowSend();
		while (TSingleton<CardMgr>.getInstance().is_busy) yield return true;
		// The two show requests are sent one after the other, each waiting for is_busy to clear,
		// because CardMgr reports only a single busy flag.
		TSingleton<CardMgr>.getInstance().AutoLoveupShowSend();
		while (TSingleton<CardMgr>.getInstance().is_busy) yield return true;

        // Runs only after all four requests above have finished, since the inventory lists are
        // built from that data.
        cardInventory.Initialize();

        // Each item yielded by CacheSkillParamter costs one frame, which spreads the skill
        // parameter caching over frames.
        foreach(var item in CacheSkillParamter())
        {
            yield return true;
        }

        // Removing the handler before adding it keeps one subscription even though PretreatScene
        // runs again after each rendition end; the same pattern is used at the two later
        // subscriptions.
        cardInventory.OnChangeInventoryViewModeFunc -= OnChangeInventoryViewMode;
        cardInventory.OnChangeInventoryViewModeFunc += OnChangeInventoryViewMode;

        TSingleton<CardInventorySettings>.getInstance().selectableNum = Const.CARD_SELL_MAX;

        // While the main menu opens, the inventory menu is closed, and it is reopened when the
        // main menu closes. A scene change from the menu takes the same cleanup path as the home
        // button.
        mainMenu.StartedOpenAnimationFunc = cardInventory.CloseInventoryMenu;
        mainMenu.StartedCloseAnimationFunc = cardInventory.OpenInventoryMenu;
        mainMenu.onMenuChanegSceneCallback = SceneChangeProcess;

        // The prefab is created hidden and kept for OpenConfirmWindow; a null prefab leaves
        // sellCheckWindow unset.
        UIMgr.create2DAsync("CardInve_SellCheck", Global.ANCHOR.C, Global.LAYER.N, (prefab) =>
        {
            if(prefab == null)
            {
                return;
            }

            sellCheckWindow = prefab.GetComponent<ui.card.CardCheckWindow>();
            prefab.SetActive(false);
        }, this);

        // The sell result belt is kept inactive until OpenSellResultBeltWindow turns it on.
        UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (prefab) => {
            if (prefab == null)
            {
                return;
            }

            sellResultBeltWindow = prefab.GetComponent<ui.cmn.CmnBeltWindow>();
            prefab.SetActive(false);
        }, this);

        // Kept hidden for OpenCautionWindow.
        UIMgr.create2DAsync("Cmn_Window03", Global.ANCHOR.C, Global.LAYER.N, (prefab) => {
            if (prefab == null)
            {
                return;
            }

            cautionWindow = prefab.GetComponent<ui.cmn.CmnWindow03>();
            prefab.SetActive(false);
        }, this);


        // Each sell sender is initialized before OnSellConfirmOkButton can subscribe to its
        // receive callback.
        CardSellSender.Initialize();
        SphrSellSender.Initialize();
        BuddySellSender.Initialize();

        cardInventory.OnChangeInventoryStateKindFunc -= OnChangeInventoryStateKind;
        cardInventory.OnChangeInventoryStateKindFunc += OnChangeInventoryStateKind;


        cardInventory.OnDecisionBatchSelectFunc -= OnDecisionBatchSelect;
        cardInventory.OnDecisionBatchSelectFunc += OnDecisionBatchSelect;


        // Runs last, so the inventory opens only after its data, handlers and selection limit are
        // all in place.
        PlayInAnimation();
    }


    /// <summary>
    /// Back is handled in order of priority: an open card info window first, then an open sphere
    /// capture, and only after that does it leave for home.
    /// </summary>
    public override void notifyBack()
    {
        if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.isOpen())
        {
            TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.Instance.notifyBack();
            return;
        }

        // スフィアのキャプチャーウインドウが開いている場合は閉じる
        if (TSceneBaseBehaviourSingleton<SphrInfoScene>.getInstance() != null &&
            TSceneBaseBehaviourSingleton<SphrInfoScene>.getInstance().IsCapture == true)
        {
            TSceneBaseBehaviourSingleton<SphrInfoScene>.getInstance().notifyBack();           // キャプチャーウインドウは閉じる
            return;
        }

        OnHomeButton(null);
    }

    /// <summary>
    /// Both Inventory and SellSelect reset the selection limit to Const.CARD_SELL_MAX and show the
    /// mode button; every other state hides the button.
    /// </summary>
    private void OnChangeInventoryStateKind(InventoryStateKind kind)
    {
        switch (kind)
        {
            case InventoryStateKind.Inventory:
            case InventoryStateKind.SellSelect:
                TSingleton<CardInventorySettings>.getInstance().selectableNum = Const.CARD_SELL_MAX;
                OpenSellUI();
                break;
            default:
                CloseSellUI();
                break;
        }
    }

    private void OpenSellUI()
    {
        modeChangeButtonAnimation.Play(ANIMATION_NAME.Cmn_Std_In02_00);
    }

    private void CloseSellUI()
    {
        modeChangeButtonAnimation.Play(ANIMATION_NAME.Cmn_Std_Out02_00);
    }

    /// <summary>
    /// A batch selection decision starts the same sell flow as the sell button, except in
    /// CardMoveSelect mode, where nothing happens.
    /// </summary>
    private void OnDecisionBatchSelect(InventoryStateKind inventoryMode)
    {
        if(inventoryMode == InventoryStateKind.CardMoveSelect)
        {
            return;
        }

        OnSellButton(null);
    }

    /// <summary>
    /// Shows the mode button only when the inventory is already in the Inventory state, while the
    /// home/back button always animates in.
    /// </summary>
    private void PlayInAnimation()
    {
        cardInventory.Open();

        if (CardInventoryDefs.isInventoryStateKind(InventoryStateKind.Inventory))
        {
            OpenSellUI();
        }
        homeBackButton.GetComponent<Animation>().Play(ANIMATION_NAME.Cmn_Std_In02_00);
    }

    /// <summary>
    /// Reverses PlayInAnimation; it runs just before any scene change.
    /// </summary>
    private void PlayOutAnimation()
    {
        cardInventory.Close();

        CloseSellUI();
        homeBackButton.GetComponent<Animation>().Play(ANIMATION_NAME.Cmn_Std_Out02_00);
    }


    private void OnSellButton(GameObject button)
    {
        // This list of unique IDs is what all the checks below read.
        long[] sell_uids = TSingleton<CardInventorySettings>.getInstance().selectUniqIDList;

        // The count of card types in the selection must be at least 10; for example, 9 types gives
        // the one-button dialog and the sell stops there.
        if(CardUtility.GetCardTypeNum(sell_uids) < 10)
        {
            TSingleton<DialogMgr>.getInstance().openOneBtnDialog(
                StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14),
                StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 0),
                StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
                null, null, null, null, Global.LAYER.N);

            return;
        }

        // In Buddy view the selection must also hold at least the number of buddy types returned
        // by GetUnlockBurstArthurNum, which is passed into the message text.
        if(CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
        {
            int need_type_num = TSingleton<GameMgr>.getInstance().GetUnlockBurstArthurNum();
            if (CardUtility.GetBuddyTypeNum(sell_uids) < need_type_num)
            {
                TSingleton<DialogMgr>.getInstance().openOneBtnDialog(
                    StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14),
                    StrTable.format(StrTable.MAIN_ID.CARD_COMMON, 51, 0, need_type_num),
                    StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2),
                    null, null, null, null, Global.LAYER.N);

                return;
            }
        }


        // The error window is created fresh for each press, closed by its button or by back, and
        // destroyed once its close animation ends; the lock check below follows the same pattern
        // with a different body text.
        if (CardSellChecker.IsEmptyCards(sell_uids))
        {
            UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (prefab) =>
            {
                GameObject obj = prefab;
                if(obj == null)
                {
                    return;
                }

                var error_window = obj.GetComponent<ui.cmn.CmnWindow06>();

                error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
                error_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 200, 0));
                error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));

                error_window.onCenterButtonFunc += () =>
                {
                    error_window.Close();
                };

                error_window.notifyBackFunc += () =>
                {
                    error_window.Close();
                };

                error_window.endedCloseAnimationFunc += () =>
                {
                    Destroy(obj);
                };

                error_window.Open();

            }, this);

            return;
        }


        if(CardSellChecker.IsLockInCards(sell_uids))
        {
            UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (prefab) =>
            {
                GameObject obj = prefab;
                if (obj == null)
                {
                    return;
                }

                var error_window = obj.GetComponent<ui.cmn.CmnWindow06>();

                error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
                error_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 200, 1));
                error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));

                error_window.onCenterButtonFunc += () =>
                {
                    error_window.Close();
                };

                error_window.notifyBackFunc += () =>
                {
                    error_window.Close();
                };

                error_window.endedCloseAnimationFunc += () =>
                {
                    Destroy(obj);
                };

                error_window.Open();

            }, this);
            return;
        }

        

        // These four checks feed CheckCardUseWarning; a UseDeck result sends the flow to the deck
        // window, and the remaining results become caution text.
        CardChecker.CheckType[] check_list = new CardChecker.CheckType[]
        {
            CardChecker.CheckType.Rarity,
            CardChecker.CheckType.Level,
            CardChecker.CheckType.UseDeck,
            CardChecker.CheckType.LimitCount,
        };

        CardInventorySettings inventory_settings = TSingleton<CardInventorySettings>.getInstance();
        // Sphere and Buddy views pass one true flag per selected uid, in different argument
        // positions (Buddy passes null before the flags), while Card view uses the three-argument
        // form.
        if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
        {
            bool[] available_checks = Enumerable.Repeat(true, sell_uids.Length).ToArray();
            warningList = CardChecker.CheckCardUseWarning(check_list, sell_uids, inventory_settings.selectSphereIDList, available_checks);
        }
        else
        if(CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
        {
            bool[] available_checks = Enumerable.Repeat(true, sell_uids.Length).ToArray();
            warningList = CardChecker.CheckCardUseWarning(check_list, sell_uids, inventory_settings.selectBuddyIDList, null, available_checks);
        }
        else
        {
            warningList = CardChecker.CheckCardUseWarning(check_list, sell_uids, inventory_settings.selectCardIDList);
        }

        //デッキ編成チェックに引っかかった場合
        if (warningList.Contains(WarningType.UseDeck))
        {
            UIMgr.create2DAsync("CardInve_DeckCheck", Global.ANCHOR.C, Global.LAYER.N, (prefab) =>
            {
                GameObject obj = prefab;
                if (obj == null)
                {
                    return;
                }

                var warning_window = obj.GetComponent<ui.card.DeckCardUseCheckWindow>();

                warning_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
                warning_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
                warning_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
                // Confirming the deck warning continues exactly as the flow would without a deck
                // hit: caution text from the same warningList if there is any, otherwise the
                // confirm window.
                warning_window.onLeftButtonFunc += () =>
                {
                    warning_window.Close();

                    string caution_text = CardSellChecker.CreateCautionText(warningList);

                    if(!string.IsNullOrEmpty(caution_text))
                    {
                        OpenCautionWindow(caution_text);
                    }
                    else
                    {
                        OpenConfirmWindow();
                    }
                };

                warning_window.onRightButtonFunc += () =>
                {
                    warning_window.Close();
                };

                warning_window.notifyBackFunc += () =>
                {
                    warning_window.Close();
                };

                warning_window.endedCloseAnimationFunc += () =>
                {
                    Destroy(obj);
                };

                // Selected uids are split by whether a card, sphere or buddy deck uses them, so
                // the window can list each kind separately.
                long[] card_uids = sell_uids.Where((x) => TSingleton<CardMgr>.getInstance().isUseCard(x, 0)).ToArray();
                long[] sphere_uids = sell_uids.Where((x) => TSingleton<CardMgr>.getInstance().isUseSphereDeck(x, 0)).ToArray();
                long[] buddy_uids = sell_uids.Where((x) => TSingleton<CardMgr>.getInstance().isUseBuddyDeck(x, 0)).ToArray();

            warning_window.SetDeckCardUniqIds(card_uids);
                warning_window.SetDeckSphereUniqIds(sphere_uids);
                warning_window.SetDeckBuddyUniqIds(buddy_uids);

                // The open mode is chosen in the order card, sphere, buddy, and the window opens
                // only when at least one of the three lists is non-empty.
                if (card_uids.Length > 0)
                {
                    warning_window.Open(ui.card.DeckCardUseCheckWindow.OpenMode.Sell);
                }
                else if(sphere_uids.Length > 0)
                {
                    warning_window.Open(ui.card.DeckCardUseCheckWindow.OpenMode.SphereSell);
                }
                else if(buddy_uids.Length > 0)
                {
                    warning_window.Open(ui.card.DeckCardUseCheckWindow.OpenMode.BuddySell);
                }

            }, this);
            return;
        }

        //デッキ編成チェック以外は注意ウインドウが開きます（デッキ編成チェックと同時に開くことはありません）
        string caustion_text = CardSellChecker.CreateCautionText(warningList);

        // When CreateCautionText returns no text, nothing needs confirming and the flow goes
        // straight to the confirm window.
        if (!string.IsNullOrEmpty(caustion_text))
        {
            OpenCautionWindow(caustion_text);
        }
        else
        {
            OpenConfirmWindow();
        }
    }

    private void OpenCautionWindow(string text)
    {
        // The body is the warning text wrapped between a header line, a newline and a footer
        // string, all taken from string group 221.
        text = StrTable.getString(221, 20, 11) + "\n" + text + StrTable.getString(221, 20, 16);
        cautionWindow.SetTitleText(StrTable.getString(221, 20, 10));
        cautionWindow.SetBodyText(text);
        cautionWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
        cautionWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
        // These handlers are added every time the window opens. CloseCautionWindow removes
        // them.
        cautionWindow.onLeftButtonFunc += OnCautionOkButton;
        cautionWindow.onRightButtonFunc += OnCautionNoButton;
        cautionWindow.notifyBackFunc += OnCautionNoButton;
        

        cautionWindow.Open();
    }

    private void CloseCautionWindow()
    {
        cautionWindow.onLeftButtonFunc -= OnCautionOkButton;
        cautionWindow.onRightButtonFunc -= OnCautionNoButton;
        cautionWindow.notifyBackFunc -= OnCautionNoButton;
        cautionWindow.Close();
    }

    /// <summary>
    /// The confirm window is opened from the caution window's close-end event rather than right
    /// away, so the two windows are never open together.
    /// </summary>
    private void OnCautionOkButton()
    {
        cautionWindow.endedCloseAnimationFunc += OpenConfirmWindowDelegate;
        CloseCautionWindow();
    }

    private void OpenConfirmWindowDelegate()
    {
        // The handler detaches itself first so that it fires only once; a later close of the
        // caution window with No does not reopen the confirm window.
        cautionWindow.endedCloseAnimationFunc -= OpenConfirmWindowDelegate;
        OpenConfirmWindow();
    }

    private void OnCautionNoButton()
    {
        CloseCautionWindow();
    }

    private void OpenConfirmWindow()
    {
        CardInventorySettings inventory_setting = TSingleton<CardInventorySettings>.getInstance();
        sellCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 20, 0));
        sellCheckWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 20, 2));

        // Only Sphere view passes the sphere ids. Buddy and Card views both pass the card ids here, while
        // the list type below still tells Buddy and Card apart.
        switch (inventory_setting.viewMode)
        {
            case InventoryViewMode.Sphere:
                sellCheckWindow.SetCheckCardIDArray(inventory_setting.selectUniqIDList, inventory_setting.selectSphereIDList);
                break;
            default:
                sellCheckWindow.SetCheckCardIDArray(inventory_setting.selectUniqIDList, inventory_setting.selectCardIDList);
                break;
        }

        sellCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
        sellCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
        // These handlers are added on each open and removed only in OnClosedConfirmWindow, after
        // the close animation, which keeps every open matched by one removal.
        sellCheckWindow.onLeftButtonFunc += OnSellConfirmOkButton;
        sellCheckWindow.onRightButtonFunc += OnSellConfirmNoButton;
        sellCheckWindow.notifyBackFunc += OnSellConfirmNoButton;
        // The list type follows the view mode: Sphere, then Buddy, otherwise Card.
        sellCheckWindow.Open(ui.card.CardCheckWindow.OpenMode.Sell,
            CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere) ? ui.card.CardCheckWindow.ListType.Sphere :
            CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy) ? ui.card.CardCheckWindow.ListType.Buddy :
            ui.card.CardCheckWindow.ListType.Card);
    }

    private void CloseConfirmWindow()
    {
        // Button detaching and any queued belt window both wait for the close animation to finish.
        sellCheckWindow.endedCloseAnimationFunc += OnClosedConfirmWindow;
        sellCheckWindow.Close();
    }

    private void OnClosedConfirmWindow()
    {
        sellCheckWindow.onLeftButtonFunc -= OnSellConfirmOkButton;
        sellCheckWindow.onRightButtonFunc -= OnSellConfirmNoButton;
        sellCheckWindow.notifyBackFunc -= OnSellConfirmNoButton;
        sellCheckWindow.endedCloseAnimationFunc -= OnClosedConfirmWindow;

        // A reply that arrived while sellCheckWindow.isSuccess was true queued its belt here, so
        // the belt appears only after the confirm window has finished closing.
        if (OpenSellBeltWindowFunc != null)
        {
            OpenSellBeltWindowFunc();
        }
        OpenSellBeltWindowFunc = null;
    }

    private void OnSellConfirmOkButton()
    {
        // The close is started before the request is sent, and the reply may arrive while the
        // window is still animating closed.
        CloseConfirmWindow();

        //指定選択ダイアログのOKボタンが押された

        if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
        {
            SphrSellSender.sphrSellReceiveFunc += onSphrSell;

            // Only entries whose type is not None are sent; the Buddy branch below filters on
            // buddyType the same way.
            long[] uid_ary = TSingleton<CardInventorySettings>.getInstance().inventorySelectedDataList
                .Where(x => x.type != CardInventorySettings.SelectedType.None).Select(x => x.uid).ToArray();
            SphrSellSender.SphrSellSend(uid_ary);
        }
        else
        if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
        {
            BuddySellSender.buddySellReceiveFunc += onBuddySell;

            long[] uid_ary = TSingleton<CardInventorySettings>.getInstance().inventorySelectedDataList
                .Where(x => x.buddyType != CardInventorySettings.SelectedBuddyType.None).Select(x => x.uid).ToArray();
            BuddySellSender.BuddySellSend(uid_ary);
        }
        else
        {
            CardSellSender.cardSellReceiveFunc += (CardSellSender.CardSellResult result_data, CommonReceiveData receive_data) =>
            {
                // A non-zero res_code stops processing and leaves the selection and inventory
                // unchanged; the title-return error dialog opens only when res_err_action is 0.
                // The sphere and buddy handlers follow the same rule.
                if (receive_data.res_code != 0)
                {
                    if (receive_data.res_err_action == 0)
                    {
                        TSingleton<DialogMgr>.getInstance().openErrorDialogDefault(ref receive_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
                    }
                    return;
                }

                TSingleton<GameMgr>.getInstance().user_info.gold = result_data.total_gold;

                CardMgr card_mgr = TSingleton<CardMgr>.getInstance();
                CardInventorySettings inventory_setting_temp = TSingleton<CardInventorySettings>.getInstance();

                // Warehouse sales remove each selected uniqID from the warehouse manager and take
                // the container count from the length of its remaining card array, when that array
                // exists.
                if (result_data.is_warehouse)
                {
                    CardWarehouseMgr warehouse_mgr = TSingleton<CardWarehouseMgr>.getInstance();
                    inventory_setting_temp.selectedList
                        .ForEach((d) => warehouse_mgr.RemoveCardInfo(d.uniqID));

                    if (warehouse_mgr.cards != null)
                    {
                        TSingleton<GameMgr>.getInstance().user_info.card_container_num = warehouse_mgr.cards.Length;
                    }
                }
                else
                {
                    // The card count comes from the server. Removal then takes two passes:
                    // stack-fixed entries are removed by unique ID, and every entry then removes
                    // one copy by card ID.
                    TSingleton<GameMgr>.getInstance().user_info.card_num = result_data.card_num;

                    inventory_setting_temp.selectedList
                    .ForEach((d) =>
                    {
                        if (d.isCardStackFixed)
                        {
                            card_mgr.removeCardData(d.uniqID);
                        }
                    });

                    inventory_setting_temp.selectedList
                    .ForEach((d) => card_mgr.removeCardData(d.cardId, 1));
                }

                // The selection is cleared only after the removals above, because they read
                // selectedList.
                inventory_setting_temp.ClearSelectedIDList();

                if (result_data.decks != null)
                {
                    card_mgr.replaceDeckInfos(result_data.decks);
                }

                // The index list is rebuilt before UpdateInventory so the view no longer shows
                // sold cards.
                cardInventory.RecreateCardIndexList();
                cardInventory.UpdateInventory();

                // Both refreshes are sent without waiting for is_busy, because this runs inside a
                // reply callback and not in a coroutine.
                TSingleton<CardMgr>.getInstance().AutoFusionShowSend();
                TSingleton<CardMgr>.getInstance().AutoLoveupShowSend();

                // If isSuccess is true the belt waits for OnClosedConfirmWindow, otherwise it
                // opens at once; the sphere and buddy handlers do the same.
                if (sellCheckWindow.isSuccess)
                {
                    OpenSellBeltWindowFunc += () => OpenSellResultBeltWindow(result_data.get_gold);
                }
                else
                {
                    OpenSellResultBeltWindow(result_data.get_gold);
                }
            };

            {
                // Unique IDs skip entries whose uniqID is 0, and card IDs keep entries whose CSV
                // is_stack is at least 1. An entry with a nonzero uid and a stackable card ID is
                // therefore in both arrays, while a stackable entry with uid 0 is sent only by
                // card ID.
                CardInventorySettings inventory_setting = TSingleton<CardInventorySettings>.getInstance();
                var uid_ary = inventory_setting.selectedList.FindAll(x => x.uniqID != 0).Select(x => x.uniqID);
                var cardid_ary = inventory_setting.selectedList.FindAll((a) =>
                {
                    var info = TSingleton<CardDataContainer>.getInstance().getCardCsvData(a.cardId);
                    return (info.is_stack >= 1);
                }).Select(x => x.cardId);

                CardSellSender.CardSellSend(uid_ary.ToArray(), cardid_ary.ToArray(), inventory_setting.viewMode);
            }

        }   //cardView
    }   //OnSellConfirmOkButton

    // スフィア売るシリーズコールバック
    private void onSphrSell(SphrSellSender.SphrSellResult result_data, proto.CommonReceiveData receive_data)
    {
        // Applies a successful sphere sale to the user's gold and sphere count, then removes the
        // sold spheres, refreshes the inventory and shows the belt.
        if (receive_data.res_code != 0)
        {
            if (receive_data.res_err_action == 0)
            {
                TSingleton<DialogMgr>.getInstance().openErrorDialogDefault(ref receive_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }
            return;
        }

        TSingleton<GameMgr>.getInstance().user_info.gold = result_data.total_gold;
        TSingleton<GameMgr>.getInstance().user_info.sphr_num = result_data.sphr_num;

        var settings = TSingleton<CardInventorySettings>.getInstance();
        CardMgr card_mgr = TSingleton<CardMgr>.getInstance();

        //  デッキ編成されているインフォがくるのでデッキからスフィアを削除する
        settings.selectedList
            .ForEach(d => card_mgr.removeSphrData(d.uniqID));

        // Cleared after the removal pass, which reads the selection.
        settings.ClearSelectedIDList();

        // The reply carries updated decks when a sold sphere was in a deck, and they replace the
        // local deck data.
        if (result_data.decks != null)
        {
            card_mgr.replaceDeckInfos(result_data.decks);
        }

        cardInventory.RecreateCardIndexList();
        cardInventory.UpdateInventory();

        if (sellCheckWindow.isSuccess)
        {
            OpenSellBeltWindowFunc += () => OpenSellResultBeltWindow(result_data.get_gold);
        }
        else
        {
            OpenSellResultBeltWindow(result_data.get_gold);
        }
    }

    // バディ売るシリーズコールバック
    private void onBuddySell(BuddySellSender.BuddySellResult result_data, proto.CommonReceiveData receive_data)
    {
        // Same flow as onSphrSell, but it updates the buddy count and removes buddy data.
        if (receive_data.res_code != 0)
        {
            if (receive_data.res_err_action == 0)
            {
                TSingleton<DialogMgr>.getInstance().openErrorDialogDefault(ref receive_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }
            return;
        }

        TSingleton<GameMgr>.getInstance().user_info.gold = result_data.total_gold;
        TSingleton<GameMgr>.getInstance().user_info.buddy_num = result_data.buddy_num;

        var settings = TSingleton<CardInventorySettings>.getInstance();
        CardMgr card_mgr = TSingleton<CardMgr>.getInstance();

        //  デッキ編成されているインフォがくるのでデッキからバディを削除する
        settings.selectedList
            .ForEach(d => card_mgr.removeBuddyData(d.uniqID));

        settings.ClearSelectedIDList();

        if (result_data.decks != null)
        {
            card_mgr.replaceDeckInfos(result_data.decks);
        }

        cardInventory.RecreateCardIndexList();
        cardInventory.UpdateInventory();

        if (sellCheckWindow.isSuccess)
        {
            OpenSellBeltWindowFunc += () => OpenSellResultBeltWindow(result_data.get_gold);
        }
        else
        {
            OpenSellResultBeltWindow(result_data.get_gold);
        }
    }

    private void OpenSellResultBeltWindow(int get_gold)
    {
        // The belt is activated, given the gained-gold text and played with its default animation;
        // it is not hidden again anywhere in this class.
        sellResultBeltWindow.gameObject.SetActive(true);
        sellResultBeltWindow.SetText(
            StrTable.format(221, 20, 3, get_gold)
        );
        sellResultBeltWindow.gameObject.GetComponent<Animation>().Play();
    }

    private void OnSellConfirmNoButton()
    {
        CloseConfirmWindow();
    }


    private void OnModeChangeButton()
    {
        Dbg.LogWarning("Mode Change");
    }

    private void OnHomeButton(GameObject obj)
    {
        // Menu callbacks are detached and the out animations started before the home scene is
        // requested.
        SceneChangeProcess();
        TSingleton<SimpleSceneMgr>.getInstance().setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
    }

    /// <summary>
    /// Shared by the home button and the main menu's scene change callback, so both exits clean up
    /// in the same way.
    /// </summary>
    private void SceneChangeProcess()
    {
        ResetMainMenuEvents();
        PlayOutAnimation();
    }

    private void ResetMainMenuEvents()
    {
        // Guards the case where OnDestroy runs before PostStart has set mainMenu.
        if (mainMenu == null)
        {
            return;
        }

        mainMenu.StartedOpenAnimationFunc = null;
        mainMenu.StartedCloseAnimationFunc = null;
        mainMenu.onMenuChanegSceneCallback = null;
    }

    protected override void OnDestroy()
    {
        // Removes the rendition callback again in case notifyChangeScene never ran.
        TSingleton<SimpleSceneMgr>.getInstance().rendition_s_end_callback -= initialize;

        // Destroys the windows that PretreatScene created, since they are not children of this
        // object.
        if (cautionWindow != null)
        {
            GameObject.Destroy(cautionWindow.gameObject);
            cautionWindow = null;
        }

        if (sellResultBeltWindow != null)
        {
            GameObject.Destroy(sellResultBeltWindow.gameObject);
            sellResultBeltWindow = null;
        }

        if (sellCheckWindow != null)
        {
            GameObject.Destroy(sellCheckWindow.gameObject);
            sellCheckWindow = null;
        }

        // mainMenu is nulled after its callbacks are reset, so a second call to
        // ResetMainMenuEvents returns early.
        ResetMainMenuEvents();
        mainMenu = null;
		//@バグ修正.TABLE_201507-00179
		ReleaseScript();

		// The CardInventory singleton can already be gone during teardown, hence the null check.
		if (TSceneBaseBehaviourSingleton<CardInventory>.getInstance() != null)
        {
            TSceneBaseBehaviourSingleton<CardInventory>.getInstance().OnDecisionBatchSelectFunc -= OnDecisionBatchSelect;
        }

        if(TSingleton<CardInventorySettings>.getInstance() != null)
        {
            // Deletes the selection settings singleton, so the selection does not carry over into
            // the next scene.
            TSingleton<CardInventorySettings>.delete();
        }

        base.OnDestroy();
    }


    /// <summary>
    /// A view mode change resumes a tutorial script that its ScriptPause signal had paused.
    /// </summary>
    private void OnChangeInventoryViewMode(InventoryViewMode mode)
    {
		//@バグ修正.TABLE_201507-00179
		RestartScript();
    }

	//@バグ修正.TABLE_201507-00179
	void RestartScript()
	{
		if (cardSellScriptor != null) {
			cardSellScriptor.pause (false);
		}
	}
	//@バグ修正.TABLE_201507-00179
	void ReleaseScript()
	{
		if (cardSellScriptor != null) {
			// Unpauses before release and then sets the field to null, so a later call does
			// nothing.
			cardSellScriptor.pause (false);
			cardSellScriptor.release ();
			cardSellScriptor = null;
		}
	}

    /// <summary>
    /// Yields nothing when the settings singleton is missing, when the card view mode for the
    /// current invenKind is not Level, or when the runner returns no enumerator. Otherwise it
    /// yields once per MoveNext of the runner, so the caller spends one frame per caching step.
    /// </summary>
    private IEnumerable CacheSkillParamter()
    {
        CardInventorySettings settings = TSingleton<CardInventorySettings>.getInstance();

        if (settings == null)
        {
            yield break;
        }

        InventoryStateKind kind = settings.invenKind;

        if (settings.loadCardViewMode(kind) != ui.common.CardIcon20_00.ViewMode.Level)
        {
            yield break;
        }

        var co = SkillParameterCacheRunner.CreateEnumerator(
            (source) =>
            {
                return SkillParameterCacheRunner.ParameterCreator.CreateFromAllCard(
                    source);
            });

        if (co == null)
        {
            yield break;
        }

        while (co.MoveNext())
        {
            yield return true;
        }
    }
}

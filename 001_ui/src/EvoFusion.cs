/*
 * Runs the evolution fusion screen for cards, spheres and buddies. On start it fetches the card
 * list, warehouse, categories, deck-limit filter and card collection one request at a time. It
 * then builds the fusion UI and either restores a base handed over by the scene manager or opens
 * the how-to-get inventory. The selected base, evolution index and material slots live in the
 * shared CardFusionDataPool singleton, which the UI, the inventory callbacks and the warning
 * checks all read and write. Picking a base or material swaps the fusion view for the card
 * inventory; pressing fuse walks a chain of warning dialogs that ends in SendFusionInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using card;
using card_inve;
using proto;
using fusion;
using menu;
using scene;
using battle;
using ui.card;
using ui.battle;
using ui.fusion;
using tutorial;

public class EvoFusion : FusionSceneBase<EvoFusion>
{
	#region SerializeField
	/// <summary>
	/// View object that draws the screen; this class delegates the final fusion request to it
	/// through SendFusionInfo.
	/// </summary>
	[SerializeField]
	EvoFusionUI fusionUI = new EvoFusionUI();
	/// <summary>
	/// Picker of evolution destinations. OnUpdate copies its selected index into the pool's
	/// EvoIndex whenever the index changes, whatever the base type.
	/// </summary>
	[SerializeField]
	ui.common.DynamicPicker evoList;
	/// <summary>
	/// Reset to index 0 when a sphere base is re-picked, and restored from
	/// reserveSelectEvoListIndex when the inventory is backed out of.
	/// </summary>
	[SerializeField]
	ui.common.DynamicPicker evoSphereList;
	/// <summary>
	/// Same role as evoSphereList, used when the base is a buddy.
	/// </summary>
	[SerializeField]
	ui.common.DynamicPicker evoBuddyList;
	[SerializeField]
	GameObject evoListUpSwipeObject;
	[SerializeField]
	GameObject evoListDownSwipeObject;
	[SerializeField]
	GameObject evoMaterialListUpSwipeObject;
	[SerializeField]
	GameObject evoMaterialListDownSwipeObject;
	#endregion
	#region Constant
	/// <summary>
	/// How many items the inventory lets the player pick. It is also the item count the evolution
	/// list must exceed before its down arrow is shown.
	/// </summary>
	const int BaseSelectableNum = 1;
	#endregion

	#region Field
	/// <summary>
	/// Assigned in PretreatScene, so notifyBack, moveTop and IsTop need that coroutine to have run
	/// first.
	/// </summary>
	CardInventory cardInventory;

    // 選択肢なしを示す
    int reserveSelectEvoListIndex = -1;

	/// <summary>
	/// Main menu singleton. Its open and close callbacks are switched between the fusion view and
	/// the inventory view, and cleared on leave.
	/// </summary>
	Menu mainMenu;

	/// <summary>
	/// Loaded asynchronously in Awake. It serves two uses: the deck-use caution and the final
	/// GOD-evolution confirmation. Each use attaches its own three handlers and detaches them on
	/// close.
	/// </summary>
	DeckCardUseCheckWindow deckUseCheckWindow;
	/// <summary>
	/// Loaded asynchronously in PostStart and kept hidden until CheckFameWarning opens it.
	/// </summary>
	EvoFusionFameConfirmWindow overFameConfirmWindow;

	/// <summary>
	/// Result of the last CardChecker run in OnFusionButton. CheckFameWarning and CheckOtherWarning
	/// read it later in the same chain.
	/// </summary>
	List<WarningType> warningList;

	/// <summary>
	/// Loaded in Awake, moved under a caller's transform by OpenBurstSkillInfoPanel, and destroyed
	/// in OnDestroy.
	/// </summary>
	BurstSkillInfoPanel burstSkillInfoPanel;

	/// <summary>
	/// Last evolution index pushed into the pool. It lets OnUpdate skip the full UI rebuild on
	/// frames where the selection has not moved.
	/// </summary>
	int lastEvoIndex = 0;

	/// <summary>
	/// Card ids whose collection state has the GET bit, filled in PostStart. isNewCardID reads it.
	/// </summary>
	Dictionary<int, CardCollectionCardInfo> cardCollectionList = new Dictionary<int, CardCollectionCardInfo>();

	/// <summary>
	/// When true, OnDestroy clears GameMgr.how_to_get_card_id.
	/// </summary>
	bool isHowToInfoIDReset = true;

	/// <summary>
	/// Tutorial script for this screen. Its "ScriptPause" signal pauses it, and RestartScript
	/// resumes it when the inventory opens or the scene is destroyed.
	/// </summary>
	private Scriptor evoFusionScriptor;
	#endregion

	/// <summary>
	/// Write-only switch for isHowToInfoIDReset.
	/// </summary>
	public bool IsHowToInfoIDReset
	{
		set { isHowToInfoIDReset = value; }
	}

	/// <summary>
	/// Cleared by the how-to-get routes when they leave this scene for another one.
	/// </summary>
	public bool isReturnPart { get; set; }

	protected override void Awake()
	{
		base.Awake();

		//tutorialMgrが他のモードでもあるか確定できないため
		//TestModeの時の、強化を目的のものを作った時にnullで止まるため　ここでごまかす
		CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
		if (pool == null)
		{
			pool = TSingleton<CardFusionDataPool>.instance;
		}

		// When the tutorial manager returns a script, its "ScriptPause" signal is wired to pause
		// that script.
		evoFusionScriptor = TutorialMgr.Instance.runScript(TUTORIAL_FLAG.EVOFUSION);
		if (evoFusionScriptor != null)
		{
			evoFusionScriptor.AddSignalFunc("ScriptPause",(obj) =>
			{
				obj.pause(true);
			});
		}

		// The deck check window starts hidden. OnFusionButton and OpenConfirmWindow use it without
		// a null check, so this load must finish before fusion is pressed.
		UIMgr.create2DAsync("CardInve_DeckCheck", Global.ANCHOR.C, Global.LAYER.N, a =>
		{
			if (a == null) return;
			deckUseCheckWindow = a.GetComponent<DeckCardUseCheckWindow>();
			a.SetActive(false);
		}, this);
		if (burstSkillInfoPanel == null)
		{
			// A loaded object without a BurstSkillInfoPanel is destroyed. If a panel already
			// exists when the load returns, the old one is destroyed first, so only the newest
			// panel is kept.
			UIMgr.create2DAsync("Party_BurstSkillInfoPanel", Global.ANCHOR.C, Global.LAYER.N, (go) =>
			{
				//Panelを入れて、他のプレファブの中に入っているのでその対応
				if (go == null)return;
				BurstSkillInfoPanel panel = go.GetComponent<BurstSkillInfoPanel>();
				if (panel == null)
				{
					GameObject.Destroy(go);
					return;
				}

				if (burstSkillInfoPanel != null)
				{
					GameObject.Destroy(burstSkillInfoPanel.gameObject);
					burstSkillInfoPanel = null;
				}
				burstSkillInfoPanel = panel;
			}, null);
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override IEnumerator PostStart()
	{
		//初期化処理その1
		UIMgr.create2DAsync("Fusion_Window01", Global.ANCHOR.C, Global.LAYER.N
							, (GameObject go) =>
	 {
		 if (go == null)
			 return;
		 overFameConfirmWindow = go.GetComponent<EvoFusionFameConfirmWindow>();
		 go.SetActive(false);
	 }, this);

		// Each request is sent and then polled every frame until its manager is no longer busy.
		// This makes the five requests run strictly one after another.
		TSingleton<CardMgr>.Instance.CardShowSend(null, true, true);
		while (TSingleton<CardMgr>.Instance.is_busy)
			yield return true;
		TSingleton<CardWarehouseMgr>.Instance.CardWarehouseShowSend(null, false);
		while (TSingleton<CardWarehouseMgr>.Instance.is_busy)
			yield return true;
		TSingleton<CardMgr>.Instance.CardCategoryGetSend();
		while (TSingleton<CardMgr>.Instance.is_busy)
			yield return true;
		TSingleton<CardMgr>.Instance.DeckLimitCardFilterSend(null);
		while (TSingleton<CardMgr>.Instance.is_busy)
			yield return true;

		TSingleton<CardClMgr>.Instance.CardCollectionShowSend();
		while (TSingleton<CardClMgr>.Instance.isConnecting)
			yield return true;

		// Rebuilds the collected-card set. Null pages or cards are skipped, cards without the GET
		// bit are skipped, and for a repeated card id the first entry wins.
		cardCollectionList.Clear();
		CardCollectionShowReceiveData cardCollection = TSingleton<CardClMgr>.Instance.cardCollectionData;
		if (cardCollection != null)
		{
			for (int i = 0; i < cardCollection.pages.Length; i++)
			{
				CardCollectionPageInfo page = cardCollection.pages[i];
				if (page == null || page.cards == null)
					continue;

				for (int j = 0; j < page.cards.Length; j++)
				{
					CardCollectionCardInfo card = page.cards[j];
					if (card == null)
						continue;
					if (!Global.bit_and(card.state_bit, (int)CARD_COLLECTION_STATE.GET))
						continue;

					if (cardCollectionList.ContainsKey(card.cardid))
						continue;
					cardCollectionList.Add(card.cardid, card);
				}
			}
		}

		// 背景テクスチャのロード
		TextureMgr.loadAsyncSceneBg(
			"05_Image_Assets/bg/Bg_Cmn01", "Bg_Deck00/Bg_Deck00", this);

		//初期化処理その2
		yield return StartCoroutine("PretreatScene");
	}

	/// <summary>
	/// Runs each frame. It toggles the list arrows and pushes a changed evolution-list index into
	/// the pool.
	/// </summary>
	protected override void OnUpdate()
	{
		var fdp = CardFusionDataPool.Instance;
		#region EvoList SwipeAnimation
		if (fdp.IsCard)
		{
			// The up arrow hides at index 0 and otherwise restarts with the down arrow. The down
			// arrow hides at scroll end and otherwise shows once there are more than
			// BaseSelectableNum items. For example, with 3 items at index 1 both arrows show.
			if (evoList.item_select_index <= 0)
				evoListUpSwipeObject.SetActive(false);
			else if (!evoListUpSwipeObject.activeSelf && evoList.item_select_index > 0)
				PlaySwipeAnimation(evoListUpSwipeObject.GetComponent<Animation>(), evoListDownSwipeObject.GetComponent<Animation>());
			if (evoList.isScrollEnd())
				evoListDownSwipeObject.SetActive(false);
			else if (!evoListDownSwipeObject.activeSelf && !evoList.isScrollEnd() && evoList.item_count > BaseSelectableNum)
				PlaySwipeAnimation(evoListUpSwipeObject.GetComponent<Animation>(), evoListDownSwipeObject.GetComponent<Animation>());
		}
		else
		{
			evoListUpSwipeObject.SetActive(false);
			evoListDownSwipeObject.SetActive(false);
		}
		#endregion

		#region EvolutionMaterial SwipeAnimation
		// Material arrows apply only to sphere and buddy bases with more than one material card
		// id. Card bases hide both arrows.
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			if (fdp.EvoMaterialCardIDArray.Length > 1)
			{
				if (fusionUI.GetSphereMaretialIndex() <= 0)
					evoMaterialListUpSwipeObject.SetActive(false);
				else if (!evoMaterialListUpSwipeObject.activeSelf)
					PlaySwipeAnimation(evoMaterialListUpSwipeObject.GetComponent<Animation>(), evoMaterialListDownSwipeObject.GetComponent<Animation>());
				if (fusionUI.IsSphereMaretialScrollEnd())
					evoMaterialListDownSwipeObject.SetActive(false);
				else if (!evoMaterialListDownSwipeObject.activeSelf && !fusionUI.IsSphereMaretialScrollEnd())
					PlaySwipeAnimation(evoMaterialListUpSwipeObject.GetComponent<Animation>(), evoMaterialListDownSwipeObject.GetComponent<Animation>());
			}
			else
			{
				evoMaterialListUpSwipeObject.SetActive(false);
				evoMaterialListDownSwipeObject.SetActive(false);
			}
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			if (fdp.EvoMaterialCardIDArray.Length > 1)
			{
				if (fusionUI.GetBuddyMaretialIndex() <= 0)
					evoMaterialListUpSwipeObject.SetActive(false);
				else if (!evoMaterialListUpSwipeObject.activeSelf)
					PlaySwipeAnimation(evoMaterialListUpSwipeObject.GetComponent<Animation>(), evoMaterialListDownSwipeObject.GetComponent<Animation>());
				if (fusionUI.IsBuddyMaretialScrollEnd())
					evoMaterialListDownSwipeObject.SetActive(false);
				else if (!evoMaterialListDownSwipeObject.activeSelf && !fusionUI.IsBuddyMaretialScrollEnd())
					PlaySwipeAnimation(evoMaterialListUpSwipeObject.GetComponent<Animation>(), evoMaterialListDownSwipeObject.GetComponent<Animation>());
			}
			else
			{
				evoMaterialListUpSwipeObject.SetActive(false);
				evoMaterialListDownSwipeObject.SetActive(false);
			}
			break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			evoMaterialListUpSwipeObject.SetActive(false);
			evoMaterialListDownSwipeObject.SetActive(false);
			break;
		}
		#endregion
		// Writes the new index into the pool and lastEvoIndex together, then fully refreshes the
		// UI only on frames where the index changed.
		if (lastEvoIndex == evoList.item_select_index)
			return;
		fdp.EvoIndex = lastEvoIndex = evoList.item_select_index;
		fusionUI.UpdateUI(true, true);
	}

	// 戻る
	public override void notifyBack()
	{
		// カード詳細が開いていたら閉じる
		if (ui.cardinfo.CardInfoWindow.Instance.isOpen())
		{
			ui.cardinfo.CardInfoWindow.Instance.notifyBack();
		}
		else if (TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance != null
		&& TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.isComp)
		{
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.notifyBack();
		}
		else if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance != null
		&& TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.isActive)
		{
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.notifyBack();
		}
		else
		{
			if (cardInventory.isOpen)
				OnBackInventory();
			else
				OnHomeBackButton(null);
		}
	}

	protected override void registAddScenes()
	{
		base.registAddScenes();
		// Adds the CardInve scene to the list the base class loads with this scene.
		m_addscene_list.Add(new AddScene("CardInve", true));
	}
	#region Private Method

	/// <summary>
	/// Activates both arrow objects and restarts their animations from the start, second argument
	/// first. The two arrows therefore stay in step even when only one of them needed to appear.
	/// </summary>
	void PlaySwipeAnimation(Animation animation, Animation nextAanimation)
	{
		nextAanimation.gameObject.SetActive(true);
		nextAanimation.Stop();
		nextAanimation.Play(PlayMode.StopSameLayer);
		animation.gameObject.SetActive(true);
		animation.Stop();
		animation.Play(PlayMode.StopSameLayer);
	}

	IEnumerator PretreatScene()
	{
		// Waits for CardMgr to be idle before wiring the menu, UI and inventory.
		while (CardMgr.Instance.is_busy)
			yield return null;
		mainMenu = TSceneBaseBehaviourSingleton<Menu>.Instance;
		mainMenu.onMenuChanegSceneCallback = SceneChangeProcess;
		SetFusionMenuEvents();
		fusionUI.Initialize();
		cardInventory = TSceneBaseBehaviourSingleton<CardInventory>.Instance;
		cardInventory.Initialize();
		cardInventory.OnInventoryDecisionFunc += OnDecisionInventory;
		cardInventory.OnInventoryBackFunc += OnBackInventory;
		// In base-select, material-select and how-to-get states, a single tap on an item confirms
		// it at once through OnDecisionInventory. Other states ignore taps here.
		cardInventory.OnClickInventoryItemFunc += (selectedIndex) =>
		{
			switch (cardInventory.currentKind)
			{
			case card_inve.InventoryStateKind.EvoBaseSelect:
			case card_inve.InventoryStateKind.EvoMaterialSelect:
				OnDecisionInventory();
				break;
			case card_inve.InventoryStateKind.HowToGetCardSelect:
				OnDecisionInventory();
				break;
			default:
				break;
			}
		};
		// A nonzero nowPageData is a base unique id handed over by the scene manager, and
		// nowPageData2 gives its serial type. The pool is set to that single base with evolution
		// index 0. An unmatched type leaves BaseType unchanged.
		if (SimpleSceneMgr.Instance.nowPageData != 0)
		{
			var pool = CardFusionDataPool.Instance;
			pool.EvoIndex = 0;
			pool.EvoBaseUniqueIDArray = new long[1] { SimpleSceneMgr.Instance.nowPageData };
			switch ((CardInventorySettings.SerialIDType)SimpleSceneMgr.Instance.nowPageData2)
			{
			case CardInventorySettings.SerialIDType.Card:
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.CARD;
				break;
			case CardInventorySettings.SerialIDType.Sphere:
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.SPHERE;
				break;
			case CardInventorySettings.SerialIDType.Buddy:
				pool.BaseType = fusion.CardFusionDataPool.BASE_TYPE.BUDDY;
				break;
			}
			// Skill parameters are cached for buddy, then sphere, then card evolutions, each step
			// starting the next from its callback. The UI is refreshed and shown only after all
			// three finish. yield break skips the how-to-get branch.
			CacheSkillParameterBuddyCard(delegate
			{
				CacheSkillParameterSphereCard(delegate
				{
					CacheSkillParameterEvoCard(delegate
					{
						FusionUIUpdate();
						PlayInAnimation();
					});
				});
			});
			yield break;
		}
		// A pending how-to-get card id opens the inventory straight away and closes the fusion UI
		// instead of playing the in animation.
		if (GameMgr.Instance.how_to_get_card_id != 0)
		{
			OpenHowToGetInventory(GameMgr.Instance.how_to_get_card_id);
			fusionUI.Close();
		}
		else
		{
			fusionUI.UpdateUI();
			PlayInAnimation();
		}
	}

	/// <summary>
	/// バトル起動からのHowToGet対応
	/// </summary>
	public void OpenHowToGetCardInventory()
	{
		if (GameMgr.Instance.how_to_get_card_id != 0)
		{
			OpenHowToGetInventory(GameMgr.Instance.how_to_get_card_id);
			fusionUI.Close();
		}
	}


	protected override void PlayInAnimation()
	{
		fusionUI.Open();
	}

	protected override void PlayOutAnimation(bool backSe = false)
	{
		// Closes only an open UI, so repeated calls from SceneChangeProcess and OpenInventory do
		// not close it twice.
		if (fusionUI.IsOpen)
		{
			fusionUI.Close(backSe);
		}
	}

	void SetFusionMenuEvents()
	{
		// While the fusion view is in front, the main menu hides and restores the fusion menu.
		mainMenu.onMenuOpenCallback = fusionUI.CloseFusionMenu;
		mainMenu.onMenuCloseCallback = fusionUI.OpenFusionMenu;
	}
	void SetInventoryMenuEvents()
	{
		// While the inventory is in front, the main menu hides and restores the inventory menu
		// instead.
		mainMenu.onMenuOpenCallback = cardInventory.CloseInventoryMenu;
		mainMenu.onMenuCloseCallback = cardInventory.OpenInventoryMenu;
	}




	/// <summary>
	/// Does nothing while the fusion UI is closed. It saves the evolution-list index for
	/// OnBackInventory and resets the list that matches the base type and the pool's EvoIndex to 0.
	/// </summary>
	void OnBaseSelectButton(GameObject go)
	{
		if (!fusionUI.IsOpen)
			return;

		CardFusionDataPool fdp = CardFusionDataPool.Instance;

        reserveSelectEvoListIndex = evoList.item_select_index;
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			evoSphereList.setItemIndex(0, false);
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			evoBuddyList.setItemIndex(0, false);
			break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			evoList.setItemIndex(0, false);
			break;
		}
		fdp.EvoIndex = 0;
        card_inve.InventoryStateKind kind = card_inve.InventoryStateKind.EvoBaseSelect;
        CacheSkillParameterIfIsSelectingSkillView(kind, () =>
        {
            // Opens base selection with the current base preselected. The material-select card ids
            // go only into the array that matches the base type; the other two arrays are empty.
            OpenInventory(kind, BaseSelectableNum, fdp.EvoBaseUniqueIDArray, 
                          fdp.IsCard ? fdp.EvoMaterialSelectCardIDArray : new int[0], 
			              fdp.IsSphere ? fdp.EvoMaterialSelectCardIDArray : new int[0], 
                          fdp.IsBuddy ? fdp.EvoMaterialSelectCardIDArray : new int[0]);
        });
	}

	/// <summary>
	/// Returns false when the UI is closed or no base is set (unique id 0). Otherwise it opens the
	/// sphere or buddy info scene, or the card info window, with OnCloseCardInfo as the close hook.
	/// </summary>
	public bool OpenBaseCardInfo()
	{
		if (!fusionUI.IsOpen)
			return false;
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		if (fdp.EvoBaseUniqueID == 0)
			return false;
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.onClose += OnCloseCardInfo;
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.Open(fdp.EvoBaseUniqueID);
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose += OnCloseCardInfo;
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open(fdp.EvoBaseUniqueID);
			break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			ui.cardinfo.CardInfoWindow.Instance.close_end_cb = OnCloseCardInfo;
			ui.cardinfo.CardInfoWindow.Instance.set(CardMgr.Instance.GetCardInfoFromUniqID(fdp.EvoBaseUniqueID), false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL);
			ui.cardinfo.CardInfoWindow.Instance.open(
				ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0,
				ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
			break;
		}
		return true;
	}

	/// <summary>
	/// Ignored while the UI is closed, with no base, or when the slot index is past the material
	/// unique id array.
	/// </summary>
	void OnMaterialSelectButton(int index)
	{
		if (!fusionUI.IsOpen)
			return;
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		if (fdp.EvoBaseUniqueID == 0)
			return;
		if (fdp.EvoMaterialUniqueIDArray.Length <= index)
			return;
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
        case CardFusionDataPool.BASE_TYPE.BUDDY:
            // Sphere and buddy bases store the slot and open material selection with the current
            // material unique ids preselected.
            fdp.CurrentMaterialSlot = index;
            {
                card_inve.InventoryStateKind kind = card_inve.InventoryStateKind.EvoMaterialSelect;
                CacheSkillParameterIfIsSelectingSkillView(kind, () =>
                {
                    OpenInventory(kind, BaseSelectableNum, fdp.EvoMaterialUniqueIDArray, 
                                  new int[0],
                                  fdp.IsSphere ? fdp.EvoMaterialSelectCardIDArray : new int[0],
                                  fdp.IsBuddy ? fdp.EvoMaterialSelectCardIDArray : new int[0], index);            
                });
            }
            break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			// 進化後のカードで選ばれた時除外を行うため
			long uniq_id = fdp.EvoBaseUniqueID;
			CardInfo info = CardMgr.Instance.GetCardInfoFromUniqID(uniq_id);
			int currentIndex = fdp.EvoIndex;
			// Card bases open material selection only for GOD evolutions, and only for a slot with
			// a nonzero material card id. Other cases return without opening anything.
			if (CardUtility.GetEvolutionType(info.cardid, currentIndex) != EVOLUTION_TYPE.GOD)
				return;
			if (index >= fdp.EvoMaterialCardIDArray.Length || fdp.EvoMaterialCardIDArray[index] == 0)
				return;

			fdp.CurrentMaterialSlot = index;
			reserveSelectEvoListIndex = evoList.item_select_index;

            {
                card_inve.InventoryStateKind kind = card_inve.InventoryStateKind.EvoMaterialSelect;
                CacheSkillParameterIfIsSelectingSkillView(kind, () =>
                {
                    OpenInventory(kind, BaseSelectableNum,
                                  fdp.EvoMaterialUniqueIDArray, 
                                  fdp.EvoMaterialSelectCardIDArray, new int[0], new int[0], index);
                });
            }
			break;
		}
	}

	/// <summary>
	/// An owned material (nonzero unique id) is looked up in the card list, then in the warehouse.
	/// It returns false if neither has it. Otherwise the material card id alone opens its master
	/// data. When both ids are 0 nothing opens but the method still returns true.
	/// </summary>
	public bool OpenMaterialCardInfo(int index)
	{
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		if (fdp.EvoMaterialUniqueIDArray.Length <= index)
			return false;
		long uniqID = fdp.EvoMaterialUniqueIDArray[index];
		int cardID = fdp.EvoMaterialCardIDArray[index];
		if (uniqID != 0)
		{
			CardInfo info = CardMgr.Instance.GetCardInfoFromUniqID(uniqID);
			if (info == null)
			{
				info = CardWarehouseMgr.Instance.GetCardInfoFromUniqID(uniqID);
				if (info == null)
					return false;
			}
			ui.cardinfo.CardInfoWindow.Instance.close_end_cb = OnCloseCardInfo;
			ui.cardinfo.CardInfoWindow.Instance.set(info, false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL);
			ui.cardinfo.CardInfoWindow.Instance.open(
				ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, true, true, 0,
				ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
		}
		else if (cardID != 0)
		{
			ui.cardinfo.CardInfoWindow.Instance.close_end_cb = OnCloseCardInfo;
			ui.cardinfo.CardInfoWindow.Instance.set(cardID, 1, 1, 0, false, false);
			ui.cardinfo.CardInfoWindow.Instance.open(
				ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE, false, true, 0,
				ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
		}
		return true;
	}

	/// <summary>
	/// A slot with unique id 0 opens the sphere from its master id. An owned sphere opens with the
	/// decide button hidden. The close hook is added with += and removed in OnCloseCardInfo.
	/// </summary>
	public bool OpenMaterialSphrInfo(int index)
	{
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		if (fdp.EvoMaterialUniqueIDArray.Length <= index)
			return false;
		TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.onClose += OnCloseCardInfo;
		if (fdp.EvoMaterialUniqueIDArray[index] == 0)
		{
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.OpenFromSphrID(fdp.EvoMaterialCardIDArray[index]);
		}
		else
		{
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.Open(fdp.EvoMaterialUniqueIDArray[index]);
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.SetVisibleDecideBtn(false);
		}
		return true;
	}

	/// <summary>
	/// Same flow as OpenMaterialSphrInfo, applied to buddies.
	/// </summary>
	public bool OpenMaterialBuddyInfo(int index)
	{
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		if (fdp.EvoMaterialUniqueIDArray.Length <= index)
			return false;
		TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose += OnCloseCardInfo;
		if (fdp.EvoMaterialUniqueIDArray[index] == 0)
		{
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.OpenFromBuddyID(fdp.EvoMaterialCardIDArray[index]);
		}
		else
		{
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.Open(fdp.EvoMaterialUniqueIDArray[index]);
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.SetVisibleDecideBtn(false);
		}
		return true;
	}

	/// <summary>
	/// Detaches this handler from the info scene that matches the current base type. The card
	/// window uses a plain assigned callback, so nothing is removed for it. Then base and material
	/// views are redrawn.
	/// </summary>
	void OnCloseCardInfo()
	{
		var fdp = CardFusionDataPool.Instance;
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.onClose -= OnCloseCardInfo;
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.onClose -= OnCloseCardInfo;
			break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			break;
		}
		fusionUI.UpdateBaseAndMaterialUI();
	}

	/// <summary>
	/// Fills CardInventorySettings with the state, pick count and preselected ids, chooses the view
	/// mode, then swaps the fusion view for the inventory and resumes the tutorial script.
	/// </summary>
	protected override void OpenInventory
		(card_inve.InventoryStateKind state, int selectableNum,
		 long[] beSelected, int[] addSelectable, int[] addSelectableSphere, int[] addSelectableBuddy, int selectedPosition = 0)
	{
		CardInventorySettings settings = CardInventorySettings.Instance;
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		settings.stateKind = state;
		settings.selectableNum = selectableNum;
		settings.SetSelectedID(beSelected, addSelectable, addSelectableSphere, addSelectableBuddy);
        switch (fdp.BaseType)
        {
        case CardFusionDataPool.BASE_TYPE.SPHERE:
			settings.inventoryMode = card_inve.InventoryViewMode.Sphere;
            break;
        case CardFusionDataPool.BASE_TYPE.BUDDY:
			settings.inventoryMode = card_inve.InventoryViewMode.Buddy;
            break;
        case CardFusionDataPool.BASE_TYPE.CARD:
        default:
			settings.inventoryMode = card_inve.InventoryViewMode.Normal;
            // For card material selection, Warehouse mode is chosen when the current slot's unique
            // id is found in the warehouse. For an empty slot, the expected material unique id is
            // derived from the evolution data and base array and checked the same way; an empty
            // derived array keeps Normal mode.
            if (state == card_inve.InventoryStateKind.EvoMaterialSelect)
            {
                if (beSelected.Length > fdp.CurrentMaterialSlot
                    && beSelected[fdp.CurrentMaterialSlot] != 0)
                {
                    if (CardWarehouseMgr.Instance != null
                        && CardWarehouseMgr.Instance.GetCardInfoFromUniqID(beSelected[fdp.CurrentMaterialSlot]) != null)
                    {
						settings.inventoryMode = card_inve.InventoryViewMode.Warehouse;
                    }
                }
                else if (fdp.EvoBaseUniqueID != 0)
                {
                    // 進化後のカードと進化素材のカードの指定がある場合
                    int cardID = CardMgr.Instance.GetCardInfoFromUniqID(fdp.EvoBaseUniqueID).cardid;
                    CardEvoCsvData evoCsvData = CardEvoDataContainer.Instance.getCardEvoCsvData(cardID);
                    CardEvoCsvData.EvoInfo evoInfo = evoCsvData.evo_infos[fdp.EvoIndex];
                    long[] evoMatUniqIDs = CardUtility.GetEvoMatUniqueIDs(evoInfo.mat_infos, fdp.EvoBaseUniqueIDArray);
                    if (evoMatUniqIDs.Length != 0 
                        && CardWarehouseMgr.Instance != null
						&& CardWarehouseMgr.Instance.GetCardInfoFromUniqID(evoMatUniqIDs[fdp.CurrentMaterialSlot]) != null)
                    {
						settings.inventoryMode = card_inve.InventoryViewMode.Warehouse;
                    }
                }
            }
            break;
        }
		SetInventoryMenuEvents();
		PlayOutAnimation();
		fusionUI.CloseMenuTitle();
		cardInventory.Open();
		RestartScript();
	}
	/// <summary>
	/// Opens the inventory in how-to-get state with the base and material card ids preselected.
	/// cardID only chooses the view: Normal when CardMgr has it, Warehouse when only the warehouse
	/// has it, Normal otherwise.
	/// </summary>
	protected void OpenHowToGetInventory(int cardID)
	{
		CardInventorySettings settings = CardInventorySettings.Instance;
		CardFusionDataPool fdp = CardFusionDataPool.Instance;
		settings.stateKind = card_inve.InventoryStateKind.HowToGetCardSelect;
		settings.selectableNum = 1;
		settings.SetCardSelectedID(fdp.EvoBaseUniqueIDArray, fdp.EvoMaterialSelectCardIDArray);
		settings.inventoryMode = card_inve.InventoryViewMode.Normal;
		if (CardMgr.Instance != null && CardMgr.Instance.GetCardInfo(cardID) != null)
		{
			settings.inventoryMode = card_inve.InventoryViewMode.Normal;
		}
		else if (CardWarehouseMgr.Instance != null && CardWarehouseMgr.Instance.GetCardInfo(cardID) != null)
		{
			settings.inventoryMode = card_inve.InventoryViewMode.Warehouse;
		}
		SetInventoryMenuEvents();
		PlayOutAnimation();
		fusionUI.CloseMenuTitle();
		cardInventory.Open();
		RestartScript();
	}
	public void moveTop()
	{
		if (cardInventory.isOpen)
			OnBackInventory();
	}

	/// <summary>
	/// Runs the buddy, sphere and card skill caching chain before leaving the inventory and
	/// rebuilding the fusion UI.
	/// </summary>
	public void MoveTopAndFusionUIUpdate()
	{
		CacheSkillParameterBuddyCard(delegate
		{
			CacheSkillParameterSphereCard(delegate
			{
				CacheSkillParameterEvoCard(delegate
				{
					moveTop();
					FusionUIUpdate();
				});
			});
		});
	}

	public bool IsTop()
	{
		return !cardInventory.isOpen;
	}

	/// <summary>
	/// Recomputes the material card ids from the base's card id and the current EvoIndex before the
	/// full UI update reads them.
	/// </summary>
	public void FusionUIUpdate()
	{
		var fdp = CardFusionDataPool.Instance;
		fdp.EvoMaterialCardIDArray = CardUtility.GetEvolutionMaterialCardIDs(CardUtility.GetCardIDFromUniqID(fdp.EvoBaseUniqueID), fdp.EvoIndex);
		fusionUI.UpdateUI(true, true);
	}
	public long GetBaseUniqueID()
	{
		return CardFusionDataPool.Instance.EvoBaseUniqueID;
	}
	/// <summary>
	/// A card id counts as new only if it is absent from the collected set and present in card
	/// master data. Unknown ids return false.
	/// </summary>
	public bool isNewCardID(int cardid)
	{
		if (cardCollectionList.ContainsKey(cardid))
		{
			return false;
		}
		else
		{
			CardCsvData data = CardDataContainer.Instance.getCardCsvData(cardid);
			if (data == null)
			{
				return false;
			}

			return true;
		}
	}
	/// <summary>
	/// Does nothing unless the UI reports fusion is possible. It first gathers warnings for the
	/// current base type.
	/// </summary>
	void OnFusionButton(GameObject go)
	{
		if (!fusionUI.IsFusionable())
			return;

		var fdp = CardFusionDataPool.Instance;
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
		{
			CardChecker.CheckType[] checkTypes = new CardChecker.CheckType[]{
												CardChecker.CheckType.Level,
												CardChecker.CheckType.UseDeck,
												CardChecker.CheckType.LimitCount};
			// Sphere and buddy bases check only the material at the picker's current index. Their
			// sphere or buddy flag is true only when that index is 0.
			int targetIndex = fusionUI.GetSphereMaretialIndex();
			long[] targetCardUniqIDs = new long[] { fdp.EvoMaterialUniqueIDArray[targetIndex] };
			int[] targetCardIDs = new int[] { fdp.EvoMaterialSelectCardIDArray[targetIndex] };
			bool[] isSphere = new bool[]{ targetIndex == 0 ? true : false};
			warningList = CardChecker.CheckCardUseWarning(checkTypes, targetCardUniqIDs, targetCardIDs, isSphere, null);
		}
		break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
		{
			CardChecker.CheckType[] checkTypes = new CardChecker.CheckType[]{
												CardChecker.CheckType.Level,
												CardChecker.CheckType.UseDeck,
												CardChecker.CheckType.LimitCount};
			int targetIndex = fusionUI.GetBuddyMaretialIndex();
			long[] targetCardUniqIDs = new long[] { fdp.EvoMaterialUniqueIDArray[targetIndex] };
			int[] targetCardIDs = new int[] { fdp.EvoMaterialSelectCardIDArray[targetIndex] };
			bool[] isBuddy = new bool[]{ targetIndex == 0 ? true : false};
			warningList = CardChecker.CheckCardUseWarning(checkTypes, targetCardUniqIDs, targetCardIDs, null, isBuddy);
		}
		break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			{
                // Card bases check every material slot for over-fame and deck use.
                CardChecker.CheckType[] checkTypes = new CardChecker.CheckType[]{
                                                        CardChecker.CheckType.EvoOverFame,
                                                        CardChecker.CheckType.UseDeck};
                warningList = CardChecker.CheckCardUseWarning(checkTypes, fdp.EvoMaterialUniqueIDArray, fdp.EvoMaterialCardIDArray, null, null);
			}
			break;
		}
		// Deck use takes priority. The window lists only material unique ids that are in a deck,
		// passing card id 0 for positions past the card id array. Its OK continues to
		// CheckFameWarning, and this method stops here.
		if (warningList.Contains(WarningType.UseDeck))
		{
			deckUseCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
			deckUseCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
			deckUseCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
			deckUseCheckWindow.onLeftButtonFunc += OnDeckCardUseCautionWindowOk;
			deckUseCheckWindow.onRightButtonFunc += OnDeckCardUseCautionWindowNo;
			deckUseCheckWindow.notifyBackFunc += OnDeckCardUseCautionWindowNo;

			switch (fdp.BaseType)
			{
			case CardFusionDataPool.BASE_TYPE.SPHERE:
				deckUseCheckWindow.SetDeckSphereUniqIds(
					fdp.EvoMaterialUniqueIDArray.Where((x, i) =>
								  CardMgr.Instance.isUseSphereDeck(x, i < fdp.EvoMaterialCardIDArray.Length ? fdp.EvoMaterialCardIDArray[i] : 0)).ToArray());
				deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.SphereMaterial);
				break;
			case CardFusionDataPool.BASE_TYPE.BUDDY:
				deckUseCheckWindow.SetDeckBuddyUniqIds(
					fdp.EvoMaterialUniqueIDArray.Where((x, i) =>
								  CardMgr.Instance.isUseBuddyDeck(x, i < fdp.EvoMaterialCardIDArray.Length ? fdp.EvoMaterialCardIDArray[i] : 0)).ToArray());
				deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.BuddyMaterial);
				break;
			case CardFusionDataPool.BASE_TYPE.CARD:
			default:
				deckUseCheckWindow.SetDeckCardUniqIds(
					fdp.EvoMaterialUniqueIDArray.Where((x, i) =>
								  CardMgr.Instance.isUseCard(x, i < fdp.EvoMaterialCardIDArray.Length ? fdp.EvoMaterialCardIDArray[i] : 0)).ToArray());
				deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.Material);
				break;
			}
			return;
		}

		// A LIMIT evolution on a card whose evolution data also has a NORMAL or GOD entry shows a
		// confirmation. Its OK calls OpenConfirmWindow directly.
		proto.CardInfo baseInfo = CardMgr.Instance.GetCardInfoFromUniqID(fdp.EvoBaseUniqueID);
		if (baseInfo != null)
		{
			CardEvoCsvData dataSet = CardEvoDataContainer.Instance.getCardEvoCsvData(baseInfo.cardid);
			if (dataSet.evo_infos[fdp.EvoIndex].type == EVOLUTION_TYPE.LIMIT)
			{
				if (System.Array.FindIndex(dataSet.evo_infos, 0, (bp) =>
										   {
											   return bp.type == EVOLUTION_TYPE.NORMAL
											   || bp.type == EVOLUTION_TYPE.GOD;
										   }) >= 0)
				{
					TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
						caption: StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 30, 0),
						desc: StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 30, 1),
						ok_name: StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
						cancel_name: StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
						ok_function: OpenConfirmWindow, ok_exit_function: null, cancel_function: null, cancel_exit_function: null, pc: true);
					return;
				}
			}
		}
		//スキル消失ダイアログ表示

		if (baseInfo != null)
		{
			CardEvoCsvData dataSet = CardEvoDataContainer.Instance.getCardEvoCsvData(baseInfo.cardid);
			// If the evolution data has any KNIGHTS entry and more than one entry, a skill-loss
			// dialog appears whichever index is selected. It names the attribute of the target
			// card's normal skill, and its OK calls OpenConfirmWindow.
			int targetIndex = System.Array.FindIndex(dataSet.evo_infos, 0, (bp) =>
													  {
														  return bp.type == EVOLUTION_TYPE.KNIGHTS;
													  });
			if (targetIndex >= 0 && dataSet.evo_infos.Length > 1)
			{
				CardCsvData skillCard = CardDataContainer.Instance.getCardCsvData(dataSet.evo_infos[fdp.EvoIndex].cardid);
				var skillData = SkillDataContainer.Instance.getPlayerSkillCsvData(CardUtility.GetNormalSkillID(skillCard));
				TSingleton<DialogMgr>.Instance.openTwoBtnDialog(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 30, 2),
																StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 30, 3, new object[1] { StrTable.getString(StrTable.MAIN_ID.COMMON, 1006, (int)skillData.attr) }),
																StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
																StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
																OpenConfirmWindow, null, null, null, true);
				return;
			}

		}
		CheckFameWarning();
	}
	/// <summary>
	/// When over-fame is flagged, collects the nonzero fame values of the current evolution's
	/// materials. It shows them with the nonzero material unique ids, and OK moves on to
	/// CheckOtherWarning. Without the flag it goes straight on.
	/// </summary>
	void CheckFameWarning()
	{
		if (warningList.Contains(WarningType.EvoOverFame))
		{
			var fdp = CardFusionDataPool.Instance;

			CardMgr cardMgr = CardMgr.Instance;
			List<int> targetFames = new List<int>();

			CardInfo cardinfo = cardMgr.GetCardInfoFromUniqID(fdp.EvoBaseUniqueID);
			CardEvoCsvData EvoCsvData = CardEvoDataContainer.Instance.getCardEvoCsvData(cardinfo.cardid);
			foreach (CardEvoCsvData.EvoInfo.MatInfo matinfo in EvoCsvData.evo_infos[fdp.EvoIndex].mat_infos)
			{
				if (matinfo.fame != 0)
				{
					targetFames.Add(matinfo.fame);
				}
			}

			overFameConfirmWindow.onLeftButtonFunc += OnOverFameConfirmWindowOk;
			overFameConfirmWindow.onRightButtonFunc += OnOverFameConfirmWindowNo;
			overFameConfirmWindow.notifyBackFunc += OnOverFameConfirmWindowNo;

			overFameConfirmWindow.SetDeckCardUniqIds(targetFames.ToArray(), fdp.EvoMaterialUniqueIDArray.Where(a => a != 0).ToArray());
			overFameConfirmWindow.Open();
			return;
		}
		CheckOtherWarning();
	}
	/// <summary>
	/// Any warning other than deck use and over-fame is shown as one caution dialog built from the
	/// list. Its OK reaches OpenConfirmWindow, and cancel leaves the screen as it is.
	/// </summary>
	void CheckOtherWarning()
	{
		if (warningList.Where(a => (a != WarningType.UseDeck) && (a != WarningType.EvoOverFame)).Count() > 0)
		{
			OpenCautionWindow(fusionUI.CreateWarningText(warningList));
			return;
		}
		OpenConfirmWindow();
	}

	void OpenCautionWindow(string warningText)
	{
		TSingleton<DialogMgr>.Instance.openTwoBtnScrollDialog(
			// タイトル
			caption: StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 1)
			// 本文
			, desc: StrTable.convTag(warningText)
			// 左ボタンのテキスト
			, ok_name: StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0)
			// 右ボタンのテキスト
			, cancel_name: StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10)
			// 左ボタン押されたら呼ばれる関数
			, ok_function: OnCautionWindowOk, ok_exit_function: null, cancel_function: null, cancel_exit_function: null);
	}

	void OpenConfirmWindow()
	{
		var fdp = CardFusionDataPool.Instance;

		// Sphere bases send straight away.
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			fusionUI.SendFusionInfo();
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			//バディの進化前最大値警告
			long uniqueid2 = fdp.EvoBaseUniqueID;
			// A buddy whose master data has a nonzero overlimit_item gets one more dialog before
			// sending. OK sends, and cancel sends nothing.
			BuddyInfo buddyInfo = CardMgr.Instance.GetBuddyInfoFromUniqID(uniqueid2);
			if (buddyInfo != null)
			{
				BuddyCsvData BuddyCsvData = BuddyDataContainer.Instance.getBuddyCsvData(buddyInfo.buddyid);
				if (BuddyCsvData != null && BuddyCsvData.overlimit_item != 0)
				{
					TSingleton<DialogMgr>.Instance.openTwoBtnScrollDialog(
						// タイトル
						caption: StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 1)
						// 本文
						, desc: StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 30, 12)
						// 左ボタンのテキスト
						, ok_name: StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0)
						// 右ボタンのテキスト
						, cancel_name: StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10)
						// 左ボタン押されたら呼ばれる関数
						, ok_function: OnBuddyOverLimitConfirmOKButton, ok_exit_function: null, cancel_function: null, cancel_exit_function: null);
					return;
				}
			}
			fusionUI.SendFusionInfo();
			break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:

			long uniqueid = fdp.EvoBaseUniqueID;
			proto.CardInfo info = CardMgr.Instance.GetCardInfoFromUniqID(uniqueid);
			CardEvoCsvData dataSet = CardEvoDataContainer.Instance.getCardEvoCsvData(info.cardid);
			int currentIndex = fdp.EvoIndex;
			// Card bases send straight away unless the evolution is GOD. GOD evolutions reuse the
			// deck check window as a final confirmation listing the nonzero material unique ids.
			if (dataSet.evo_infos[currentIndex].type != EVOLUTION_TYPE.GOD)
			{
				fusionUI.SendFusionInfo();
				return;
			}
			deckUseCheckWindow.SetDeckCardUniqIds(
				fdp.EvoMaterialUniqueIDArray.Where((x) => x != 0).ToArray());
			deckUseCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
			deckUseCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
			deckUseCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
			deckUseCheckWindow.onLeftButtonFunc += OnEvoFusionConfirmOkButton;
			deckUseCheckWindow.onRightButtonFunc += OnEvoFusionConfirmNoButton;
			deckUseCheckWindow.notifyBackFunc += OnEvoFusionConfirmNoButton;
			deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.EvoMaterial);
			break;
		}
	}

	/// <summary>
	/// Does nothing if the panel is not loaded, the buddy is not in master data, or the slot's
	/// skill id is 0. The slot's enum value minus one is the skills index, so a slot with value 1
	/// reads entry 0.
	/// </summary>
	public void OpenBurstSkillInfoPanel(int buddyID, BATTLE5_BURST_SKILL_SLOT slot, int lv, Transform parent)
	{
		if (burstSkillInfoPanel == null)
			return;
		BuddyCsvData csv_data = BuddyDataContainer.Instance.getBuddyCsvData(buddyID);
		if (csv_data == null)
			return;

		int index = (int)slot - 1;
		var skillInfo = csv_data.skill_id.skills[index];
		if (skillInfo.skillid == 0)
			return;

		// Reparents the panel under the caller's transform at its local origin before filling and
		// showing it.
		burstSkillInfoPanel.transform.parent = parent;
		burstSkillInfoPanel.transform.localPosition = Vector3.zero;
		burstSkillInfoPanel.set(buddyID, slot, lv);
		burstSkillInfoPanel.show(true);
	}

	public void CloseBurstSkillInfoPanel()
	{
		if (burstSkillInfoPanel == null)
			return;

		burstSkillInfoPanel.show(false);
	}

	/// <summary>
	/// Closes the window and detaches its three handlers, so the next fusion press does not fire
	/// them twice. It then continues with the fame check.
	/// </summary>
	void OnDeckCardUseCautionWindowOk()
	{
		deckUseCheckWindow.Close();
		CancelDeckCardUseCautionButtonEvents();

		CheckFameWarning();
		return;
	}

	void OnDeckCardUseCautionWindowNo()
	{
		deckUseCheckWindow.Close();
		CancelDeckCardUseCautionButtonEvents();
	}

	/// <summary>
	/// Closes the fame window, detaches its handlers and continues with the remaining warnings.
	/// </summary>
	void OnOverFameConfirmWindowOk()
	{
		overFameConfirmWindow.Close();
		CancelOverFameConfirmWindowButtonEvents();

		CheckOtherWarning();
		return;
	}

	void OnOverFameConfirmWindowNo()
	{
		overFameConfirmWindow.Close();
		CancelOverFameConfirmWindowButtonEvents();
	}

	void OnCautionWindowOk()
	{
		OpenConfirmWindow();
	}

	/// <summary>
	/// Sends the fusion before closing the GOD confirmation and removing its handlers.
	/// </summary>
	void OnEvoFusionConfirmOkButton()
	{
		fusionUI.SendFusionInfo();
		deckUseCheckWindow.Close();
		CancelEvoFusionConfirmButtonEvents();
	}
	void OnEvoFusionConfirmNoButton()
	{
		deckUseCheckWindow.Close();
		CancelEvoFusionConfirmButtonEvents();
	}
	void OnBuddyOverLimitConfirmOKButton()
	{
		fusionUI.SendFusionInfo();
	}
	void CancelDeckCardUseCautionButtonEvents()
	{
		deckUseCheckWindow.onLeftButtonFunc -= OnDeckCardUseCautionWindowOk;
		deckUseCheckWindow.onRightButtonFunc -= OnDeckCardUseCautionWindowNo;
		deckUseCheckWindow.notifyBackFunc -= OnDeckCardUseCautionWindowNo;
	}
	void CancelEvoFusionConfirmButtonEvents()
	{
		deckUseCheckWindow.onLeftButtonFunc -= OnEvoFusionConfirmOkButton;
		deckUseCheckWindow.onRightButtonFunc -= OnEvoFusionConfirmNoButton;
		deckUseCheckWindow.notifyBackFunc -= OnEvoFusionConfirmNoButton;
	}

	void CancelOverFameConfirmWindowButtonEvents()
	{
		overFameConfirmWindow.onLeftButtonFunc -= OnOverFameConfirmWindowOk;
		overFameConfirmWindow.onRightButtonFunc -= OnOverFameConfirmWindowNo;
		overFameConfirmWindow.notifyBackFunc -= OnOverFameConfirmWindowNo;
	}

	/// <summary>
	/// Clears the menu hooks and plays the out animation before asking for the home scene.
	/// </summary>
	void OnHomeBackButton(GameObject go)
	{
		SceneChangeProcess();
		SimpleSceneMgr.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0L);
	}

	/// <summary>
	/// Ignored in CardMoveSelect. Base change is computed before ApplyInventorySelectInfo runs, so
	/// it compares the pool's base against the inventory's selection.
	/// </summary>
	void OnDecisionInventory()
	{
		if (cardInventory.currentKind == card_inve.InventoryStateKind.CardMoveSelect)
			return;
		var is_base_change = IsChangedBaseCard();
        // Selection is applied in base select only when the base changed, and in every other
        // state. Re-picking the same base leaves the pool as it was.
        if (is_base_change && card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.EvoBaseSelect)
            || !card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.EvoBaseSelect))
        {
            // ベースとして該当しないカードを進化素材として除外
            ApplyInventorySelectInfo();
        }

		CacheSkillParameterBuddyCard(delegate
		{
			CacheSkillParameterSphereCard(delegate
			{
				CacheSkillParameterEvoCard(delegate
				{
					OnDecisionInventoryInternal(is_base_change);
				});
			});
		});
	}

	/// <summary>
	/// Base and materials are rebuilt only when the base changed. Otherwise the UI refresh keeps
	/// the current views.
	/// </summary>
	private void OnDecisionInventoryInternal(bool isChangedBase)
	{
		cardInventory.Close();
		fusionUI.OpenMenuTitle();
		fusionUI.UpdateUI(isChangedBase, isChangedBase);
		PlayInAnimation();
		SetFusionMenuEvents();
	}
	/// <summary>
	/// In base-select and how-to-get states the result is true unless a base is set and the first
	/// selected item has the same unique id. No base or an empty selection counts as changed. Other
	/// states return false.
	/// </summary>
	private bool IsChangedBaseCard()
	{
		var is_changed_base_card
			= true;


		if (card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.EvoBaseSelect)
		    || card_inve.CardInventoryDefs.isInventoryStateKind(card_inve.InventoryStateKind.HowToGetCardSelect))
		{
			var fdp = CardFusionDataPool.Instance;
			var settings = CardInventorySettings.Instance;

			if (fdp.EvoBaseUniqueID != 0
				&& settings.selectedList.Count != 0)
			{
				is_changed_base_card = fdp.EvoBaseUniqueID != settings.selectedList[0].uniqId;
			}
		}
		else{
			is_changed_base_card = false;
		}
		return is_changed_base_card;
	}

	/// <summary>
	/// With no future buddy evolution the callback runs at once. Otherwise one BuddyInfo is built
	/// for the evolution target at the base's level. The list is empty if the target is not in
	/// master data. The runner's bool result is ignored.
	/// </summary>
	void CacheSkillParameterBuddyCard(System.Action callback)
	{
		var careUniqueID = CardFusionDataPool.Instance.EvoBaseUniqueID;
		if (!FusionChecker.IsExistFutureEvolutionBuddy(careUniqueID))
		{
			if (callback != null)
				callback();
			return;
		}

		var buddyInfo = CardMgr.Instance.GetBuddyInfo(careUniqueID);
		int to_id = BuddyDataContainer.Instance.getBuddyCsvData(buddyInfo.buddyid).evo_id;
		var buddies = new List<BuddyInfo>();
		BuddyCsvData data = BuddyDataContainer.Instance.getBuddyCsvData(to_id);
		if (data != null)
			buddies.Add(new BuddyInfo {
				buddyid = to_id,
				lv = buddyInfo.lv,
			});
		SkillParameterCacheRunner.Callback c = delegate (bool _)
		{
			if (callback != null)
				callback();
		};
		SkillParameterCacheRunner.StartBuddyInfo(buddies.ToArray(), this, c);
	}

	/// <summary>
	/// Same as the buddy version, for spheres, keyed by the sphere's evolution target id.
	/// </summary>
	void CacheSkillParameterSphereCard(System.Action callback)
	{
		var careUniqueID = CardFusionDataPool.Instance.EvoBaseUniqueID;
		if (!FusionChecker.IsExistFutureEvolutionSphere(careUniqueID))
		{
			if (callback != null)
				callback();
			return;
		}

		var sphereInfo = CardMgr.Instance.GetSphereInfo(careUniqueID);
		int to_id = SphrContainer.Instance.getData(sphereInfo.sphrid).evo_id;
		var spheres = new List<SphrInfo>();
		SphrCsvData data = SphrContainer.Instance.getData(to_id);
		if (data != null)
			spheres.Add(new SphrInfo {
				sphrid = to_id,
				lv = sphereInfo.lv,
			});
		SkillParameterCacheRunner.Callback c = delegate (bool _)
		{
			if (callback != null)
				callback();
		};
		SkillParameterCacheRunner.StartSphrInfo(spheres.ToArray(), this, c);
	}

	/// <summary>
	/// If the base is not a card in CardMgr, the callback runs at once. Otherwise one entry is
	/// built per evolution destination with the base's love. For example, a level 50 base with two
	/// destinations, only one taking over level, caches (first, 50) and (second, 1).
	/// </summary>
	void CacheSkillParameterEvoCard(System.Action callback)
	{
		var careUniqueID = CardFusionDataPool.Instance.EvoBaseUniqueID;
		var info = CardMgr.Instance.GetCardInfoFromUniqID(careUniqueID);
		if (info == null)
		{
			if (callback != null)
				callback();
			return;
		}
		var cards = CardEvoDataContainer.Instance.getCardEvoCsvData(info.cardid).evo_infos;
		var dataList = new List<SkillParameterCacheRunner.Card>(cards.Length);
		foreach (var data in cards)
		{
			dataList.Add(new SkillParameterCacheRunner.Card(data.cardid, 
			                                                data.is_lv_takeover ? info.lv : 1 /* 引継ぎしない場合はLV1での状態をキャッシュする*/, 
			                                                info.love));
		}
		SkillParameterCacheRunner.Callback c = delegate (bool _)
		{
			if (callback != null)
				callback();
		};
		SkillParameterCacheRunner.StartCardId (dataList.ToArray (), this, c);
	}

	/// <summary>
	/// Restores the saved evolution index on the list that matches the base type, then swaps the
	/// inventory back for the fusion view and its menu hooks.
	/// </summary>
	void OnBackInventory()
	{
		var fdp = CardFusionDataPool.Instance;
		switch (fdp.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			evoSphereList.setItemIndex(reserveSelectEvoListIndex, false);
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			evoBuddyList.setItemIndex(reserveSelectEvoListIndex, false);
			break;
		case CardFusionDataPool.BASE_TYPE.CARD:
		default:
			evoList.setItemIndex(reserveSelectEvoListIndex, false);
			break;
		}
		PlayInAnimation();
		cardInventory.Close();
		fusionUI.OpenMenuTitle();
		SetFusionMenuEvents();
	}

	/// <summary>
	/// Resumes the tutorial script and, unless turned off, clears the pending how-to-get card id.
	/// </summary>
	protected override void OnDestroy()
	{
		RestartScript();
		if (isHowToInfoIDReset && GameMgr.Instance != null)
		{
			GameMgr.Instance.how_to_get_card_id = 0;
		}
		// Pool and settings are kept when going to the fusion result or back into this scene, so
		// the screen can come back with the same state.
		if (SimpleSceneMgr.Instance.nextSceneID != (int)SCENE_ID.SCENE_CARDFUSIONRESULT
			&& SimpleSceneMgr.Instance.nextSceneID != (int)SCENE_ID.SCENE_CARDEVOFUSION)
		{
			FinalizeScene();
		}
		// Destroys the burst skill panel, clears the main menu hooks and releases the UI before
		// the base class teardown.
		if (burstSkillInfoPanel != null)
		{
			GameObject.Destroy(burstSkillInfoPanel.gameObject);
			burstSkillInfoPanel = null;
		}
		ResetMainMenuEvents();
		fusionUI.Release();
		base.OnDestroy();
	}

	/// <summary>
	/// Deletes the inventory settings and fusion pool singletons when they exist, so the next entry
	/// starts empty.
	/// </summary>
	void FinalizeScene()
	{
		if (CardInventorySettings.Instance != null)
		{
			CardInventorySettings.delete();
		}
		if (CardFusionDataPool.Instance != null)
		{
			CardFusionDataPool.delete();
		}
	}

	/// <summary>
	/// Installed as the main menu's scene-change callback. It is also called before going home.
	/// </summary>
	void SceneChangeProcess()
	{
		ResetMainMenuEvents();
		PlayOutAnimation();
	}
	/// <summary>
	/// Returns early when PretreatScene never set the menu.
	/// </summary>
	void ResetMainMenuEvents()
	{
		if (mainMenu == null)
			return;
		mainMenu.onMenuOpenCallback = null;
		mainMenu.onMenuCloseCallback = null;
		mainMenu.onMenuChanegSceneCallback = null;
	}

	/// <summary>
	/// Unpauses the tutorial script paused by its "ScriptPause" signal.
	/// </summary>
	void RestartScript()
	{
		if (evoFusionScriptor != null)
		{
			evoFusionScriptor.pause(false);
		}
	}

    /// <summary>
    /// Passes the inventory state and this scene to CardInventorySettings, which runs action as its
    /// continuation.
    /// </summary>
    void CacheSkillParameterIfIsSelectingSkillView
        (card_inve.InventoryStateKind state, System.Action action)
    {
        CardInventorySettings.CacheSkillParameterIfIsSelectingSkillView(state, this, action);
    }
	#endregion
}

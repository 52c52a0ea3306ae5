/*
 * Drives the scene's card list screen across many flows: fusion base and material selection,
 * evolution, deck editing, selling, moves between the inventory and the warehouse, exchange, and
 * picking cards for auto fusion and auto love-up. Initialize builds every list into the shared
 * CardInventorySettings singleton and wires the list, the filter windows and asynchronously loaded
 * dialogs. Open chooses a view mode (normal, warehouse, material, sphere, buddy) from its
 * arguments and restores a scroll position; Close stores what was last selected for the next Open.
 * Per-flow behavior lives in an InventoryStateBase object that ChangeInventoryStateKind swaps.
 * This class routes taps, computes prices, saves filter and sort settings per view mode and keeps
 * batch-selection toggles in PlayerPrefs. The isOpen flag, set only after the slide-in animation
 * ends, gates most input handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using battle;
using card;
using card_filtersort;
using proto;
using scene;

namespace card_inve
{
	public class CardInventory : TSceneBaseBehaviourSingleton<CardInventory>
	{
		/// <summary>
		/// Serialized bundle of scene references. CreateInventoryState hands it to every state
		/// object, so all states drive the same buttons, labels, filter windows and updaters. The
		/// UI_InOutObject members expose isPlaying, and several handlers check it to ignore presses
		/// while a button is still animating.
		/// </summary>
		[System.Serializable]
		public class InventoryUI
		{
			public UI_InOutObject decisionButton;

			public UI_InOutObject backButton;

			public UI_InOutObject moneyObject;

			public UI_InOutObject toWarehouseButton;

			public UI_InOutObject toInventoryButton;

			public UI_InOutObject moveCancelButton;

			public UI_InOutObject warehouseExtensionButton;

			public UI_InOutObject batchSelectButton;

			public UI_InOutObject materialSettingButton;

			public UI_InOutObject cardListBaseObject;

			public UI_InOutObject sortButton;

			public UI_InOutObject infoLabelObject;

			public UI_InOutObject numLabelObject;

			public UI_InOutObject levelChangeObject;

			public UI_InOutObject fameObject;

			public UI_InOutObject viewChangeGroup;

			public ui.common.ToggleGroup viewChangeToggleGroup;

			public UILabel numTitleLabel;

			public UILabel retentionLabel;

			public UILabel infoLabel;

			public ui.card.FilterSortMenuWindow filterSortWindow;

			public ui.card.FilterSortMenuWindow exFilterSortWindow;

			public ui.card.FilterSortMenuWindow sphrFilterSortWindow;

			public ui.card.EasyFilterSortMenuWindow buddyFilterSortWindow;

			public CardInventoryUpdater listUpdater;

			public MoneyDisplayUpdater moneyUpdater;

			public LevelDisplayUpdater levelUpdater;

			public FameDisplayUpdater fameUpdater;

			public InventorySubTitle subTitle;

			public ui.card_inve.InfoLabelColorChange info_lbl_changer;

			public ui.common.CardViewImageChangeBtn cardViewChangeBtn;

			public GameObject exDeckButtonObj;

			public UISprite exDeckButtonSprite;
		}

		/// <summary>
		/// Orders fusion material candidates for BatchSelectForMaterial. The keys are ascending
		/// add_exp, then ascending rarity from the card CSV data, then newer create_time first,
		/// then ascending cardid. Example: with equal add_exp and rarity, create_time 200 sorts
		/// before 100 because y minus x is negative when x is the newer card.
		/// </summary>
		private class MultiComparer : IComparer<CardInfo>
		{
			public int Compare(CardInfo x, CardInfo y)
			{
				int diff = 0;
				if ((diff = x.add_exp - y.add_exp) != 0)
				{
					return diff;
				}
				// Rarity is looked up only when add_exp ties, so CSV data must exist for every
				// candidate card id.
				int xRarity = TSingleton<CardDataContainer>.instance.getCardCsvData(x.cardid).rarity;
				int yRarity = TSingleton<CardDataContainer>.instance.getCardCsvData(y.cardid).rarity;
				if ((diff = xRarity - yRarity) != 0)
				{
					return diff;
				}
				// The operands are reversed here, unlike the other keys, which is what puts the
				// most recent cards first.
				if ((diff = y.create_time - x.create_time) != 0)
				{
					return diff;
				}
				diff = x.cardid - y.cardid;
				return diff;
			}
		}

		/// <summary>
		/// Set in the inspector and shared by reference with each state object that
		/// CreateInventoryState builds.
		/// </summary>
		[SerializeField]
		private InventoryUI inventoryUI;

		/// <summary>
		/// Raised by OnDecisionButton only while isOpen is true. Card move mode adds and removes
		/// its own handler here. ChangeAutoFusionState assigns the event outright, which drops
		/// every handler that was subscribed from outside this class.
		/// </summary>
		public event Action OnInventoryDecisionFunc;

		public event Action OnInventoryBackFunc;

		/// <summary>
		/// Raised with the tapped list index after OnClickInventoryItem has done its per-flow work.
		/// It is not raised when that work returns early for the warehouse view.
		/// </summary>
		public event Action<int> OnClickInventoryItemFunc;

		/// <summary>
		/// Raised by UpdateViewMode after the list has been re-sorted and scrolled for the new
		/// view.
		/// </summary>
		public event Action<InventoryViewMode> OnChangeInventoryViewModeFunc;

		public event Action<InventoryStateKind> OnChangeInventoryStateKindFunc;

		/// <summary>
		/// Raised with the current kind once a batch selection has been applied and the list
		/// refreshed.
		/// </summary>
		public event Action<InventoryStateKind> OnDecisionBatchSelectFunc;

		/// <summary>
		/// Per-flow behavior object. ChangeStateInstance replaces it whenever the state kind
		/// changes. It is null for kinds that CreateInventoryState does not map.
		/// </summary>
		private InventoryStateBase inventoryState;

		private CardInventorySettings m_inventory_settings;

		private InventoryStateKind currentInventoryStateKind;

		/// <summary>
		/// The kind that was active before the last real change. OnCardMoveCancel returns to it
		/// when leaving move mode or the auto-select picker.
		/// </summary>
		private InventoryStateKind prevOpenMode;

		/// <summary>
		/// Confirmation dialog for card moves. It stays null until its asynchronous load in
		/// Initialize completes, and then it is reused for every move.
		/// </summary>
		private ui.card.CardCheckWindow moveCheckWindow;

		private ui.card.BatchSelectWindow batchSelectWindow;

		private ui.card.CardInveSortSelectWindow sortSelectWindow;

		private ui.card.CardInveSortSelectWindow buddySortSelectWindow;

		private ui.card.CardInveSelectListWindow filterSelectWindow;

		/// <summary>
		/// Material settings dialog for auto fusion. Its decision goes to
		/// onDecisionFusionMaterialSetting, and it is opened from onOpenMaterialSettingWindow.
		/// </summary>
		private ui.card.AutoFusionMaterialSettingWindow m_auto_fusion_mat_select_window;

		private ui.card.AutoLoveupMaterialSettingWindow m_auto_loveup_mat_select_window;

		/// <summary>
		/// Working copies of CardMgr's kept auto settings, made by Clone in ChangeAutoFusionState.
		/// The material windows read and edit these copies, not CardMgr's objects.
		/// </summary>
		private AutoFusionShowReceiveData m_auto_fusion_settings;

		private AutoLoveupShowReceiveData m_auto_loveup_settings;

		/// <summary>
		/// Set by ChangeAutoFusionState. While it is true, the material setting handlers send the
		/// settings to the server and leave the picker.
		/// </summary>
		private bool m_is_from_decision;

		/// <summary>
		/// True until the first Open. Open reads it to choose the fusion base scroll restore over
		/// the remembered ids.
		/// </summary>
		private bool m_first_open = true;

		/// <summary>
		/// Scroll positions indexed by the InventoryViewMode value, so every view mode used here
		/// must stay within 0 to 4. UpdateViewMode fills the entry for the view being left, and
		/// Close fills it in the material kinds.
		/// </summary>
		private Vector3[] m_save_poss = new Vector3[5];

		/// <summary>
		/// Base card uniqid taken from Open's argument or from Close in ExpBaseSelect. The next
		/// Open scrolls back to it.
		/// </summary>
		private long m_last_base_select_uniqid;

		/// <summary>
		/// Material ids remembered by Open's arguments and by Close. Open resets each one to zero
		/// once it has scrolled to it, so each id applies to one reopening only.
		/// </summary>
		private int m_last_select_cardid;

		private int m_last_select_sphrid;

		private int m_last_select_buddyid;

		private long m_last_select_uniqid;

		/// <summary>
		/// Non-null while a skill parameter cache run is in progress. The run's completion callback
		/// sets it back to null, and IsLogingCacheSkillParameter tests it.
		/// </summary>
		private SkillParameterCacheRunner.RunnerImpl cacheRunner;

		/// <summary>
		/// PlayerPrefs keys for the packed batch-selection toggles, one per flow and move
		/// direction. OnDecisionBatchSelect writes them and OnOpenBatchSelectWindow reads them
		/// back.
		/// </summary>
		private static readonly string MOVE_TO_WAREHOUSE_FLAGS_KEY = "MOVE_TO_WAREHOUSE_FLAGS";

		private static readonly string MOVE_TO_INVENTORY_FLAGS_KEY = "MOVE_TO_INVENTORY_FLAGS";

		private static readonly string FUSION_SELECT_FLAGS_KEY = "FUSION_SELECT_FLAGS";

		private static readonly string SELL_CARD_SELECT_FLAGS_KEY = "SELL_SELECT_FLAGS";

		private static readonly string SELL_SPHERE_SELECT_FLAGS_KEY = "SELL_SPHERE_SELECT_FLAGS";

		/// <summary>
		/// Backing field of isOpen.
		/// </summary>
		private bool m_is_open;

		// 一覧の行のアイコンが共有する画像キャッシュ
		public Utility.ObjectCache IconCache { get; } = new Utility.ObjectCache();

		public InventoryStateKind currentKind
		{
			get
			{
				return currentInventoryStateKind;
			}
			private set
			{
				// Only a real change moves the old kind into prevOpenMode, so setting the same
				// kind twice keeps the earlier kind to return to. Example: going from
				// ExpBaseSelect to CardMoveSelect makes prevKind ExpBaseSelect, and setting
				// CardMoveSelect again leaves it there.
				if (value != currentInventoryStateKind)
				{
					prevOpenMode = currentInventoryStateKind;
				}
				currentInventoryStateKind = value;
			}
		}

		/// <summary>
		/// The kind OnCardMoveCancel would return to, exposed read-only.
		/// </summary>
		public InventoryStateKind prevKind
		{
			get
			{
				return prevOpenMode;
			}
		}

		/// <summary>
		/// WaitInAnimationEnd sets this true only after the slide-in finishes; Close and Initialize
		/// set it false. Handlers that check it ignore input during the open animation and after
		/// closing.
		/// </summary>
		public bool isOpen
		{
			get
			{
				return m_is_open;
			}
			private set
			{
				m_is_open = value;
			}
		}

		/// <summary>
		/// The buddy view keeps its own icon view mode, separate from all other views. Switching
		/// between buddy and another view therefore restores each side's last choice.
		/// </summary>
		public ui.common.CardIcon20_00.ViewMode cardViewMode
		{
			get
			{
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
				{
					return m_inventory_settings.buddyViewMode;
				}
				return m_inventory_settings.cardViewMode;
			}
			private set
			{
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
				{
					m_inventory_settings.buddyViewMode = value;
				}
				else
				{
					m_inventory_settings.cardViewMode = value;
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Adds the CardInfo, SphereInfo and BuddyInfo scenes to m_addscene_list after the base
		/// class's own entries.
		/// </summary>
		protected override void registAddScenes()
		{
			base.registAddScenes();
			m_addscene_list.Add(new AddScene("CardInfo", true));
			m_addscene_list.Add(new AddScene("SphereInfo", true));
			m_addscene_list.Add(new AddScene("BuddyInfo", true));
		}

		/// <summary>
		/// Must run before Open. It sets up the settings, the lists, the first state object and the
		/// event wiring, then starts loading six dialogs asynchronously. Each dialog field stays
		/// null until its load callback runs, and some openers check for that.
		/// </summary>
		public void Initialize()
		{
			// The battle plugin is created only when none exists yet. OnDestroy releases it.
			if (TSingleton<BattlePluginMgr>.instanceNoCreate == null)
			{
				TSingleton<BattlePluginMgr>.safeInstance.initialize(BATTLE5_MODE.TEAMBATTLE, true);
			}
			// Both fields are written directly, bypassing the currentKind setter, so the previous
			// kind starts out equal to the current one.
			prevOpenMode = (currentInventoryStateKind = InventoryStateKind.ExpBaseSelect);
			m_inventory_settings = TSingleton<CardInventorySettings>.safeInstance;
			// The page id is used twice. getInventoryStateKindForBit converts it to a state kind,
			// and it is also cast directly to a view mode.
			int open_param = TSingleton<SimpleSceneMgr>.instance.nowPageID;
			m_inventory_settings.currentStateKind = CardInventoryDefs.getInventoryStateKindForBit(open_param);
			m_inventory_settings.currentViewMode = (InventoryViewMode)open_param;
			// Every open starts from an empty selection and freshly built card, stack, warehouse,
			// sphere and buddy lists.
			m_inventory_settings.selectedList.Clear();
			m_inventory_settings.card_list = CardListCreator.all();
			m_inventory_settings.stack_list = CardListCreator.allStack();
			m_inventory_settings.warehouse_list = CardListCreator.allWarehouse();
			m_inventory_settings.sphere_list = CardListCreator.allSphere();
			m_inventory_settings.buddy_list = CardListCreator.allBuddy();
			// The list updater is initialized before the first state object is created. isOpen is
			// still false here, so ChangeStateInstance opens no menu and UpdateInventory only
			// refreshes the list.
			inventoryUI.listUpdater.Initialize();
			ChangeStateInstance(m_inventory_settings.currentStateKind);
			// These handlers are attached once per Initialize. OnDestroy detaches the list click
			// and view toggle handlers.
			inventoryUI.listUpdater.onClickItem += OnClickInventoryItem;
			inventoryUI.filterSortWindow.OnChangeDecisionFunc += OnDecisionFilterAndSort;
			inventoryUI.exFilterSortWindow.OnChangeDecisionFunc += OnDecisionFilterAndSort;
			inventoryUI.sphrFilterSortWindow.OnChangeDecisionFunc += OnDecisionFilterAndSort;
			inventoryUI.buddyFilterSortWindow.OnChangeDecisionFunc += OnDecisionFilterAndSort;
			inventoryUI.viewChangeToggleGroup.OnGroupStateChangeFunc += OnChangeViewMode;
			InitializeFilterSortWindowSetting();
			UpdateInventory();
			// Capacity purchases made with coins refresh the list through OnNotifyCoinUsed.
			TSingleton<CoinCache>.safeInstance.OnUseCoinFunc += OnNotifyCoinUsed;
			// Each dialog is kept hidden after loading and subscribed in its callback. A null load
			// result leaves its field null.
			UIMgr.create2DAsync("CardInve_SellCheck", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
			{
				if (!(a == null))
				{
					moveCheckWindow = a.GetComponent<ui.card.CardCheckWindow>();
					a.SetActive(false);
				}
			}, this);
			UIMgr.create2DAsync("Stock_Window01", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
			{
				if (!(a == null))
				{
					batchSelectWindow = a.GetComponent<ui.card.BatchSelectWindow>();
					batchSelectWindow.OnDecisionBatchSelectFunc += OnDecisionBatchSelect;
					a.SetActive(false);
				}
			}, this);
			UIMgr.create2DAsync("CardInve_MaterialSet", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
			{
				if (!(a == null))
				{
					m_auto_fusion_mat_select_window = a.GetComponent<ui.card.AutoFusionMaterialSettingWindow>();
					m_auto_fusion_mat_select_window.m_on_decision_setting_func += onDecisionFusionMaterialSetting;
					a.SetActive(false);
				}
			}, this);
			UIMgr.create2DAsync("CardInve_FilterMenu03", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
			{
				if (!(a == null))
				{
					sortSelectWindow = a.GetComponent<ui.card.CardInveSortSelectWindow>();
					sortSelectWindow.me_close_callback += OnSelectSortTypeFunc;
					a.SetActive(false);
				}
			}, this);
			UIMgr.create2DAsync("CardInve_FilterMenu06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
			{
				if (!(a == null))
				{
					buddySortSelectWindow = a.GetComponent<ui.card.CardInveSortSelectWindow>();
					buddySortSelectWindow.me_close_callback += OnSelectSortTypeFunc;
					a.SetActive(false);
				}
			}, this);
			UIMgr.create2DAsync("CardInve_FilterMenu04", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
			{
				if (!(a == null))
				{
					filterSelectWindow = a.GetComponent<ui.card.CardInveSelectListWindow>();
					filterSelectWindow.me_close_callback += OnDecisionButtonFunc;
					a.gameObject.SetActive(false);
				}
			}, this);
			inventoryUI.cardViewChangeBtn.OnChangeImageFunc += OnCardViewModeChange;
			// Cleared again explicitly; only the end of the open animation makes the screen accept
			// input.
			isOpen = false;
		}

		/// <summary>
		/// Loads the saved icon view mode and the per-view filter and sort configs, then pushes the
		/// relevant config into the filter windows. In the support deck display, only the ex window
		/// and the three support configs are set up. Otherwise the normal, sphere and buddy windows
		/// are set up from five configs. Initialize calls this, and Open calls it again when the
		/// stored state kind differs from the current one.
		/// </summary>
		private void InitializeFilterSortWindowSetting()
		{
			m_inventory_settings.loadViewMode();
			if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
			{
				m_inventory_settings.filterSortSupportConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Normal);
				m_inventory_settings.filterSortSupportWarehouseConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Warehouse);
				m_inventory_settings.filterSortSupportMaterialConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Material);
				inventoryUI.exFilterSortWindow.OnChangeActiveOpenFunc += OpenExFilterSortWindowSetting;
				inventoryUI.exFilterSortWindow.SetSave(true);
				inventoryUI.exFilterSortWindow.SetActiveSort(m_inventory_settings.filterSortSupportConfig.sort_type);
				inventoryUI.exFilterSortWindow.SetActiveGroup(m_inventory_settings.filterSortSupportConfig.filter_detail.group_id_list);
				inventoryUI.exFilterSortWindow.SetActiveFilter(m_inventory_settings.filterSortSupportConfig.filter_list);
				inventoryUI.exFilterSortWindow.SetActiveFilterType(m_inventory_settings.filterSortSupportConfig.filter_type.ToArray());
			}
			else
			{
				m_inventory_settings.filterSortConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Normal);
				m_inventory_settings.filterSortWarehouseConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Warehouse);
				m_inventory_settings.filterSortMaterialConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Material);
				m_inventory_settings.filterSortSphrConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Sphere);
				m_inventory_settings.filterSortBuddyConfig = m_inventory_settings.loadFilterSortSaveData(InventoryViewMode.Buddy);
				inventoryUI.filterSortWindow.OnChangeActiveOpenFunc += OpenFilterSortWindowSetting;
				inventoryUI.filterSortWindow.SetSave(true);
				inventoryUI.filterSortWindow.SetActiveSort(m_inventory_settings.filterSortConfig.sort_type);
				inventoryUI.filterSortWindow.SetActiveGroup(m_inventory_settings.filterSortConfig.filter_detail.group_id_list);
				inventoryUI.filterSortWindow.SetActiveFilter(m_inventory_settings.filterSortConfig.filter_list);
				inventoryUI.filterSortWindow.SetActiveFilterType(m_inventory_settings.filterSortConfig.filter_type.ToArray());
				inventoryUI.sphrFilterSortWindow.OnChangeActiveOpenFunc += OpenSphrFilterSortWindowSetting;
				inventoryUI.sphrFilterSortWindow.SetSave(true);
				inventoryUI.sphrFilterSortWindow.SetActiveSort(m_inventory_settings.filterSortSphrConfig.sort_type);
				inventoryUI.sphrFilterSortWindow.SetActiveGroup(m_inventory_settings.filterSortSphrConfig.filter_detail.group_id_list);
				inventoryUI.sphrFilterSortWindow.SetActiveFilter(m_inventory_settings.filterSortSphrConfig.filter_list);
				inventoryUI.sphrFilterSortWindow.SetActiveFilterType(m_inventory_settings.filterSortSphrConfig.filter_type.ToArray());
				inventoryUI.sphrFilterSortWindow.SetActiveExFilterType(m_inventory_settings.filterSortSphrConfig.ex_filter_type.ToArray());
				inventoryUI.buddyFilterSortWindow.OnChangeActiveOpenFunc += OpenBuddyFilterSortWindowSetting;
				inventoryUI.buddyFilterSortWindow.SetSave(true);
				inventoryUI.buddyFilterSortWindow.SetActiveSort(m_inventory_settings.filterSortBuddyConfig.sort_type);
				inventoryUI.buddyFilterSortWindow.SetActiveFilter(m_inventory_settings.filterSortBuddyConfig.filter_list);
				inventoryUI.buddyFilterSortWindow.SetActiveFilterType(m_inventory_settings.filterSortBuddyConfig.filter_type.ToArray());
				inventoryUI.buddyFilterSortWindow.SetActiveExFilterType(m_inventory_settings.filterSortBuddyConfig.ex_filter_type.ToArray());
			}
			// The view change button shows the icon mode stored for the current view, buddy or
			// card.
			inventoryUI.cardViewChangeBtn.selectedIndex = (int)cardViewMode;
			// The ex deck button is visible only while a deck selection scene exists and its
			// display is not the plain deck display.
			inventoryUI.exDeckButtonObj.SetActive(TSceneBaseBehaviourSingleton<DeckSl>.instance != null && !decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Deck));
			SetExDeckButtonSprite();
		}

		/// <summary>
		/// Unhooks handlers from objects that can outlive this scene and releases the battle
		/// plugin. It also deletes the settings singleton, so a later Initialize starts from a
		/// fresh instance obtained through safeInstance.
		/// </summary>
		protected override void OnDestroy()
		{
			inventoryUI.listUpdater.onClickItem -= OnClickInventoryItem;
			// Clearing these drops every outside subscriber at once.
			this.OnInventoryDecisionFunc = null;
			this.OnInventoryBackFunc = null;
			if (TSingleton<BattlePluginMgr>.instance != null)
			{
				TSingleton<BattlePluginMgr>.instance.release();
			}
			inventoryUI.viewChangeToggleGroup.OnGroupStateChangeFunc -= OnChangeViewMode;
			m_inventory_settings = null;
			if (TSingleton<CardInventorySettings>.instance != null)
			{
				TSingleton<CardInventorySettings>.delete();
			}
			if (TSingleton<CoinCache>.instance != null)
			{
				TSingleton<CoinCache>.instance.OnUseCoinFunc -= OnNotifyCoinUsed;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// An argument of 0 means "not given". The first switch picks the view mode from the
		/// arguments and the fusion pool. The state is then applied, and the scroll position is
		/// restored before the slide-in starts.
		/// </summary>
		public void Open(long base_card_uniqid = 0L, int material_card_id = 0, int sphr_id = 0, int buddy_id = 0)
		{
			// Read before clearing, so that only the very first call takes the fusion base scroll
			// path below.
			bool first_open = m_first_open;
			m_first_open = false;
			switch (m_inventory_settings.currentStateKind)
			{
			case InventoryStateKind.ExpBaseSelect:
				// A given base uniqid selects the sphere or buddy view when the fusion pool is in
				// that mode and the id is found in that list; the break then leaves the whole
				// switch. Otherwise the view is sphere or buddy by argument, warehouse when the
				// warehouse holds the uniqid, or normal.
				if (base_card_uniqid != 0L)
				{
					m_last_base_select_uniqid = base_card_uniqid;
					if (TSingleton<fusion.CardFusionDataPool>.instance.IsSphere && TSingleton<CardMgr>.instance.GetSphereInfo(base_card_uniqid) != null)
					{
						m_inventory_settings.currentViewMode = InventoryViewMode.Sphere;
						break;
					}
					if (TSingleton<fusion.CardFusionDataPool>.instance.IsBuddy && TSingleton<CardMgr>.instance.GetBuddyInfo(base_card_uniqid) != null)
					{
						m_inventory_settings.currentViewMode = InventoryViewMode.Buddy;
						break;
					}
				}
				if (sphr_id != 0)
				{
					m_inventory_settings.currentViewMode = InventoryViewMode.Sphere;
				}
				else if (buddy_id != 0)
				{
					m_inventory_settings.currentViewMode = InventoryViewMode.Buddy;
				}
				else
				{
					m_inventory_settings.currentViewMode = ((TSingleton<CardWarehouseMgr>.instance != null && TSingleton<CardWarehouseMgr>.instance.GetCardInfoFromUniqID(base_card_uniqid) != null) ? InventoryViewMode.Warehouse : InventoryViewMode.Normal);
				}
				break;
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
				// Material kinds merge the arguments into the remembered ids. Values left over
				// from a previous Close are kept when an argument is 0.
				if (base_card_uniqid != 0L)
				{
					m_last_select_uniqid = base_card_uniqid;
				}
				if (material_card_id != 0)
				{
					m_last_select_cardid = material_card_id;
					// A stack card has no single uniqid, so the uniqid is cleared and the card id
					// alone marks the selection, which selects the Material view below. Example: a
					// stack material card id with no sphere or buddy context gives uniqid 0 and a
					// non-zero card id, so the view is Material.
					if (TSingleton<CardMgr>.instance.isStackCard(material_card_id))
					{
						m_last_select_uniqid = 0L;
					}
				}
				if (sphr_id != 0)
				{
					m_last_select_sphrid = sphr_id;
				}
				if (buddy_id != 0)
				{
					m_last_select_buddyid = buddy_id;
				}
				{
					fusion.CardFusionDataPool fusionPool = TSingleton<fusion.CardFusionDataPool>.instance;
					// A sphere or buddy context comes either from the pool's mode or from any
					// already chosen material of that type.
					if (fusionPool.IsSphere || fusionPool.ExpMaterialList.FindIndex((CardInventorySettings.SelectedData data) => data.isSphere) >= 0)
					{
						m_inventory_settings.currentViewMode = ((m_last_select_uniqid == 0L && m_last_select_cardid != 0) ? InventoryViewMode.Material : InventoryViewMode.Sphere);
					}
					else if (fusionPool.IsBuddy || fusionPool.ExpMaterialList.FindIndex((CardInventorySettings.SelectedData data) => data.isBuddy) >= 0)
					{
						m_inventory_settings.currentViewMode = ((m_last_select_uniqid == 0L && m_last_select_cardid != 0) ? InventoryViewMode.Material : InventoryViewMode.Buddy);
					}
					else if (m_last_select_uniqid == 0L && m_last_select_cardid != 0)
					{
						m_inventory_settings.currentViewMode = InventoryViewMode.Material;
					}
					else
					{
						m_inventory_settings.currentViewMode = ((TSingleton<CardWarehouseMgr>.instance != null && TSingleton<CardWarehouseMgr>.instance.GetCardInfoFromUniqID(m_last_select_uniqid) != null) ? InventoryViewMode.Warehouse : InventoryViewMode.Normal);
					}
					break;
				}
			}
			inventoryUI.cardViewChangeBtn.SetOpenType(CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy) ? ui.common.CardViewImageChangeBtn.OpenType.Buddy : ui.common.CardViewImageChangeBtn.OpenType.Card);
			// The filter windows are reloaded only when the flow has changed since the last Open.
			if (currentKind != m_inventory_settings.currentStateKind)
			{
				InitializeFilterSortWindowSetting();
			}
			ChangeInventoryStateKind(m_inventory_settings.currentStateKind);
			InventoryViewMode currentViewMode = m_inventory_settings.currentViewMode;
			// Reapplies the saved filter and sort for the chosen view before the state refreshes,
			// so the list is in its saved order before the scroll lookups below.
			OnDecisionFilterAndSort(m_inventory_settings.GetFilterSortConfig(currentViewMode));
			inventoryUI.viewChangeToggleGroup.SetToggleState((int)currentViewMode, ui.common.ToggleState.Selected, false);
			inventoryState.UpdateInventory(currentViewMode);
			// On the first open, the fusion kinds scroll to the pool's base card. Later opens use
			// the ids that Close or the arguments left behind.
			if (first_open)
			{
				switch (currentKind)
				{
				case InventoryStateKind.ExpBaseSelect:
				case InventoryStateKind.ExpMaterialSelect:
				case InventoryStateKind.SphereExpMaterialSelect:
				case InventoryStateKind.BuddyExpMaterialSelect:
				{
					fusion.CardFusionDataPool fusionPool = TSingleton<fusion.CardFusionDataPool>.instance;
					if (fusionPool.ExpBaseUniqueID != 0L)
					{
						SetListScrollPosFromUniqID(fusionPool.ExpBaseUniqueID);
					}
					break;
				}
				}
			}
			else
			{
				switch (currentKind)
				{
				case InventoryStateKind.ExpBaseSelect:
					if (m_last_base_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_base_select_uniqid);
					}
					else
					{
						inventoryUI.listUpdater.SetListScrollPos(m_inventory_settings.listScrollPos);
					}
					break;
				// Priority is base uniqid, then material uniqid, then material card id, then the
				// saved position for this view. Each id that is used is reset, so it applies once.
				case InventoryStateKind.ExpMaterialSelect:
					if (m_last_base_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_base_select_uniqid);
						m_last_base_select_uniqid = 0L;
					}
					else if (m_last_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_select_uniqid);
						m_last_select_uniqid = 0L;
					}
					else if (m_last_select_cardid != 0)
					{
						SetListScrollPosFromCardID(m_last_select_cardid);
						m_last_select_cardid = 0;
					}
					else
					{
						inventoryUI.listUpdater.SetListScrollPos(m_save_poss[(int)m_inventory_settings.currentViewMode]);
					}
					break;
				// Here the base uniqid is the last fallback and is kept, unlike in
				// ExpMaterialSelect. A material card id is used only when the pool is not in
				// sphere mode.
				case InventoryStateKind.SphereExpMaterialSelect:
					if (m_last_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_select_uniqid);
						m_last_select_uniqid = 0L;
					}
					else if (!TSingleton<fusion.CardFusionDataPool>.instance.IsSphere && m_last_select_cardid != 0)
					{
						SetListScrollPosFromCardID(m_last_select_cardid);
						m_last_select_cardid = 0;
					}
					else if (m_last_select_sphrid != 0)
					{
						SetListScrollPosFromCardID(m_last_select_sphrid);
						m_last_select_sphrid = 0;
					}
					else if (m_last_base_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_base_select_uniqid);
					}
					else
					{
						inventoryUI.listUpdater.SetListScrollPos(m_save_poss[(int)m_inventory_settings.currentViewMode]);
					}
					break;
				case InventoryStateKind.BuddyExpMaterialSelect:
					if (m_last_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_select_uniqid);
						m_last_select_uniqid = 0L;
					}
					else if (m_last_select_cardid != 0)
					{
						SetListScrollPosFromCardID(m_last_select_cardid);
						m_last_select_cardid = 0;
					}
					else if (m_last_select_buddyid != 0)
					{
						SetListScrollPosFromCardID(m_last_select_buddyid);
						m_last_select_buddyid = 0;
					}
					else if (m_last_base_select_uniqid != 0L)
					{
						SetListScrollPosFromUniqID(m_last_base_select_uniqid);
					}
					else
					{
						inventoryUI.listUpdater.SetListScrollPos(m_save_poss[(int)m_inventory_settings.currentViewMode]);
					}
					break;
				case InventoryStateKind.EvoBaseSelect:
					// Scrolls once to the card id left in GameMgr, then clears that id.
					if (TSingleton<GameMgr>.instance.consistency_card_id != 0)
					{
						SetListScrollPosFromCardID(TSingleton<GameMgr>.instance.consistency_card_id);
						TSingleton<GameMgr>.instance.consistency_card_id = 0;
					}
					break;
				}
			}
			// The icon view mode is applied after the slide-in begins, and the change button is
			// synced to the same stored value.
			PlayInAnimation();
			inventoryUI.listUpdater.ChangeViewMode(cardViewMode);
			inventoryUI.cardViewChangeBtn.selectedIndex = (int)cardViewMode;
		}

		/// <summary>
		/// While the screen is open, closes the old state's menu before replacing it and opens the
		/// new state's menu afterwards. CreateInventoryState is told whether the old menu was open,
		/// so the new state can carry that over.
		/// </summary>
		private void ChangeStateInstance(InventoryStateKind kind)
		{
			if (inventoryState != null && isOpen)
			{
				inventoryState.CloseInventoryMenu(m_inventory_settings.currentViewMode);
			}
			inventoryState = CreateInventoryState(inventoryState, kind);
			if (inventoryState != null && isOpen)
			{
				inventoryState.OpenInventoryMenu(m_inventory_settings.currentViewMode);
			}
		}

		/// <summary>
		/// Maps a kind to a new state object. Base and material selection kinds use the fusion
		/// price display; all the others use the sell price. HowToGetCardSelect reuses
		/// EvoBaseSelectState, one sphere material class serves both the sphere and buddy material
		/// kinds, and unmapped kinds yield null.
		/// </summary>
		private InventoryStateBase CreateInventoryState(InventoryStateBase prevState, InventoryStateKind kind)
		{
			switch (kind)
			{
			case InventoryStateKind.ExpBaseSelect:
			{
				ExpBaseSelectState expBaseSelectState = new ExpBaseSelectState();
				expBaseSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, prevState != null && prevState.IsOpenInventoryMenu);
				return expBaseSelectState;
			}
			case InventoryStateKind.EvoBaseSelect:
			{
				EvoBaseSelectState evoBaseSelectState = new EvoBaseSelectState();
				evoBaseSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, prevState != null && prevState.IsOpenInventoryMenu);
				return evoBaseSelectState;
			}
			case InventoryStateKind.HowToGetCardSelect:
			{
				EvoBaseSelectState evoBaseSelectState2 = new EvoBaseSelectState();
				evoBaseSelectState2.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, prevState != null && prevState.IsOpenInventoryMenu);
				return evoBaseSelectState2;
			}
			case InventoryStateKind.ExpMaterialSelect:
			{
				MaterialSelectState materialSelectState = new MaterialSelectState();
				materialSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, prevState != null && prevState.IsOpenInventoryMenu);
				return materialSelectState;
			}
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
			{
				SphrMaterialSelectState sphrMaterialSelectState = new SphrMaterialSelectState();
				sphrMaterialSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, prevState != null && prevState.IsOpenInventoryMenu);
				return sphrMaterialSelectState;
			}
			case InventoryStateKind.EvoMaterialSelect:
			{
				EvoMaterialSelectState evoMaterialSelectState = new EvoMaterialSelectState();
				evoMaterialSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, prevState != null && prevState.IsOpenInventoryMenu);
				return evoMaterialSelectState;
			}
			case InventoryStateKind.DeckEdit:
			case InventoryStateKind.DeckOneEdit:
			case InventoryStateKind.SupportDeckEdit:
			case InventoryStateKind.SupportDeckOneEdit:
			{
				DeckEditState deckEditState = new DeckEditState();
				deckEditState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return deckEditState;
			}
			case InventoryStateKind.SphereDeckOneEdit:
			case InventoryStateKind.SphereDeckEdit:
			{
				DeckEditSphereState deckEditSphereState = new DeckEditSphereState();
				deckEditSphereState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return deckEditSphereState;
			}
			case InventoryStateKind.BuddyDeckOneEdit:
			case InventoryStateKind.BuddyDeckEdit:
			{
				DeckEditBuddyState deckEditBuddyState = new DeckEditBuddyState();
				deckEditBuddyState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return deckEditBuddyState;
			}
			case InventoryStateKind.SellSelect:
			{
				SellSelectState sellSelectState = new SellSelectState();
				sellSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return sellSelectState;
			}
			case InventoryStateKind.CardMoveSelect:
			{
				CardMoveSelectState cardMoveSelectState = new CardMoveSelectState();
				cardMoveSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return cardMoveSelectState;
			}
			case InventoryStateKind.Inventory:
			{
				InventoryState inventoryState = new InventoryState();
				inventoryState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return inventoryState;
			}
			case InventoryStateKind.AutoFusionSelect:
			case InventoryStateKind.AutoLoveUpSelect:
			{
				// The two auto kinds share initialization and differ only in the class created.
				InventoryStateBase autoSelectState = (kind == InventoryStateKind.AutoFusionSelect) ? (InventoryStateBase)new AutoFusionSelectState() : new AutoLoveUpSelectState();
				autoSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return autoSelectState;
			}
			case InventoryStateKind.Exchange:
			{
				CardExchangeSelectState cardExchangeSelectState = new CardExchangeSelectState();
				cardExchangeSelectState.Initialize(inventoryUI, MoneyDisplayUpdater.PriceType.Sell, prevState != null && prevState.IsOpenInventoryMenu);
				return cardExchangeSelectState;
			}
			default:
				return null;
			}
		}

		/// <summary>
		/// Starts the slide-out and closes any open filter window. It then stores what the next
		/// Open needs: the last selected base in ExpBaseSelect, or the last material ids and the
		/// scroll position of the current view in the material kinds.
		/// </summary>
		public void Close()
		{
			PlayOutAnimation();
			inventoryState.CloseSortAndFilterWindow();
			switch (currentKind)
			{
			case InventoryStateKind.ExpBaseSelect:
				m_last_base_select_uniqid = m_inventory_settings.lastSelectCard.uniqid;
				break;
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
			{
				m_last_select_uniqid = m_inventory_settings.lastSelectCard.uniqid;
				m_last_select_cardid = m_inventory_settings.lastSelectCard.cardid;
				m_last_select_sphrid = m_inventory_settings.lastSelectCard.sphrid;
				// The same position goes both to the settings (the ExpBaseSelect fallback in Open)
				// and to the per-view slot.
				Vector3 listScrollPos = inventoryUI.listUpdater.GetListScrollPos();
				m_inventory_settings.listScrollPos = listScrollPos;
				m_save_poss[(int)m_inventory_settings.currentViewMode] = listScrollPos;
				break;
			}
			}
			// Leaves card move mode's decision hook; removing a handler that is not attached has
			// no effect.
			this.OnInventoryDecisionFunc -= OnDecisionCardMoveSelect;
			// Persists the icon view modes so that InitializeFilterSortWindowSetting can load them
			// on the next Initialize.
			m_inventory_settings.saveViewMode();
			isOpen = false;
		}

		/// <summary>
		/// The settings kind and currentKind are updated first so the new state object sees them,
		/// then the state object is replaced. Inventory and CardMoveSelect start with an empty
		/// selection. The list is refreshed, and OnChangeInventoryStateKindFunc listeners are
		/// notified last.
		/// </summary>
		public void ChangeInventoryStateKind(InventoryStateKind stateKind)
		{
			m_inventory_settings.currentStateKind = stateKind;
			currentKind = stateKind;
			ChangeStateInstance(currentKind);
			switch (stateKind)
			{
			case InventoryStateKind.Inventory:
			case InventoryStateKind.CardMoveSelect:
				m_inventory_settings.selectedList.Clear();
				break;
			}
			UpdateInventory();
			if (this.OnChangeInventoryStateKindFunc != null)
			{
				this.OnChangeInventoryStateKindFunc(stateKind);
			}
		}

		/// <summary>
		/// The state plays its open animation. isOpen becomes true only when the coroutine sees the
		/// list animation stop.
		/// </summary>
		private void PlayInAnimation()
		{
			inventoryState.OpenUI(m_inventory_settings.currentViewMode);
			// StartCoroutine with a string looks the method up by name, so renaming
			// WaitInAnimationEnd breaks this call without a compile error.
			StartCoroutine("WaitInAnimationEnd");
		}

		private void PlayOutAnimation()
		{
			inventoryState.CloseUI(m_inventory_settings.currentViewMode);
			StartCoroutine("WaitOutAnimationEnd");
		}

		/// <summary>
		/// Raises the screen wall for the whole animation and clears it afterwards, polling the
		/// list base's Animation component once per frame.
		/// </summary>
		private IEnumerator WaitInAnimationEnd()
		{
			TSingleton<ScreenEffectMgr>.instance.createWall();
			while (inventoryUI.cardListBaseObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
			TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
			isOpen = true;
		}

		/// <summary>
		/// Same wait as the slide-in, but isOpen is left alone because Close already set it to
		/// false.
		/// </summary>
		private IEnumerator WaitOutAnimationEnd()
		{
			TSingleton<ScreenEffectMgr>.instance.createWall();
			while (inventoryUI.cardListBaseObject.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
			TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
		}

		/// <summary>
		/// Toggles the filter window for the current context: the ex window in the support deck
		/// display, then sphere, then buddy, else the normal window.
		/// </summary>
		private void OnOpenFilterSortWindow(GameObject a)
		{
			if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
			{
				if (inventoryUI.exFilterSortWindow.isOpen)
				{
					inventoryUI.exFilterSortWindow.Close();
				}
				else
				{
					inventoryUI.exFilterSortWindow.Open();
				}
			}
			else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				if (inventoryUI.sphrFilterSortWindow.isOpen)
				{
					inventoryUI.sphrFilterSortWindow.Close();
				}
				else
				{
					inventoryUI.sphrFilterSortWindow.Open();
				}
			}
			else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				if (inventoryUI.buddyFilterSortWindow.isOpen)
				{
					inventoryUI.buddyFilterSortWindow.Close();
				}
				else
				{
					inventoryUI.buddyFilterSortWindow.Open();
				}
			}
			else if (inventoryUI.filterSortWindow.isOpen)
			{
				inventoryUI.filterSortWindow.Close();
			}
			else
			{
				inventoryUI.filterSortWindow.Open();
			}
		}

		/// <summary>
		/// Runs when the normal filter window opens, and from UpdateViewMode. It sets the enabled
		/// filter buttons and the active sort, group, filter and filter types from the current
		/// view's config, then redraws.
		/// </summary>
		private void OpenFilterSortWindowSetting()
		{
			inventoryUI.filterSortWindow.EnableFilterBtn(m_inventory_settings.getEnableFilterList());
			FilterSortConfig filterSortConfig = m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode);
			inventoryUI.filterSortWindow.SetActiveFilter(filterSortConfig.filter_list);
			inventoryUI.filterSortWindow.SetActiveSort(filterSortConfig.sort_type);
			inventoryUI.filterSortWindow.SetActiveGroup(filterSortConfig.filter_detail.group_id_list);
			inventoryUI.filterSortWindow.SetActiveFilterType(filterSortConfig.filter_type.ToArray());
			inventoryUI.filterSortWindow.updateView();
		}

		private void OpenExFilterSortWindowSetting()
		{
			// The ex window takes its enabled filters from the separate ex list.
			inventoryUI.exFilterSortWindow.EnableFilterBtn(m_inventory_settings.getExEnableFilterList());
			FilterSortConfig filterSortConfig = m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode);
			inventoryUI.exFilterSortWindow.SetActiveFilter(filterSortConfig.filter_list);
			inventoryUI.exFilterSortWindow.SetActiveSort(filterSortConfig.sort_type);
			inventoryUI.exFilterSortWindow.SetActiveGroup(filterSortConfig.filter_detail.group_id_list);
			inventoryUI.exFilterSortWindow.SetActiveFilterType(filterSortConfig.filter_type.ToArray());
			inventoryUI.exFilterSortWindow.updateView();
		}

		private void OpenSphrFilterSortWindowSetting()
		{
			inventoryUI.sphrFilterSortWindow.EnableFilterBtn(m_inventory_settings.getEnableFilterList());
			FilterSortConfig filterSortConfig = m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode);
			inventoryUI.sphrFilterSortWindow.SetActiveFilter(filterSortConfig.filter_list);
			inventoryUI.sphrFilterSortWindow.SetActiveSort(filterSortConfig.sort_type);
			inventoryUI.sphrFilterSortWindow.SetActiveGroup(filterSortConfig.filter_detail.group_id_list);
			inventoryUI.sphrFilterSortWindow.SetActiveFilterType(filterSortConfig.filter_type.ToArray());
			inventoryUI.sphrFilterSortWindow.SetActiveExFilterType(filterSortConfig.ex_filter_type.ToArray());
			inventoryUI.sphrFilterSortWindow.updateView();
		}

		/// <summary>
		/// The buddy window is the only one that gets no enabled-filter list.
		/// </summary>
		private void OpenBuddyFilterSortWindowSetting()
		{
			FilterSortConfig filterSortConfig = m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode);
			inventoryUI.buddyFilterSortWindow.SetActiveFilter(filterSortConfig.filter_list);
			inventoryUI.buddyFilterSortWindow.SetActiveSort(filterSortConfig.sort_type);
			inventoryUI.buddyFilterSortWindow.SetActiveGroup(filterSortConfig.filter_detail.group_id_list);
			inventoryUI.buddyFilterSortWindow.SetActiveFilterType(filterSortConfig.filter_type.ToArray());
			inventoryUI.buddyFilterSortWindow.SetActiveExFilterType(filterSortConfig.ex_filter_type.ToArray());
			inventoryUI.buddyFilterSortWindow.updateView();
		}

		/// <summary>
		/// Applies a decided config to the list, reapplies the icon view mode and stores the config
		/// for the current view. Open, UpdateViewMode, OnCardMoveCancel and OnCardMove also call
		/// this to re-sort with a saved config.
		/// </summary>
		private void OnDecisionFilterAndSort(FilterSortConfig config)
		{
			inventoryUI.listUpdater.ChangeFilterAndSort(config);
			inventoryUI.listUpdater.ChangeViewMode(cardViewMode);
			SaveFilterSortConfig(config);
		}

		/// <summary>
		/// Stores a new FilterSortConfig built from the given one in the slot for the current view
		/// mode. In the support deck display, the material, warehouse and remaining card views use
		/// the support slots, while sphere and buddy use the same slots as outside it.
		/// </summary>
		private void SaveFilterSortConfig(FilterSortConfig config)
		{
			if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
			{
				switch (m_inventory_settings.currentViewMode)
				{
				case InventoryViewMode.Material:
					m_inventory_settings.filterSortSupportMaterialConfig = new FilterSortConfig(config);
					break;
				case InventoryViewMode.Warehouse:
					m_inventory_settings.filterSortSupportWarehouseConfig = new FilterSortConfig(config);
					break;
				case InventoryViewMode.Sphere:
					m_inventory_settings.filterSortSphrConfig = new FilterSortConfig(config);
					break;
				case InventoryViewMode.Buddy:
					m_inventory_settings.filterSortBuddyConfig = new FilterSortConfig(config);
					break;
				default:
					m_inventory_settings.filterSortSupportConfig = new FilterSortConfig(config);
					break;
				}
			}
			else
			{
				switch (m_inventory_settings.currentViewMode)
				{
				case InventoryViewMode.Material:
					m_inventory_settings.filterSortMaterialConfig = new FilterSortConfig(config);
					break;
				case InventoryViewMode.Warehouse:
					m_inventory_settings.filterSortWarehouseConfig = new FilterSortConfig(config);
					break;
				case InventoryViewMode.Sphere:
					m_inventory_settings.filterSortSphrConfig = new FilterSortConfig(config);
					break;
				case InventoryViewMode.Buddy:
					m_inventory_settings.filterSortBuddyConfig = new FilterSortConfig(config);
					break;
				default:
					m_inventory_settings.filterSortConfig = new FilterSortConfig(config);
					break;
				}
			}
		}

		/// <summary>
		/// The decision hook fires only after the open animation, so taps during the slide-in are
		/// ignored.
		/// </summary>
		private void OnDecisionButton(GameObject a)
		{
			if (isOpen)
			{
				if (this.OnInventoryDecisionFunc != null)
				{
					this.OnInventoryDecisionFunc();
				}
			}
		}

		private void OnExDeckButton()
		{
			if (isOpen)
			{
				// Flips the ex deck equip display, updates the button sprite, then tells the list
				// to redraw for it.
				m_inventory_settings.isOpenExDeckEquip = !m_inventory_settings.isOpenExDeckEquip;
				SetExDeckButtonSprite();
				inventoryUI.listUpdater.ChangeViewExDeckEquip();
			}
		}

		/// <summary>
		/// Acts only while backButton.isPlaying is false.
		/// </summary>
		private void OnBackButton(GameObject a)
		{
			if (!inventoryUI.backButton.isPlaying)
			{
				if (this.OnInventoryBackFunc != null)
				{
					this.OnInventoryBackFunc();
				}
			}
		}

		private void OnCardViewModeChange(int op)
		{
			// op is the index chosen on the view change button. It is cast to the icon view mode
			// and stored for the buddy view or the card views.
			cardViewMode = (ui.common.CardIcon20_00.ViewMode)op;
			inventoryUI.listUpdater.ChangeViewMode(cardViewMode);
		}

		/// <summary>
		/// Performs the flow's own reaction to a list tap, then forwards the index. In
		/// ExpBaseSelect, the evolution base kinds and the default case, the warehouse view returns
		/// before forwarding.
		/// </summary>
		private void OnClickInventoryItem(int index)
		{
			switch (currentKind)
			{
			case InventoryStateKind.ExpBaseSelect:
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
				{
					return;
				}
				inventoryState.UpdateInventory(m_inventory_settings.currentViewMode);
				break;
			case InventoryStateKind.EvoBaseSelect:
			case InventoryStateKind.HowToGetCardSelect:
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
				{
					return;
				}
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
				{
					MoneyDisplayUpdater moneyUpdater = inventoryUI.moneyUpdater;
					// The evolution price uses the first selected entry as the base, or 0 when
					// nothing is selected. Sphere, buddy and card evolution each have their own
					// calculator; the card one also takes the pool's EvoIndex.
					long baseUniqid;
					if (m_inventory_settings.selectedList.Count != 0)
					{
						baseUniqid = m_inventory_settings.selectedList[0].uniqid;
					}
					else
					{
						baseUniqid = 0L;
					}
					moneyUpdater.UpdateMoneyDisp(fusion.FusionCalculator.CalcSphereEvoPrice(baseUniqid));
				}
				else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
				{
					MoneyDisplayUpdater moneyUpdater = inventoryUI.moneyUpdater;
					long baseUniqid;
					if (m_inventory_settings.selectedList.Count != 0)
					{
						baseUniqid = m_inventory_settings.selectedList[0].uniqid;
					}
					else
					{
						baseUniqid = 0L;
					}
					moneyUpdater.UpdateMoneyDisp(fusion.FusionCalculator.CalcBuddyEvoPrice(baseUniqid));
				}
				else
				{
					MoneyDisplayUpdater moneyUpdater = inventoryUI.moneyUpdater;
					long baseUniqid;
					if (m_inventory_settings.selectedList.Count != 0)
					{
						baseUniqid = m_inventory_settings.selectedList[0].uniqid;
					}
					else
					{
						baseUniqid = 0L;
					}
					moneyUpdater.UpdateMoneyDisp(fusion.FusionCalculator.CalcEvoPrice(baseUniqid, TSingleton<fusion.CardFusionDataPool>.instance.EvoIndex));
				}
				break;
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
			case InventoryStateKind.EvoMaterialSelect:
				inventoryState.UpdateInventory(m_inventory_settings.currentViewMode);
				break;
			case InventoryStateKind.SellSelect:
			{
				// Builds one id per selected entry: the card id for cards, the buddy id for
				// buddies, otherwise the sphere id. The sell price then uses these ids with the
				// uniqid list and the view's list type.
				int[] cardIDs = m_inventory_settings.selectedList.Select(delegate(CardInventorySettings.SelectedData a)
				{
					int result;
					if (a.isCard)
					{
						result = a.cardid;
					}
					else
					{
						result = ((!a.isBuddy) ? a.sphrid : a.buddyId);
					}
					return result;
				}).ToArray();
				MoneyDisplayUpdater moneyUpdater = inventoryUI.moneyUpdater;
				long[] ary_uniqID = m_inventory_settings.selectUniqIDList.ToArray();
				int[] ary_cardID = cardIDs;
				CardSellCalculator.ListType listType;
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
				{
					listType = CardSellCalculator.ListType.Sphere;
				}
				else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
				{
					listType = CardSellCalculator.ListType.Buddy;
				}
				else
				{
					listType = CardSellCalculator.ListType.Card;
				}
				moneyUpdater.UpdateMoneyDisp(CardSellCalculator.CalcSellPrice(ary_uniqID, ary_cardID, listType));
				break;
			}
			// Move mode shows no price, so only the forwarding below runs.
			case InventoryStateKind.CardMoveSelect:
				break;
			default:
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
				{
					return;
				}
				break;
			}
			if (this.OnClickInventoryItemFunc != null)
			{
				this.OnClickInventoryItemFunc(index);
			}
		}

		private void OnNotifyCoinUsed(CoinUseReceiveData data, CommonReceiveData commonData)
		{
			switch ((COIN_USE_TYPE)data.type)
			{
			// Only card capacity extensions refresh the list, since they change how many cards
			// fit.
			case COIN_USE_TYPE.CARD_MAX_EXTEND:
			case COIN_USE_TYPE.CARD_CONTAINER_MAX_EXTEND:
				UpdateInventory();
				break;
			}
		}

		/// <summary>
		/// Always refreshes the list's dynamic content. The state's own update runs only once a
		/// state exists and the screen is open.
		/// </summary>
		public void UpdateInventory()
		{
			inventoryUI.listUpdater.UpdateDynamicList();
			if (inventoryState != null && isOpen)
			{
				inventoryState.UpdateInventory(m_inventory_settings.currentViewMode);
			}
		}

		/// <summary>
		/// Rebuilds the list updater's card list, as opposed to UpdateInventory, which only
		/// refreshes what is shown.
		/// </summary>
		public void RecreateCardIndexList()
		{
			inventoryUI.listUpdater.RecreateCardList();
		}

		public void OpenInventoryMenu()
		{
			inventoryState.OpenInventoryMenu(m_inventory_settings.currentViewMode);
		}

		public void CloseInventoryMenu()
		{
			inventoryState.CloseInventoryMenu(m_inventory_settings.currentViewMode);
		}

		/// <summary>
		/// Ignored when the card info window is missing or already open, or when this screen is not
		/// open. index is a display position that sortedCardIndexAry maps to the raw array.
		/// Example: with sortedCardIndexAry {2, 0, 1}, index 0 gives cardInfoAry[2].
		/// </summary>
		public void OpenCardInfo(int index)
		{
			if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance == null)
			{
				return;
			}
			if (!TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.isClose())
			{
				return;
			}
			if (!isOpen)
			{
				return;
			}
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			int cardIndex = cardListInfo.sortedCardIndexAry[index];
			CardInfo card_info = cardListInfo.cardInfoAry[cardIndex];
			TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.close_end_cb = OnCloseCardInfo;
			// Removed first so it is subscribed once however often this opens; removed again inside
			// OnCloseSphrInfo.
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose -= OnCloseSphrInfo;
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose += OnCloseSphrInfo;
			// Without a deck selection scene, the arthur type and job type fall back to their
			// default values.
			ARTHUR_TYPE arthur_type = (TSceneBaseBehaviourSingleton<DeckSl>.instance == null) ? default(ARTHUR_TYPE) : TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType;
			JOB_TYPE job_type = (TSceneBaseBehaviourSingleton<DeckSl>.instance == null) ? default(JOB_TYPE) : TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedJobType;
			TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.set(card_info, false, arthur_type, job_type);
			// The stored state kind picks the window's buttons and display type. The support deck
			// kinds and the support display outside them use the SUPPORT display.
			switch (m_inventory_settings.currentStateKind)
			{
			case InventoryStateKind.SupportDeckEdit:
			case InventoryStateKind.SupportDeckOneEdit:
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.SUPPORT);
				break;
			case InventoryStateKind.ExpMaterialSelect:
				TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
				break;
			case InventoryStateKind.EvoMaterialSelect:
			{
				// The decide button is offered only for cards whose CSV material type is NONE and
				// that are not in the warehouse. cardID and cardInfo are read back from the window
				// after set.
				CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardID);
				if (cardCsvData != null && cardCsvData.mat_type == CARD_MATERIAL_TYPE.NONE && !TSingleton<CardWarehouseMgr>.instance.isHaveCard(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardInfo.uniqid))
				{
					TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
				}
				else
				{
					TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.NONE, true, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
				}
				break;
			}
			default:
				if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
				{
					TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.SUPPORT);
				}
				else
				{
					TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.BACK, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
				}
				break;
			}
			// Resets the list's press state so that the tap that opened the info window does not
			// count again.
			inventoryUI.listUpdater.disableListPressFlag();
		}

		/// <summary>
		/// In the flows that select cards to consume or trade, a card locked while its info was
		/// open is dropped from the selection, and also from the exchange selection in Exchange.
		/// The list and money display are refreshed in every case.
		/// </summary>
		public void OnCloseCardInfo()
		{
			switch (m_inventory_settings.currentStateKind)
			{
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
			case InventoryStateKind.SellSelect:
			case InventoryStateKind.Exchange:
				if (TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardInfo != null && TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardInfo.is_lock != 0)
				{
					m_inventory_settings.selectedList.RemoveAll((CardInventorySettings.SelectedData data) => data.isCard && data.uniqid == TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardInfo.uniqid);
					inventoryState.UpdateInventory(m_inventory_settings.currentViewMode);
					if (CardInventoryDefs.isInventoryStateKind(InventoryStateKind.Exchange) && TSceneBaseBehaviourSingleton<CardExchange>.instance != null)
					{
						TSceneBaseBehaviourSingleton<CardExchange>.instance.workCardExchange.RemoveSelectUniqueID(TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.cardInfo.uniqid);
					}
				}
				break;
			}
			inventoryUI.listUpdater.UpdateDynamicList();
			inventoryUI.moneyUpdater.UpdatePlayerMoneyDisp();
		}

		public void OnCloseSphrInfo()
		{
			// Unsubscribes itself first so each subscription delivers exactly one close.
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose -= OnCloseSphrInfo;
			switch (m_inventory_settings.currentStateKind)
			{
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.SphereExpMaterialSelect:
			case InventoryStateKind.SellSelect:
				if (TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.workSphrInfo != null && TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.workSphrInfo.is_lock != 0)
				{
					// Only sphere entries with the viewed uniqid are removed, so a card sharing
					// that number is untouched.
					m_inventory_settings.selectedList.RemoveAll((CardInventorySettings.SelectedData data) => data.isSphere && data.uniqid == TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.workSphrInfo.uniqid);
					inventoryState.UpdateInventory(m_inventory_settings.currentViewMode);
				}
				break;
			}
			inventoryUI.listUpdater.UpdateDynamicList();
			inventoryUI.moneyUpdater.UpdatePlayerMoneyDisp();
		}

		public void OnCloseBuddyInfo()
		{
			// Unsubscribes itself on each close, which matches the single add in OpenBuddyInfo.
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.onClose -= OnCloseBuddyInfo;
			switch (m_inventory_settings.currentStateKind)
			{
			case InventoryStateKind.ExpMaterialSelect:
			case InventoryStateKind.BuddyExpMaterialSelect:
			case InventoryStateKind.SellSelect:
				if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.buddyInfo != null && TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.buddyInfo.is_lock != 0)
				{
					m_inventory_settings.selectedList.RemoveAll((CardInventorySettings.SelectedData data) => data.isBuddy && data.uniqid == TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.buddyInfo.uniqid);
					inventoryState.UpdateInventory(m_inventory_settings.currentViewMode);
				}
				break;
			}
			inventoryUI.listUpdater.UpdateDynamicList();
			inventoryUI.moneyUpdater.UpdatePlayerMoneyDisp();
		}

		public void OpenSphereInfo(int _index)
		{
			// As in OpenCardInfo, the display index is mapped through sortedCardIndexAry before
			// reading the raw sphere array.
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			SphrInfo info = cardListInfo.sphrInfoAry[cardListInfo.sortedCardIndexAry[_index]];
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.Open(info, false, false);
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose -= OnCloseSphrInfo;
			TSceneBaseBehaviourSingleton<SphrInfoScene>.instance.onClose += OnCloseSphrInfo;
		}

		public void OpenBuddyInfo(int _index)
		{
			// Same index mapping for the buddy array; the close handler is attached after opening.
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			BuddyInfo info = cardListInfo.buddyInfoAry[cardListInfo.sortedCardIndexAry[_index]];
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.Open(info, false, false);
			TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.onClose += OnCloseBuddyInfo;
		}

		/// <summary>
		/// Acts only while toWarehouseButton.isPlaying is false. A full destination leaves the
		/// input wall up until the error dialog is dismissed.
		/// </summary>
		private void OnCardMoveChange(GameObject a)
		{
			if (!inventoryUI.toWarehouseButton.isPlaying)
			{
				// The wall goes up before the capacity check and, on success, is cleared right
				// away.
				TSingleton<ScreenEffectMgr>.instance.createWall();
				if (IsHaveCardNumError())
				{
					return;
				}
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				// Snapshots the settings so that OnCardMoveCancel can restore the earlier flow's
				// selection and filters.
				m_inventory_settings.SaveSettingsData();
				m_inventory_settings.selectableNum = GetCardMoveSelectableNum(m_inventory_settings.currentViewMode);
				// Entering only when not already in move mode keeps the decision handler from
				// being added twice.
				if (!CardInventoryDefs.isInventoryStateKind(InventoryStateKind.CardMoveSelect))
				{
					ChangeInventoryStateKind(InventoryStateKind.CardMoveSelect);
					this.OnInventoryDecisionFunc += OnDecisionCardMoveSelect;
				}
			}
		}

		/// <summary>
		/// Returns to the state that was current before move mode or the auto-select picker (prevOpenMode)
		/// and restores the snapshot settings and filters.
		/// </summary>
		private void OnCardMoveCancel()
		{
			if (!inventoryUI.moveCancelButton.isPlaying)
			{
				// Both possible decision hooks are removed, so one cancel serves both move mode
				// and the auto-select picker.
				this.OnInventoryDecisionFunc -= OnDecisionCardMoveSelect;
				this.OnInventoryDecisionFunc -= onOpenMaterialSettingWindow;
				m_inventory_settings.RestoreSettingsData();
				ChangeInventoryStateKind(prevOpenMode);
				// Re-sorts with the restored view's saved config after returning to the previous
				// kind.
				OnDecisionFilterAndSort(m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode));
			}
		}

		/// <summary>
		/// Validates the selection under a screen wall. A full destination, an empty selection, or
		/// a CardUtility.GetCardTypeNum result below 10 each show a dialog whose close clears the
		/// wall. When a selected card is in a deck, a warning window comes first, and its left
		/// button leads on to the confirmation.
		/// </summary>
		private void OnDecisionCardMoveSelect()
		{
			TSingleton<ScreenEffectMgr>.instance.createWall();
			if (IsHaveCardNumError())
			{
				return;
			}
			long[] array = m_inventory_settings.selectUniqIDList.ToArray();
			if (array.Length <= 0)
			{
				TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14), StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 100, 10), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12), null, delegate
				{
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				}, null, null, Global.LAYER.N);
			}
			else if (CardUtility.GetCardTypeNum(array) < 10)
			{
				TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14), StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 2), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2), null, delegate
				{
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				}, null, null, Global.LAYER.N);
			}
			else
			{
				CardChecker.CheckType[] ary_checkType = new CardChecker.CheckType[1]
				{
					CardChecker.CheckType.UseDeck
				};
				// Only the deck-use check is requested, for the selected uniqids and card ids.
				List<WarningType> warnings = CardChecker.CheckCardUseWarning(ary_checkType, array, m_inventory_settings.selectCardIDList, null, null);
				if (warnings.Contains(WarningType.UseDeck))
				{
					UIMgr.create2DAsync("CardInve_DeckCheck", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject a)
					{
						if (!(a == null))
						{
							ui.card.DeckCardUseCheckWindow warning_window = a.GetComponent<ui.card.DeckCardUseCheckWindow>();
							warning_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
							warning_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
							warning_window.onLeftButtonFunc += delegate
							{
								warning_window.Close();
								OpenMoveCheckWindow();
							};
							warning_window.onRightButtonFunc += delegate
							{
								warning_window.Close();
							};
							warning_window.notifyBackFunc += delegate
							{
								warning_window.Close();
							};
							// The warning window is created for each use and destroyed after its
							// close animation; the wall is lifted once its open animation ends.
							warning_window.endedCloseAnimationFunc += delegate
							{
								UnityEngine.Object.Destroy(a);
							};
							warning_window.endedOpenAnimationFunc += delegate
							{
								TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
							};
							CardMgr mgr = TSingleton<CardMgr>.instance;
							// Only the selected uniqids that CardMgr reports as in use, with card
							// id 0 passed, are listed.
							warning_window.SetDeckCardUniqIds(array.Where((long uniqid) => mgr.isUseCard(uniqid, 0)).ToArray());
							warning_window.Open(ui.card.DeckCardUseCheckWindow.OpenMode.CardMove);
						}
					}, this);
				}
				else
				{
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					OpenMoveCheckWindow();
				}
			}
		}

		/// <summary>
		/// Handlers are added on every open. CancelMoveConfirmButtonEvents removes them on No, on
		/// back, and after the move response, so they do not pile up. The body text is set only for
		/// the normal and warehouse views.
		/// </summary>
		private void OpenMoveCheckWindow()
		{
			moveCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 0, 0));
			switch (m_inventory_settings.currentViewMode)
			{
			case InventoryViewMode.Normal:
				moveCheckWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 0, 1));
				break;
			case InventoryViewMode.Warehouse:
				moveCheckWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 0, 2));
				break;
			}
			moveCheckWindow.SetCheckCardIDArray(m_inventory_settings.selectUniqIDList, m_inventory_settings.selectCardIDList);
			moveCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
			moveCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
			moveCheckWindow.onLeftButtonFunc += OnMoveConfirmOkButton;
			moveCheckWindow.onRightButtonFunc += OnMoveConfirmNoButton;
			moveCheckWindow.notifyBackFunc += OnMoveConfirmNoButton;
			moveCheckWindow.Open(ui.card.CardCheckWindow.OpenMode.Move, ui.card.CardCheckWindow.ListType.Card);
		}

		private void OnMoveConfirmOkButton()
		{
			// The normal view passes true and the warehouse view false as the first argument of
			// CardMoveSend. OnCardMove handles the response, and no other view sends anything.
			switch (m_inventory_settings.currentViewMode)
			{
			case InventoryViewMode.Normal:
				TSingleton<CardWarehouseMgr>.instance.CardMoveSend(true, m_inventory_settings.selectUniqIDList.ToArray(), OnCardMove);
				break;
			case InventoryViewMode.Warehouse:
				TSingleton<CardWarehouseMgr>.instance.CardMoveSend(false, m_inventory_settings.selectUniqIDList.ToArray(), OnCardMove);
				break;
			}
		}

		private void OnMoveConfirmNoButton()
		{
			CancelMoveConfirmButtonEvents();
			moveCheckWindow.Close();
		}

		private void CancelMoveConfirmButtonEvents()
		{
			moveCheckWindow.onLeftButtonFunc -= OnMoveConfirmOkButton;
			moveCheckWindow.onRightButtonFunc -= OnMoveConfirmNoButton;
			moveCheckWindow.notifyBackFunc -= OnMoveConfirmNoButton;
		}

		/// <summary>
		/// After a move, the selection is cleared, the selectable count is recomputed from the new
		/// totals, and the list is re-sorted and refreshed before the result message.
		/// </summary>
		private void OnCardMove(CardMoveReceiveData recvData)
		{
			CancelMoveConfirmButtonEvents();
			moveCheckWindow.Close();
			m_inventory_settings.ClearSelectedIDList();
			m_inventory_settings.selectableNum = GetCardMoveSelectableNum(m_inventory_settings.currentViewMode);
			OnDecisionFilterAndSort(m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode));
			UpdateInventory();
			InventoryViewMode currentViewMode = m_inventory_settings.currentViewMode;
			// The message is chosen by the view the cards were moved from.
			if (currentViewMode != InventoryViewMode.Warehouse)
			{
				TSingleton<DialogMgr>.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 20, 0), null, null, null);
			}
			else
			{
				TSingleton<DialogMgr>.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 20, 1), null, null, null);
			}
		}

		/// <summary>
		/// Checks room for a move using the same counts that GetCardMoveSelectableNum turns into
		/// free space. The normal view compares card_container_num with card_container_max; the
		/// warehouse view compares GetAllCardNum with card_max. Other views never fail. On failure,
		/// the dialog's close clears the wall the caller raised.
		/// </summary>
		private bool IsHaveCardNumError()
		{
			UserInfo gameUserInfo = TSingleton<GameMgr>.instance.user_info;
			switch (m_inventory_settings.currentViewMode)
			{
			case InventoryViewMode.Normal:
				if (gameUserInfo.card_container_num >= gameUserInfo.card_container_max)
				{
					TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30), StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 100, 0), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13), null, delegate
					{
						TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					}, null, null, Global.LAYER.N);
					return true;
				}
				break;
			case InventoryViewMode.Warehouse:
				if (TSingleton<CardMgr>.instance.GetAllCardNum() >= gameUserInfo.card_max)
				{
					TSingleton<DialogMgr>.instance.openOneBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30), StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 100, 1), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13), null, delegate
					{
						TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					}, null, null, Global.LAYER.N);
					return true;
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Saves the scroll of the view being left, switches the state, re-sorts with the new
		/// view's config and restores its saved scroll. Example: leaving Normal at position p
		/// stores m_save_poss[Normal] = p, and returning later restores p.
		/// </summary>
		private void UpdateViewMode(InventoryViewMode prevMode)
		{
			m_save_poss[(int)prevMode] = inventoryUI.listUpdater.GetListScrollPos();
			inventoryState.ChangeViewMode(m_inventory_settings.currentViewMode);
			OnDecisionFilterAndSort(m_inventory_settings.GetFilterSortConfig(m_inventory_settings.currentViewMode));
			inventoryUI.listUpdater.SetListScrollPos(m_save_poss[(int)m_inventory_settings.currentViewMode]);
			// Only the normal filter window is refreshed here.
			OpenFilterSortWindowSetting();
			if (this.OnChangeInventoryViewModeFunc != null)
			{
				this.OnChangeInventoryViewModeFunc(m_inventory_settings.currentViewMode);
			}
		}

		/// <summary>
		/// Ignored while a cache run is pending. The view mode is stored at once, but
		/// UpdateViewMode waits until skill parameters for the new list are cached. The warehouse
		/// view first fetches its cards from the server.
		/// </summary>
		private void OnChangeViewMode(ui.common.ToggleBase toggle, int op)
		{
			if (IsLogingCacheSkillParameter())
			{
				return;
			}
			// The old mode is captured for the deferred callbacks, which need it to save that
			// view's scroll.
			InventoryViewMode before = m_inventory_settings.currentViewMode;
			m_inventory_settings.currentViewMode = (InventoryViewMode)op;
			// The change button is synced before the state update because cardViewMode now reads
			// the new view's stored mode.
			inventoryUI.cardViewChangeBtn.selectedIndex = (int)cardViewMode;
			inventoryUI.cardViewChangeBtn.SetOpenType(CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy) ? ui.common.CardViewImageChangeBtn.OpenType.Buddy : ui.common.CardViewImageChangeBtn.OpenType.Card);
			switch (m_inventory_settings.currentViewMode)
			{
			case InventoryViewMode.Material:
			{
				CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(InventoryViewMode.Material);
				CacheSkillParameter(cardListInfo.cardInfoAry, delegate
				{
					UpdateViewMode(before);
				});
				return;
			}
			case InventoryViewMode.Warehouse:
				// If the server response leaves cards null, the view still switches, without
				// caching.
				TSingleton<CardWarehouseMgr>.instance.CardWarehouseShowSend(delegate
				{
					if (TSingleton<CardWarehouseMgr>.instance.cards != null)
					{
						CardInfo[] warehouseCards = TSingleton<CardWarehouseMgr>.instance.cards;
						CacheSkillParameter(warehouseCards, delegate
						{
							UpdateViewMode(before);
						});
					}
					else
					{
						UpdateViewMode(before);
					}
				}, false);
				return;
			case InventoryViewMode.Sphere:
			{
				SphrInfo[] sphrInfoAry = TSingleton<CardMgr>.instance.cardshow_data.sphr_array;
				// An empty or missing sphere or buddy list skips caching and falls through to an
				// immediate update.
				if (sphrInfoAry != null && sphrInfoAry.Length > 0)
				{
					CacheSphereSkillParameter(sphrInfoAry, delegate
					{
						UpdateViewMode(before);
					});
					return;
				}
				break;
			}
			case InventoryViewMode.Buddy:
			{
				BuddyInfo[] buddyInfoAry = TSingleton<CardMgr>.instance.cardshow_data.buddy_array;
				if (buddyInfoAry != null && buddyInfoAry.Length > 0)
				{
					CacheBurstSkillParameter(buddyInfoAry, delegate
					{
						UpdateViewMode(before);
					});
					return;
				}
				break;
			}
			}
			UpdateViewMode(before);
		}

		/// <summary>
		/// Does nothing until the window has loaded. Titles and stored toggles depend on the flow
		/// and on the move direction. Kinds not listed here get no title and use the default
		/// toggles.
		/// </summary>
		private void OnOpenBatchSelectWindow()
		{
			if (batchSelectWindow == null)
			{
				return;
			}
			int flags = -1;
			ui.card.BatchSelectWindow.ViweType viewType = ui.card.BatchSelectWindow.ViweType.Card;
			switch (currentKind)
			{
			case InventoryStateKind.CardMoveSelect:
				batchSelectWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 10, 0));
				switch (m_inventory_settings.currentViewMode)
				{
				case InventoryViewMode.Warehouse:
					batchSelectWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 10, 1));
					flags = PlayerPrefs.GetInt(MOVE_TO_INVENTORY_FLAGS_KEY, -1);
					break;
				default:
					batchSelectWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_WAREHOUSE, 10, 2));
					flags = PlayerPrefs.GetInt(MOVE_TO_WAREHOUSE_FLAGS_KEY, -1);
					break;
				}
				break;
			case InventoryStateKind.SellSelect:
				batchSelectWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 30, 0));
				batchSelectWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 30, 1));
				switch (m_inventory_settings.currentViewMode)
				{
				case InventoryViewMode.Sphere:
					viewType = ui.card.BatchSelectWindow.ViweType.Sphere;
					flags = PlayerPrefs.GetInt(SELL_SPHERE_SELECT_FLAGS_KEY, -1);
					break;
				default:
					flags = PlayerPrefs.GetInt(SELL_CARD_SELECT_FLAGS_KEY, -1);
					break;
				}
				break;
			case InventoryStateKind.ExpMaterialSelect:
				batchSelectWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 60));
				batchSelectWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 61));
				flags = PlayerPrefs.GetInt(FUSION_SELECT_FLAGS_KEY, -1);
				break;
			}
			batchSelectWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
			// Sphere sell hides the evolution material toggle.
			batchSelectWindow.SetToggleGroup(currentKind);
			batchSelectWindow.setExceptEvoMatToggleActive(!(viewType == ui.card.BatchSelectWindow.ViweType.Sphere));
			// With nothing stored, 769 (0x301) is used. Traced through the masks below, it gives
			// select type 1 with is_lowest_only and is_except_mat set.
			if (flags == -1)
			{
				flags = 769;
			}
			ui.card.BatchSelectWindow.SelectionDesc selectionDesc = default(ui.card.BatchSelectWindow.SelectionDesc);
			// The low 8 bits hold the select type, and each bit from 0x100 to 0x2000 holds one
			// toggle. OnDecisionBatchSelect packs them the same way.
			selectionDesc.type = (ui.card.BatchSelectWindow.SelectType)(flags & 0xFF);
			selectionDesc.is_lowest_only = (flags & 0x100) != 0;
			selectionDesc.is_except_mat = (flags & 0x200) != 0;
			selectionDesc.is_protected_only = (flags & 0x400) != 0;
			selectionDesc.is_other_ptotected_only = (flags & 0x800) != 0;
			selectionDesc.is_same_card_priority = (flags & 0x1000) != 0;
			selectionDesc.is_fusion_mat = (flags & 0x2000) != 0;
			batchSelectWindow.Open(selectionDesc, viewType);
		}

		/// <summary>
		/// Packs the decided toggles into the layout that OnOpenBatchSelectWindow reads back.
		/// Example: type 2 with only is_protected_only set gives 2 | 0x400 = 1026.
		/// </summary>
		private void OnDecisionBatchSelect(ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			int flags = (int)_data.type;
			if (_data.is_lowest_only)
			{
				flags |= 0x100;
			}
			if (_data.is_except_mat)
			{
				flags |= 0x200;
			}
			if (_data.is_protected_only)
			{
				flags |= 0x400;
			}
			if (_data.is_other_ptotected_only)
			{
				flags |= 0x800;
			}
			if (_data.is_same_card_priority)
			{
				flags |= 0x1000;
			}
			if (_data.is_fusion_mat)
			{
				flags |= 0x2000;
			}
			// The current selection is cleared first, so a batch replaces it rather than adding to
			// it.
			m_inventory_settings.ClearSelectedIDList();
			switch (currentKind)
			{
			case InventoryStateKind.SellSelect:
				BatchSelectForCardSell(_data);
				switch (m_inventory_settings.currentViewMode)
				{
				case InventoryViewMode.Sphere:
					PlayerPrefs.SetInt(SELL_SPHERE_SELECT_FLAGS_KEY, flags);
					break;
				default:
					PlayerPrefs.SetInt(SELL_CARD_SELECT_FLAGS_KEY, flags);
					break;
				}
				break;
			case InventoryStateKind.CardMoveSelect:
				// For a move, the selection feeds straight into OnDecisionCardMoveSelect, inside
				// BatchSelectForCardMove.
				BatchSelectForCardMove(_data);
				switch (m_inventory_settings.currentViewMode)
				{
				case InventoryViewMode.Warehouse:
					PlayerPrefs.SetInt(MOVE_TO_INVENTORY_FLAGS_KEY, flags);
					break;
				default:
					PlayerPrefs.SetInt(MOVE_TO_WAREHOUSE_FLAGS_KEY, flags);
					break;
				}
				break;
			case InventoryStateKind.ExpMaterialSelect:
				BatchSelectForMaterial(_data);
				PlayerPrefs.SetInt(FUSION_SELECT_FLAGS_KEY, flags);
				break;
			}
			// Writes the prefs to disk at once, then refreshes the list and notifies listeners.
			PlayerPrefs.Save();
			UpdateInventory();
			if (this.OnDecisionBatchSelectFunc != null)
			{
				this.OnDecisionBatchSelectFunc(currentKind);
			}
		}

		/// <summary>
		/// Finds the raw array index of the uniqid in the current view's list, then its display
		/// position through sortedCardIndexAry. If nothing matches, index ends at the array length,
		/// IndexOf returns -1 and the list goes to the top; an item hidden by the filter also goes
		/// to the top. Example: raw [A, B, C] with target B gives index 1, and with
		/// sortedCardIndexAry {2, 1, 0} the position is 1.
		/// </summary>
		private void SetListScrollPosFromUniqID(long _uniqid)
		{
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			int index = 0;
			if (m_inventory_settings.currentViewMode == InventoryViewMode.Sphere && cardListInfo.sphrInfoAry != null)
			{
				SphrInfo[] sphrInfoAry = cardListInfo.sphrInfoAry;
				foreach (SphrInfo sphrInfo in sphrInfoAry)
				{
					if (sphrInfo.uniqid == _uniqid)
					{
						break;
					}
					index++;
				}
			}
			else if (m_inventory_settings.currentViewMode == InventoryViewMode.Buddy && cardListInfo.buddyInfoAry != null)
			{
				BuddyInfo[] buddyInfoAry = cardListInfo.buddyInfoAry;
				foreach (BuddyInfo buddyInfo in buddyInfoAry)
				{
					if (buddyInfo.uniqid == _uniqid)
					{
						break;
					}
					index++;
				}
			}
			else if (cardListInfo.cardInfoAry != null)
			{
				CardInfo[] cardInfoAry = cardListInfo.cardInfoAry;
				foreach (CardInfo cardInfo in cardInfoAry)
				{
					if (cardInfo.uniqid == _uniqid)
					{
						break;
					}
					index++;
				}
			}
			int position = Array.IndexOf(cardListInfo.sortedCardIndexAry, index);
			if (position >= 0)
			{
				inventoryUI.listUpdater.SetItemIndex(position);
			}
			else
			{
				inventoryUI.listUpdater.SetListScrollPos(Vector3.zero);
			}
		}

		/// <summary>
		/// Same lookup by type id (sphere id, buddy id or card id). The first matching raw entry
		/// wins, so when one card is owned several times the earliest copy is shown.
		/// </summary>
		private void SetListScrollPosFromCardID(int _cardid)
		{
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			int index = 0;
			if (m_inventory_settings.currentViewMode == InventoryViewMode.Sphere && cardListInfo.sphrInfoAry != null)
			{
				SphrInfo[] sphrInfoAry = cardListInfo.sphrInfoAry;
				foreach (SphrInfo sphrInfo in sphrInfoAry)
				{
					if (sphrInfo.sphrid == _cardid)
					{
						break;
					}
					index++;
				}
			}
			else if (m_inventory_settings.currentViewMode == InventoryViewMode.Buddy && cardListInfo.buddyInfoAry != null)
			{
				BuddyInfo[] buddyInfoAry = cardListInfo.buddyInfoAry;
				foreach (BuddyInfo buddyInfo in buddyInfoAry)
				{
					if (buddyInfo.buddyid == _cardid)
					{
						break;
					}
					index++;
				}
			}
			else if (cardListInfo.cardInfoAry != null)
			{
				CardInfo[] cardInfoAry = cardListInfo.cardInfoAry;
				foreach (CardInfo cardInfo in cardInfoAry)
				{
					if (cardInfo.cardid == _cardid)
					{
						break;
					}
					index++;
				}
			}
			int position = Array.IndexOf(cardListInfo.sortedCardIndexAry, index);
			if (position >= 0)
			{
				inventoryUI.listUpdater.SetItemIndex(position);
			}
			else
			{
				inventoryUI.listUpdater.SetListScrollPos(Vector3.zero);
			}
		}

		private bool isRarityBySelectionDesc(CardInfo _info, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(_info.cardid);
			return isRarityBySelectionDesc(cardCsvData.rarity, _data);
		}

		/// <summary>
		/// Only the Below select types filter by rarity. An item passes when its rarity is at most
		/// the cap from ConvToRarity, which differs for sphere views. Every other type lets all
		/// rarities through.
		/// </summary>
		private bool isRarityBySelectionDesc(int _rarity, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			switch (_data.type)
			{
			case ui.card.BatchSelectWindow.SelectType.HNBelow:
			case ui.card.BatchSelectWindow.SelectType.RBelow:
			case ui.card.BatchSelectWindow.SelectType.SRBelow:
			case ui.card.BatchSelectWindow.SelectType.URBelow:
			case ui.card.BatchSelectWindow.SelectType.MRBelow:
			case ui.card.BatchSelectWindow.SelectType.MMRBelow:
			{
				RARITY rARITY = ui.card.BatchSelectWindow.ConvToRarity(_data.type, CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere));
				if (_rarity > (int)rARITY)
				{
					return false;
				}
				break;
			}
			}
			return true;
		}

		private bool isLowestLvBySelectionDesc(CardInfo _info, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			return isLowestLvBySelectionDesc(_info.lv, _data);
		}

		/// <summary>
		/// With is_lowest_only set, only level 1 passes.
		/// </summary>
		private bool isLowestLvBySelectionDesc(int _lv, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			if (_data.is_lowest_only && _lv != 1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// With is_except_mat set, cards that CardEvoDataContainer counts as materials are
		/// rejected.
		/// </summary>
		private bool isExeptMatBySelectionDesc(CardInfo _info, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			if (_data.is_except_mat && TSingleton<CardEvoDataContainer>.instance.isMaterial(_info.cardid))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// With is_fusion_mat set, only cards whose is_stack is 1 pass. Of those, the ones
		/// FusionChecker.IsFameUpCard reports for the current fusion base are rejected. When no
		/// base card is found, that second check is skipped.
		/// </summary>
		private bool isFusionMatBySelectionDesc(CardInfo _info, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(_info.cardid);
			long lastBaseUniqid = TSingleton<fusion.CardFusionDataPool>.safeInstance.ExpBaseUniqueID;
			CardInfo cardInfoFromUniqID = TSingleton<CardMgr>.instance.GetCardInfoFromUniqID(lastBaseUniqid);
			if (_data.is_fusion_mat)
			{
				if (cardCsvData.is_stack != 1)
				{
					return false;
				}
				if (cardInfoFromUniqID != null && fusion.FusionChecker.IsFameUpCard(cardInfoFromUniqID.cardid, _info.cardid))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// With both toggles set or neither set, there is no lock filter. Protected-only keeps
		/// is_lock 1; other-protected-only keeps is_lock 0.
		/// </summary>
		private bool isProtectedBySelectionDesc(CardInfo _info, ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			if (_data.is_protected_only && !_data.is_other_ptotected_only && _info.is_lock != 1)
			{
				return false;
			}
			if (_data.is_other_ptotected_only && !_data.is_protected_only && _info.is_lock != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Candidates are the raw normal and material lists combined and sorted by MultiComparer
		/// rather than in on-screen order, so the lowest add_exp and rarity come first. With
		/// same-card priority, a first pass selects every unused non-stack card other than the
		/// base, provided a base card exists and IsBaseCardFameMax is false for its id.
		/// </summary>
		private void BatchSelectForMaterial(ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.instance;
			CardDataContainer cardDataContainer = TSingleton<CardDataContainer>.instance;
			fusion.CardFusionDataPool fusionPool = TSingleton<fusion.CardFusionDataPool>.instance;
			long lastBaseUniqid = fusionPool.ExpBaseUniqueID;
			CardInfo cardInfoFromUniqID = cardMgr.GetCardInfoFromUniqID(lastBaseUniqid);
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(InventoryViewMode.Normal);
			CardUtility.CardListInfo cardListInfo2 = CardUtility.GetCardListInfo(InventoryViewMode.Material);
			List<CardInfo> candidates = new List<CardInfo>(cardListInfo.cardInfoAry);
			candidates.AddRange(cardListInfo2.cardInfoAry);
			candidates.Sort(new MultiComparer());
			List<long> preselectedUniqids = new List<long>();
			if (_data.is_same_card_priority)
			{
				foreach (CardInfo card in candidates)
				{
					CardIDPair cardIDPair = new CardIDPair();
					cardIDPair.uniqid = card.uniqid;
					cardIDPair.cardid = card.cardid;
					if (!cardMgr.isUseCard(cardIDPair.uniqid, cardIDPair.cardid) && fusionPool.ExpBaseUniqueID != cardIDPair.uniqid)
					{
						CardCsvData cardCsvData = cardDataContainer.getCardCsvData(cardIDPair.cardid);
						if (cardInfoFromUniqID != null && cardCsvData.is_stack != 1 && !m_inventory_settings.IsBaseCardFameMax(cardIDPair.cardid))
						{
							preselectedUniqids.Add(cardIDPair.uniqid);
							m_inventory_settings.CardSelectProcess(cardIDPair);
						}
					}
				}
			}
			// The main pass stops once IsSelectedMaximum is true. It skips cards in use, the base,
			// cards taken in the first pass, and any card a toggle rejects.
			for (int i = 0; i < candidates.Count; i++)
			{
				CardInfo cardInfo = candidates[i];
				CardIDPair cardIDPair2 = new CardIDPair();
				cardIDPair2.cardid = cardInfo.cardid;
				cardIDPair2.uniqid = cardInfo.uniqid;
				if (m_inventory_settings.IsSelectedMaximum())
				{
					break;
				}
				if (cardMgr.isUseCard(cardIDPair2.uniqid, cardIDPair2.cardid))
				{
					continue;
				}
				if (fusionPool.ExpBaseUniqueID != 0L && fusionPool.ExpBaseUniqueID == cardIDPair2.uniqid)
				{
					continue;
				}
				if (preselectedUniqids.Contains(cardIDPair2.uniqid))
				{
					continue;
				}
				if (!isRarityBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				if (!isLowestLvBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				if (!isExeptMatBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				if (!isFusionMatBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				CardCsvData cardCsvData2 = cardDataContainer.getCardCsvData(cardIDPair2.cardid);
				// A stack card is selected with its full owned count from GetCardNum; other cards
				// are selected one at a time.
				if (cardCsvData2.is_stack == 1)
				{
					int cardNum = cardMgr.GetCardNum(cardIDPair2.cardid);
					m_inventory_settings.CardSelectProcess(cardIDPair2, cardNum);
				}
				else
				{
					m_inventory_settings.CardSelectProcess(cardIDPair2);
				}
			}
		}

		/// <summary>
		/// Walks the current view in display order, skipping cards in use and those the rarity,
		/// level, material and lock toggles reject, and selects the rest. It ends by calling
		/// OnDecisionCardMoveSelect, so a batch goes straight to the checks and the confirmation.
		/// </summary>
		private void BatchSelectForCardMove(ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			CardMgr instance = TSingleton<CardMgr>.instance;
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			List<long> list = new List<long>();
			int cardMoveSelectableNum = GetCardMoveSelectableNum(m_inventory_settings.currentViewMode);
			for (int i = 0; i < cardListInfo.sortedCardIndexAry.Length; i++)
			{
				if (list.Count >= cardMoveSelectableNum)
				{
					break;
				}
				CardInfo cardInfo = cardListInfo.cardInfoAry[cardListInfo.sortedCardIndexAry[i]];
				if (instance.isUseCard(cardInfo.uniqid, cardInfo.cardid))
				{
					continue;
				}
				if (!isRarityBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				if (!isLowestLvBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				if (!isExeptMatBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				if (!isProtectedBySelectionDesc(cardInfo, _data))
				{
					continue;
				}
				CardIDPair cardIDPair = new CardIDPair();
				cardIDPair.uniqid = cardInfo.uniqid;
				cardIDPair.cardid = cardInfo.cardid;
				m_inventory_settings.CardSelectProcess(cardIDPair);
			}
			OnDecisionCardMoveSelect();
		}

		/// <summary>
		/// Walks the current view in display order. Locked and in-use entries are never picked,
		/// whatever the protect toggles say.
		/// </summary>
		private void BatchSelectForCardSell(ui.card.BatchSelectWindow.SelectionDesc _data)
		{
			CardMgr instance = TSingleton<CardMgr>.instance;
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(m_inventory_settings.currentViewMode);
			List<long> list = new List<long>();
			for (int i = 0; i < cardListInfo.sortedCardIndexAry.Length; i++)
			{
				if (list.Count >= Const.CARD_SELL_MAX)
				{
					break;
				}
				InventoryViewMode currentViewMode = m_inventory_settings.currentViewMode;
				if (currentViewMode != InventoryViewMode.Sphere)
				{
					CardInfo cardInfo = cardListInfo.cardInfoAry[cardListInfo.sortedCardIndexAry[i]];
					if (instance.isUseCard(cardInfo.uniqid, cardInfo.cardid) || cardInfo.is_lock != 0)
					{
						continue;
					}
					if (!isRarityBySelectionDesc(cardInfo, _data))
					{
						continue;
					}
					if (!isLowestLvBySelectionDesc(cardInfo, _data))
					{
						continue;
					}
					if (!isExeptMatBySelectionDesc(cardInfo, _data))
					{
						continue;
					}
					CardIDPair cardIDPair = new CardIDPair();
					cardIDPair.uniqid = cardInfo.uniqid;
					cardIDPair.cardid = cardInfo.cardid;
					m_inventory_settings.CardSelectProcess(cardIDPair);
					continue;
				}
				// Sphere entries check sphere deck use and take rarity from SphrContainer. Only
				// the rarity and level toggles apply to them.
				SphrInfo sphrInfo = cardListInfo.sphrInfoAry[cardListInfo.sortedCardIndexAry[i]];
				if (instance.isUseSphereDeck(sphrInfo.uniqid, sphrInfo.sphrid) || sphrInfo.is_lock != 0)
				{
					continue;
				}
				SphrCsvData sphrCsvData = TSingleton<SphrContainer>.instance.getData(sphrInfo.sphrid);
				if (!isRarityBySelectionDesc(sphrCsvData.rarity, _data) || !isLowestLvBySelectionDesc(sphrInfo.lv, _data))
				{
					continue;
				}
				CardIDPair cardIDPair2 = new CardIDPair();
				cardIDPair2.uniqid = sphrInfo.uniqid;
				cardIDPair2.sphrid = sphrInfo.sphrid;
				m_inventory_settings.CardSelectProcess(cardIDPair2);
			}
		}

		/// <summary>
		/// Returns free space at the destination, capped at CARD_MOVE_MAX; other view modes give 0
		/// and a negative free space is returned unchanged. Example: card_container_max 300 with
		/// card_container_num 290 gives 10 from the normal view, unless CARD_MOVE_MAX is smaller.
		/// </summary>
		private int GetCardMoveSelectableNum(InventoryViewMode _currentViewMode)
		{
			CardMgr instance = TSingleton<CardMgr>.instance;
			int freeSpace = 0;
			switch (m_inventory_settings.currentViewMode)
			{
			case InventoryViewMode.Normal:
				freeSpace = TSingleton<GameMgr>.instance.user_info.card_container_max - TSingleton<GameMgr>.instance.user_info.card_container_num;
				break;
			case InventoryViewMode.Warehouse:
				freeSpace = TSingleton<GameMgr>.instance.user_info.card_max - instance.GetAllCardNum();
				break;
			}
			int result;
			if (CardInventoryDefs.CARD_MOVE_MAX < freeSpace)
			{
				result = CardInventoryDefs.CARD_MOVE_MAX;
			}
			else
			{
				result = freeSpace;
			}
			return result;
		}

		private void OnWarehouseExtend()
		{
			// Opens the extension purchase flow for the warehouse. A completed purchase comes back
			// through OnNotifyCoinUsed.
			TSingleton<ui.cmn.ExtendedPurchaseExecutor>.safeInstance.Open(ui.cmn.ExtendedPurchaseExecutor.Extension.Warehouse);
		}

		/// <summary>
		/// Enters the picker of the cards that auto fusion (or auto love-up) uses: the kept settings are copied, their cards
		/// are selected under the picker's own state kind, and the decision opens the material settings, whose decision sends
		/// the selection (from a decision) and, as the cancel button does, goes back to the state it came from (OnCardMoveCancel).
		/// </summary>
		public void ChangeAutoFusionState(ui.card_inve.AutoSelectWindow.AutoSelectMode _new_mode)
		{
			CardMgr cardMgr = TSingleton<CardMgr>.instance;
			bool is_fusion = _new_mode == ui.card_inve.AutoSelectWindow.AutoSelectMode.FUSION;
			// Later window decisions edit these copies instead of the objects held by CardMgr.
			m_auto_fusion_settings = Clone(cardMgr.auto_fusion_settings);
			m_auto_loveup_settings = Clone(cardMgr.auto_loveup_settings);
			m_inventory_settings.SaveSettingsData();
			m_inventory_settings.selectedList.Clear();
			// A null uniqid list counts as empty. Each kept uniqid becomes a selected entry before
			// the state switch, so the picker opens with those cards marked.
			foreach (long uniqid in (is_fusion ? cardMgr.auto_fusion_settings.uniqids : cardMgr.auto_loveup_settings.uniqids) ?? new long[0])
			{
				m_inventory_settings.selectedList.Add(new CardInventorySettings.SelectedData { uniqid = uniqid, cardId = cardMgr.GetCardInfoFromUniqID(uniqid).cardid });
			}
			m_is_from_decision = true;
			// Assignment, not +=, replaces every earlier handler. OnCardMoveCancel removes it
			// again.
			this.OnInventoryDecisionFunc = onOpenMaterialSettingWindow;
			ChangeInventoryStateKind(is_fusion ? InventoryStateKind.AutoFusionSelect : InventoryStateKind.AutoLoveUpSelect);
		}

		/// <summary>Opens the material settings with the kept ones; love-up has no window of its own, so its settings go as kept.</summary>
		private void onOpenMaterialSettingWindow()
		{
			if (inventoryState is AutoLoveUpSelectState)
			{
				onDecisionLoveupMaterialSetting(new ui.card.AutoLoveupMaterialSettingWindow.SelectionDesc { notify_type = (AUTO_FUSION_NOTIFY_TYPE)m_auto_loveup_settings.notify_type });
				return;
			}
			// Settings stored as numbers become booleans by being non-zero; rarity and notify type
			// are cast back to their enums.
			m_auto_fusion_mat_select_window.Open(new ui.card.AutoFusionMaterialSettingWindow.SelectionDesc
			{
				rarity_less_equal = (RARITY)m_auto_fusion_settings.rarity_less_equal, is_lowest_only = m_auto_fusion_settings.is_lv1only != 0,
				is_except_mat = m_auto_fusion_settings.is_ignore_evolution_material != 0, is_same_card_prio = m_auto_fusion_settings.is_prefer_same_card != 0,
				is_fusion_mat_only = m_auto_fusion_settings.is_fusion_material_only != 0, notify_type = (AUTO_FUSION_NOTIFY_TYPE)m_auto_fusion_settings.notify_type
			});
		}

		/// <summary>
		/// The server is told only when the window was opened from a decision. The local copy is
		/// always updated. m_auto_fusion_settings is assigned by ChangeAutoFusionState, which opens this
		/// window.
		/// </summary>
		private void onDecisionFusionMaterialSetting(ui.card.AutoFusionMaterialSettingWindow.SelectionDesc _data)
		{
			// The receive handler removes itself on the reply. OnCardMoveCancel then restores the
			// snapshot taken in ChangeAutoFusionState and returns to the earlier state.
			if (m_is_from_decision)
			{
				TSingleton<CardMgr>.instance.OnAutoFusionSetReceiveFunc += OnAutoFusionSetReceive;
				TSingleton<CardMgr>.instance.AutoFusionSetSend(m_inventory_settings.selectUniqIDList.ToArray(), _data.rarity_less_equal, _data.is_same_card_prio, _data.is_lowest_only, _data.is_except_mat, _data.is_fusion_mat_only, _data.notify_type);
				OnCardMoveCancel();
			}
			// The booleans are stored back as 1 or 0 in the local copy, whether or not anything
			// was sent.
			m_auto_fusion_settings.rarity_less_equal = (int)_data.rarity_less_equal;
			m_auto_fusion_settings.is_prefer_same_card = (sbyte)(_data.is_same_card_prio ? 1 : 0);
			m_auto_fusion_settings.is_lv1only = (sbyte)(_data.is_lowest_only ? 1 : 0);
			m_auto_fusion_settings.is_ignore_evolution_material = (sbyte)(_data.is_except_mat ? 1 : 0);
			m_auto_fusion_settings.is_fusion_material_only = (sbyte)(_data.is_fusion_mat_only ? 1 : 0);
			m_auto_fusion_settings.notify_type = (int)_data.notify_type;
		}

		private void OnAutoFusionSetReceive()
		{
			TSingleton<CardMgr>.instance.OnAutoFusionSetReceiveFunc -= OnAutoFusionSetReceive;
			TSingleton<DialogMgr>.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 0, 2), null, null, null);
		}

		private void onDecisionLoveupMaterialSetting(ui.card.AutoLoveupMaterialSettingWindow.SelectionDesc _data)
		{
			if (m_is_from_decision)
			{
				TSingleton<CardMgr>.instance.OnAutoLoveupSetReceiveFunc += OnAutoLoveupSetReceive;
				TSingleton<CardMgr>.instance.AutoLoveupSetSend(m_inventory_settings.selectUniqIDList.ToArray(), _data.notify_type);
				OnCardMoveCancel();
			}
			// is_favorite_only is reset to 0 here every time.
			m_auto_loveup_settings.is_favorite_only = 0;
			m_auto_loveup_settings.notify_type = (int)_data.notify_type;
		}

		private void OnAutoLoveupSetReceive()
		{
			TSingleton<CardMgr>.instance.OnAutoLoveupSetReceiveFunc -= OnAutoLoveupSetReceive;
			TSingleton<DialogMgr>.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 0, 2), null, null, null);
		}

		/// <summary>
		/// Copies only the settings fields; the kept uniqids are not carried over.
		/// </summary>
		private AutoFusionShowReceiveData Clone(AutoFusionShowReceiveData _data)
		{
			return new AutoFusionShowReceiveData
			{
				rarity_less_equal = _data.rarity_less_equal,
				is_prefer_same_card = _data.is_prefer_same_card,
				is_lv1only = _data.is_lv1only,
				is_ignore_evolution_material = _data.is_ignore_evolution_material,
				is_fusion_material_only = _data.is_fusion_material_only,
				notify_type = _data.notify_type
			};
		}

		private AutoLoveupShowReceiveData Clone(AutoLoveupShowReceiveData _data)
		{
			return new AutoLoveupShowReceiveData
			{
				notify_type = _data.notify_type
			};
		}

		/// <summary>
		/// False until Open has run once.
		/// </summary>
		public bool isOpenedOnce
		{
			get
			{
				return !m_first_open;
			}
		}

		/// <summary>
		/// Only one cache run is expected at a time; an existing run triggers Debug.Break, which
		/// pauses the editor. Completion clears cacheRunner before the callback, so the callback
		/// may start a new run.
		/// </summary>
		private void CacheSkillParameter(CardInfo[] _card_info_ary, Action callback)
		{
			if (cacheRunner != null)
			{
				Debug.Break();
			}
			cacheRunner = SkillParameterCacheRunner.StartCardInfo(_card_info_ary, this, delegate
			{
				cacheRunner = null;
				callback();
			});
		}

		private void CacheSphereSkillParameter(SphrInfo[] ary_info, Action _callback)
		{
			if (cacheRunner != null)
			{
				Debug.Break();
			}
			cacheRunner = SkillParameterCacheRunner.StartSphrInfo(ary_info, this, delegate
			{
				cacheRunner = null;
				_callback();
			});
		}

		private void CacheBurstSkillParameter(BuddyInfo[] ary_info, Action _callback)
		{
			if (cacheRunner != null)
			{
				Debug.Break();
			}
			cacheRunner = SkillParameterCacheRunner.StartBuddyInfo(ary_info, this, delegate
			{
				cacheRunner = null;
				_callback();
			});
		}

		private bool IsLogingCacheSkillParameter()
		{
			return cacheRunner != null;
		}

		/// <summary>
		/// Buddy views use their own sort window. Nothing happens until the normal window has
		/// finished loading.
		/// </summary>
		public void OpenSortSelectWindow(card_filtersort.SORT _current_type)
		{
			if (!(sortSelectWindow == null))
			{
				if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
				{
					buddySortSelectWindow.Open(_current_type);
				}
				else
				{
					sortSelectWindow.Open(_current_type);
				}
			}
		}

		/// <summary>
		/// Sends the chosen sort to the first open filter window, checked in a fixed order. With no
		/// window open, the choice is dropped.
		/// </summary>
		private void OnSelectSortTypeFunc(card_filtersort.SORT _set_type)
		{
			if (inventoryUI.filterSortWindow.isOpen)
			{
				inventoryUI.filterSortWindow.OnSelectSortTypeFunc(_set_type);
			}
			else if (inventoryUI.exFilterSortWindow.isOpen)
			{
				inventoryUI.exFilterSortWindow.OnSelectSortTypeFunc(_set_type);
			}
			else if (inventoryUI.sphrFilterSortWindow.isOpen)
			{
				inventoryUI.sphrFilterSortWindow.OnSelectSortTypeFunc(_set_type);
			}
			else if (inventoryUI.buddyFilterSortWindow.isOpen)
			{
				inventoryUI.buddyFilterSortWindow.OnSelectSortTypeFunc(_set_type);
			}
		}

		public void OpenFilterSelectWindow(string[] _window_text, int _select_index)
		{
			// Shows the given texts with the given index preselected. The choice comes back
			// through OnDecisionButtonFunc.
			if (!(filterSelectWindow == null))
			{
				filterSelectWindow.OpenWithTextsAndIndex(_window_text, _select_index);
			}
		}

		/// <summary>
		/// Routes the chosen index to the first open filter window in the same order as
		/// OnSelectSortTypeFunc.
		/// </summary>
		private void OnDecisionButtonFunc(int _index)
		{
			if (inventoryUI.filterSortWindow.isOpen)
			{
				inventoryUI.filterSortWindow.OnDecisionButtonFunc(_index);
			}
			else if (inventoryUI.exFilterSortWindow.isOpen)
			{
				inventoryUI.exFilterSortWindow.OnDecisionButtonFunc(_index);
			}
			else if (inventoryUI.sphrFilterSortWindow.isOpen)
			{
				inventoryUI.sphrFilterSortWindow.OnDecisionButtonFunc(_index);
			}
			else if (inventoryUI.buddyFilterSortWindow.isOpen)
			{
				inventoryUI.buddyFilterSortWindow.OnDecisionButtonFunc(_index);
			}
		}

		/// <summary>
		/// Picks the ex deck side button sprite from the deck selection display and the equip
		/// toggle: the _00 name when off and the _01 name when on. Buddy shares the sphere sprite
		/// names, and other displays leave the sprite as it is.
		/// </summary>
		private void SetExDeckButtonSprite()
		{
			if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
			{
				inventoryUI.exDeckButtonSprite.spriteName = ((!m_inventory_settings.isOpenExDeckEquip) ? "SideBtn_Exdeck_00" : "SideBtn_Exdeck_01");
			}
			else if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Sphere))
			{
				inventoryUI.exDeckButtonSprite.spriteName = ((!m_inventory_settings.isOpenExDeckEquip) ? "SideBtn_Sphrdeck_00" : "SideBtn_Sphrdeck_01");
			}
			else if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Buddy))
			{
				inventoryUI.exDeckButtonSprite.spriteName = ((!m_inventory_settings.isOpenExDeckEquip) ? "SideBtn_Sphrdeck_00" : "SideBtn_Sphrdeck_01");
			}
		}
	}
}

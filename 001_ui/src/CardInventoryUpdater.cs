/*
 * Drives the inventory's scrolling list of cards, spheres or buddies from the shared
 * CardInventorySettings singleton. A caller stores a filter/sort config with
 * SetFilterAndSortConfig or ChangeFilterAndSort. Sort then rebuilds the list for the current
 * viewMode from its full source. Filter reorders that list and records which uniqids are active,
 * and UpdateDynamicList reapplies the last view mode to the icons and resizes the list. View mode,
 * support target and equip marks are pushed to the child icon components found at call time, so
 * they reach only the icons that exist at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using card_filtersort;
using card_inve;
using ui;
using ui.common;
using ui.card_inve;
using ui.card;
using proto;

public class CardInventoryUpdater : INSMonoBehaviour 
{
    /// <summary>
    /// List view whose item count is set from the current view's list in CardInventorySettings;
    /// updateItems redraws its items.
    /// </summary>
    [SerializeField]
    private ui.common.DynamicList m_card_list;
	[SerializeField]
	private GameObject m_empty_obj;						//!< 該当 NGUIオブジェクト
	/// <summary>
	/// Text shown inside m_empty_obj when the current list is empty; UpdateListItemCount fills it
	/// from the CARD_INVENTORY string table.
	/// </summary>
	[SerializeField]
	private UILabel m_empty_label;
    /// <summary>
    /// Working filter/sort settings, null until SetFilterAndSortConfig runs. Filter reads it, so a
    /// config must be set before RecreateCardList is called.
    /// </summary>
    private card_filtersort.FilterSortConfig m_filter_sort_config;
    /// <summary>
    /// View mode last applied by ChangeViewMode; UpdateDynamicList reapplies it so the icons keep
    /// the chosen mode. Starts as Rarity.
    /// </summary>
    private CardIcon20_00.ViewMode m_last_select_mode = CardIcon20_00.ViewMode.Rarity;

    public delegate void OnClickItemFunc(int index);
    /// <summary>
    /// Raised by OnClickItem with the clicked list index, before the list is refreshed.
    /// </summary>
    public event OnClickItemFunc onClickItem = null;

    /// <summary>
    /// Sizes the list to the current view mode's list and redraws it, without sorting or filtering,
    /// so the lists are used as they already stand in CardInventorySettings. Any view mode not
    /// named here falls back to card_list.
    /// </summary>
    public void Initialize()
	{
        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        switch (card_inventory_settings.viewMode)
        {
            case InventoryViewMode.Material:
            {
                    UpdateListItemCount(card_inventory_settings.stack_list.Count);
            }
            break;
            case InventoryViewMode.Warehouse:
            {
                    UpdateListItemCount(card_inventory_settings.warehouse_list.Count);
            }
            break;
            case InventoryViewMode.Sphere:
            {
                UpdateListItemCount(card_inventory_settings.sphere_list.Count);
            }
            break;

            case InventoryViewMode.Buddy:
            {
                UpdateListItemCount(card_inventory_settings.buddy_list.Count);
            }
            break;
            default:
            {
                    UpdateListItemCount(card_inventory_settings.card_list.Count);
            }
            break;
        }
        m_card_list.updateItems();
	}

    /// <summary>
    /// Applies view_mode to every CardIcon20_00, Sphere20_00 and BuddyIcon20_00 currently under
    /// this object and remembers it. Card icons also get a view target: Support in the support deck
    /// edit kinds or when the support deck display is on, otherwise Normal.
    /// </summary>
    public void ChangeViewMode(CardIcon20_00.ViewMode view_mode)
    {
        CardIcon20_00[] ci_list = this.gameObject.GetComponentsInChildren<CardIcon20_00>();
        Sphere20_00[] si_list = this.gameObject.GetComponentsInChildren<Sphere20_00>();
        BuddyIcon20_00[] bi_list = this.gameObject.GetComponentsInChildren<BuddyIcon20_00>();

        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        CardIcon20_00.ViewTarget card_view_target = CardIcon20_00.ViewTarget.Normal;

        switch (card_inventory_settings.invenKind)
        {
            case InventoryStateKind.SupportDeckEdit:
            case InventoryStateKind.SupportDeckOneEdit:
                {
                    card_view_target = CardIcon20_00.ViewTarget.Support;
                }
                break;

            default:
                break;
        }

        // カード一覧で個別設定してるっぽいのでここも一応条件に入れておく
        if(decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
        {
            card_view_target = CardIcon20_00.ViewTarget.Support;
        }

        foreach (CardIcon20_00 ci in ci_list)
        {
            // The comparison is taken before viewMode is assigned on the next line, so it tells
            // setViewTarget whether the mode is unchanged; swapping the two lines would make it
            // always true.
            ci.setViewTarget(card_view_target, (ci.viewMode == view_mode));
            ci.viewMode = view_mode;
        }

        foreach (Sphere20_00 si in si_list)
        {
            si.viewMode = view_mode;
        }

        foreach (BuddyIcon20_00 bi in bi_list)
        {
            bi.viewMode = view_mode;
        }

        m_last_select_mode = view_mode;
    }
    /// <summary>
    /// Marks each icon under this object with the types whose selected deck uses it. Only the
    /// support, sphere and buddy deck edit kinds do this; any other kind leaves the icons
    /// untouched.
    /// </summary>
    public void ChangeViewExDeckEquip()
    {
        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        switch (card_inventory_settings.invenKind)
        {
            case InventoryStateKind.SupportDeckEdit:
            case InventoryStateKind.SupportDeckOneEdit:
                {
                    CardMgr card_mgr = TSingleton<CardMgr>.Instance;
                    DeckSl deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
                    CardIcon20_00[] ci_list = this.gameObject.GetComponentsInChildren<CardIcon20_00>();
                    for (int i = 0; i < ci_list.Length; ++i)
                    {
                        CardInfo cardinfo = card_mgr.GetCardInfoFromUniqID(ci_list[i].Info.uniqid);
                        CardIcon20_00.EquipArthurTypeMask mask = (CardIcon20_00.EquipArthurTypeMask)0;
                        // When isOpenExDeckEquip is off, the mask stays 0, so any
                        // existing marks are cleared.
                        if (card_inventory_settings.isOpenExDeckEquip)
                        {
                            // Walks ARTHUR_TYPE from MERCENARY while its int value is below 5 and
                            // sets bit 1 << value for each type whose selected deck holds this
                            // card; e.g. matches for values 1 and 3 give mask 0x0A.
                            for (ARTHUR_TYPE at = ARTHUR_TYPE.MERCENARY; (int)at < 5; ++at)
                            {
                                // Only the deck at each type's currently selected index is
                                // checked, so the marks reflect those selected decks alone.
                                DeckInfo deckInfo = deckSl.GetDeckInfoProxy(at, deckSl.GetArthurSelectedDeckIndex(at));
                                if (DeckUtility.IsUseSupportCardFromSupportDeck(cardinfo, deckInfo))
                                {
                                    mask |= (CardIcon20_00.EquipArthurTypeMask)(0x01 << (int)at);
                                }
                            }
                        }
                        ci_list[i].setSupportEquipArthurTypeMask(mask, true);                        
                    }
                }
                break;
            case InventoryStateKind.SphereDeckOneEdit:
            case InventoryStateKind.SphereDeckEdit:
                {
                    CardMgr card_mgr = TSingleton<CardMgr>.Instance;
                    DeckSl deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
                    // Same scheme as the support branch, checked against sphere decks and written
                    // as Sphere20_00 masks.
                    Sphere20_00[] ci_list = this.gameObject.GetComponentsInChildren<Sphere20_00>();
                    for (int i = 0; i < ci_list.Length; ++i)
                    {
                        SphrInfo sphereinfo = card_mgr.GetSphereInfo(ci_list[i].sphereInfo.uniqid);
                        Sphere20_00.EquipArthurTypeMask mask = (Sphere20_00.EquipArthurTypeMask)0;
                        if (card_inventory_settings.isOpenExDeckEquip)
                        {
                            for (ARTHUR_TYPE at = ARTHUR_TYPE.MERCENARY; (int)at < 5; ++at)
                            {
                                DeckInfo deckInfo = deckSl.GetDeckInfoProxy(at, deckSl.GetArthurSelectedDeckIndex(at));
                                if (DeckUtility.IsUseSphererFromSphererDeck(sphereinfo, deckInfo))
                                {
                                    mask |= (Sphere20_00.EquipArthurTypeMask)(0x01 << (int)at);
                                }
                            }
                        }
                        ci_list[i].setEquipArthurTypeMask(mask, true);
                    }
                }
                break;
            case InventoryStateKind.BuddyDeckOneEdit:
            case InventoryStateKind.BuddyDeckEdit:
                {
                    CardMgr card_mgr = TSingleton<CardMgr>.Instance;
                    DeckSl deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
                    // Same scheme again, checked against buddy decks and written as BuddyIcon20_00
                    // masks.
                    BuddyIcon20_00[] ci_list = this.gameObject.GetComponentsInChildren<BuddyIcon20_00>();
                    for (int i = 0; i < ci_list.Length; ++i)
                    {
                        BuddyInfo buddyInfo = card_mgr.GetBuddyInfo(ci_list[i].buddyInfo.uniqid);
                        BuddyIcon20_00.EquipArthurTypeMask mask = (BuddyIcon20_00.EquipArthurTypeMask)0;
                        if (card_inventory_settings.isOpenExDeckEquip)
                        {
                            for (ARTHUR_TYPE at = ARTHUR_TYPE.MERCENARY; (int)at < 5; ++at)
                            {
                                DeckInfo deckInfo = deckSl.GetDeckInfoProxy(at, deckSl.GetArthurSelectedDeckIndex(at));
                                if (DeckUtility.IsUseBuddyFromBuddyDeck(buddyInfo, deckInfo))
                                {
                                    mask |= (BuddyIcon20_00.EquipArthurTypeMask)(0x01 << (int)at);
                                }
                            }
                        }
                        ci_list[i].setEquipArthurTypeMask(mask, true);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Builds the filter set, splits the current view's list into deck, fit and not-fit groups,
    /// writes the results back to CardInventorySettings and saves the config. It works on whatever
    /// list Sort last produced, which is why UpdateFilterAndSort calls Sort first.
    /// </summary>
    private void Filter()
    {
        // Copies the configured filters so the state-specific ones added below are never stored in
        // m_filter_sort_config.
        List<card_filtersort.FILTER_CONFIG> filter_list = new List<card_filtersort.FILTER_CONFIG>(m_filter_sort_config.filter_list);
        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        AddExtendFilter(card_inventory_settings.invenKind, filter_list);
        // While moving a card, the previous state's filters are added as well, so both sets apply
        // at once; nothing extra is added if no CardInventory instance exists.
        if (CardInventoryDefs.isInventoryStateKind(InventoryStateKind.CardMoveSelect))
        {
            // カード選択時にフィルター情報を常駐させる
            if (TSceneBaseBehaviourSingleton<CardInventory>.Instance != null)
            {
                AddExtendFilter(TSceneBaseBehaviourSingleton<CardInventory>.Instance.prevKind, filter_list);
            }
        }
        // filterForInventory takes the config by ref, so any change it makes to it is what gets
        // saved at the end.
        card_filtersort.FilterResult result = null;
        switch (card_inventory_settings.viewMode)
        {
            case InventoryViewMode.Material:
                {
                    result = CardListCreator.filterForInventory(card_inventory_settings.stack_list, filter_list, ref m_filter_sort_config);
                }
                break;
            case InventoryViewMode.Warehouse:
                {
                    result = CardListCreator.filterForInventory(card_inventory_settings.warehouse_list, filter_list, ref m_filter_sort_config);
                }
                break;
            case InventoryViewMode.Buddy:
                {
                    result = CardListCreator.filterForInventory(card_inventory_settings.buddy_list, filter_list, ref m_filter_sort_config);
                }
                break;
            case InventoryViewMode.Sphere:
                {
                    result = CardListCreator.filterForInventory(card_inventory_settings.sphere_list, filter_list, ref m_filter_sort_config);
                }
                break;
            default:
                {
                    result = CardListCreator.filterForInventory(card_inventory_settings.card_list, filter_list, ref m_filter_sort_config);
                }
                break;
        }

        // Active ids are the deck entries followed by the fit entries; not-fit entries stay in the
        // list but are marked non-active.
        card_inventory_settings.active_uniqids = result.deck_list.Concat(result.fit_list).ToArray();
        card_inventory_settings.non_active_uniqids = result.not_fit_list.ToArray();
        switch (card_inventory_settings.viewMode)
        {
            case InventoryViewMode.Material:
                {
                    // The list is reordered rather than shrunk: e.g. deck [A], fit [B, C], not-fit
                    // [D] gives [A, B, C, D], with D still shown but not active.
                    card_inventory_settings.stack_list = result.deck_list.Concat(result.fit_list).Concat(result.not_fit_list).ToList();
                }
                break;
            case InventoryViewMode.Warehouse:
                {
                    card_inventory_settings.warehouse_list = result.deck_list.Concat(result.fit_list).Concat(result.not_fit_list).ToList();
                }
                break;
            case InventoryViewMode.Sphere:
                {
                    card_inventory_settings.sphere_list = result.deck_list.Concat(result.fit_list).Concat(result.not_fit_list).ToList();
                }
                break;
            case InventoryViewMode.Buddy:
                {
                    card_inventory_settings.buddy_list = result.deck_list.Concat(result.fit_list).Concat(result.not_fit_list).ToList();
                }
                break;
            default:
                {
                    card_inventory_settings.card_list = result.deck_list.Concat(result.fit_list).Concat(result.not_fit_list).ToList();
                }
                break;
        }

        card_inventory_settings.saveFilterSortSaveData(m_filter_sort_config);
    }
    /// <summary>
    /// Appends the fixed filters for one inventory state to out_filter_list; HowToGetCardSelect and
    /// any state not listed add none. Exchange adds EXCEPT_NOT_STACK plus every flag in the
    /// CardExchange shop data, the flags only when that instance exists.
    /// </summary>
    private void AddExtendFilter(card_inve.InventoryStateKind inventory_state, List<card_filtersort.FILTER_CONFIG> out_filter_list)
    {
        switch (inventory_state)
        {
            case InventoryStateKind.DeckEdit:
            case InventoryStateKind.DeckOneEdit:
            case InventoryStateKind.SphereDeckOneEdit:
            case InventoryStateKind.SphereDeckEdit:
            case InventoryStateKind.BuddyDeckOneEdit:
            case InventoryStateKind.BuddyDeckEdit:
                {
                    out_filter_list.Add(card_filtersort.FILTER_CONFIG.FRONT_DECK);
                }
                break;

            case InventoryStateKind.SupportDeckEdit:
            case InventoryStateKind.SupportDeckOneEdit:
                {
                    out_filter_list.Add(card_filtersort.FILTER_CONFIG.FRONT_SUPPORTDECK);
                }
                break;

            case InventoryStateKind.EvoBaseSelect:
                {
                    out_filter_list.Add(card_filtersort.FILTER_CONFIG.EXCEPT_NOT_EVO);
                }
                break;

            case InventoryStateKind.HowToGetCardSelect:
                {
                }
                break;

            case InventoryStateKind.EvoMaterialSelect:
                {
                    out_filter_list.Add(card_filtersort.FILTER_CONFIG.EXCEPT_NOT_EVO_MAT);
                }
                break;

            case InventoryStateKind.Exchange:
                {
                    out_filter_list.Add(card_filtersort.FILTER_CONFIG.EXCEPT_NOT_STACK);
                    if (TSceneBaseBehaviourSingleton<CardExchange>.Instance != null)
                    {
                        foreach (var ex_filter in TSceneBaseBehaviourSingleton<CardExchange>.Instance.shopBaseData_.m_all_str_filter_flg)
                        {
                            out_filter_list.Add(ex_filter);
                        }
                    }
                }
                break;

            case InventoryStateKind.ExpMaterialSelect:
            {
                    out_filter_list.Add(FILTER_CONFIG.FRONT_FAME_UP);
            }
            break;
        case InventoryStateKind.SphereExpMaterialSelect:
            case InventoryStateKind.BuddyExpMaterialSelect:
            {
                    out_filter_list.Add(FILTER_CONFIG.FRONT_MATERIAL_TYPE);
            }
            break;
            default:
                break;
        }
    }

    /// <summary>
    /// Replaces the current view's list with a freshly sorted copy of its full source, which undoes
    /// the reordering from any earlier Filter. Material ignores the config's sort type; the other
    /// views use m_filter_sort_config.sort_type.
    /// </summary>
    private void Sort()
    {       
        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        switch (card_inventory_settings.viewMode)
        {
            case InventoryViewMode.Material:
                {
                    // 合成素材は並び順を固定
                    card_inventory_settings.stack_list = CardListCreator.sort(CardListCreator.allStack(), SORT.MAT_TYPE_UP);
                }
                break;
            case InventoryViewMode.Warehouse:
                {
                    card_inventory_settings.warehouse_list = CardListCreator.sort(CardListCreator.allWarehouse(), m_filter_sort_config.sort_type);
                }
                break;
            case InventoryViewMode.Sphere:
                {
                    card_inventory_settings.sphere_list = CardListCreator.sort(CardListCreator.allSphere(), m_filter_sort_config.sort_type);
                }
                break;
            case InventoryViewMode.Buddy:
                {
                    card_inventory_settings.buddy_list = CardListCreator.sort(CardListCreator.allBuddy(), m_filter_sort_config.sort_type);
                }
                break;
            default:
                {
                    card_inventory_settings.card_list = CardListCreator.sort(CardListCreator.all(), m_filter_sort_config.sort_type);
                }
                break;
        }
    }
    /// <summary>
    /// Stores a new FilterSortConfig built from config rather than config itself; it does not
    /// refresh the list.
    /// </summary>
    public void SetFilterAndSortConfig(FilterSortConfig config)
    {
        m_filter_sort_config = new FilterSortConfig(config);
    }
    public void ChangeFilterAndSort(FilterSortConfig filter_sort_config)
    {
        SetFilterAndSortConfig(filter_sort_config);
        UpdateFilterAndSort();
    }
    /// <summary>
    /// Order matters: Sort rebuilds from the full source, Filter reorders that result and marks the
    /// active ids, then UpdateDynamicList resizes the list and redraws it with the last view mode.
    /// </summary>
    private void UpdateFilterAndSort()
    {
        Sort();
        Filter();
        UpdateDynamicList();
    }
    /// <summary>
    /// Forwards the click to the onClickItem subscribers, then redraws the list unless the state is
    /// one of the two one-card edit kinds.
    /// </summary>
    public void OnClickItem(int index)
    {
        onClickItem(index);
        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        switch (card_inventory_settings.invenKind)
        {
            case InventoryStateKind.DeckOneEdit:
                                         // 一体編成の場合はオンクリック内でダイナミックリストの再設定が発生するのでfalse
            case InventoryStateKind.SupportDeckOneEdit:
                break;
            default:
                UpdateDynamicList();
                break;
        }
    }
    /// <summary>
    /// Shows either the list or the empty notice, and any count of zero or below takes the empty
    /// branch. The CARD_INVENTORY string index starts at 0, becomes 10 in Sphere view, and gets 1
    /// added in the support deck edit kinds; e.g. Sphere view in SupportDeckEdit reads index 11,
    /// and Buddy view in DeckEdit reads 0.
    /// </summary>
    private void UpdateListItemCount(int count)
    {
        if (count > 0)
        {
            m_empty_obj.SetActive(false);
            m_card_list.setItemCount(count);
        }
        else
        {
            CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;

            int empty_text_null_offset = 0;

            m_empty_obj.SetActive(true);
            if(CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
            {
                empty_text_null_offset = 10;
            }
            else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
            {
                // DevelへCL→P35の順でコミットされてしまったため
                // バディのみP35の仕様と同じく0番目が参照されるように設定
                empty_text_null_offset = 0;
            }
            switch (card_inventory_settings.invenKind)
            {
                case InventoryStateKind.SupportDeckEdit:
                case InventoryStateKind.SupportDeckOneEdit:
                    m_empty_label.text = StrTable.format(StrTable.MAIN_ID.CARD_INVENTORY, 10, empty_text_null_offset + 1);
                    break;
                default:
                    {
                        m_empty_label.text = StrTable.format(StrTable.MAIN_ID.CARD_INVENTORY, 10, empty_text_null_offset);
                    }
                    break;
            }

            // バージョンとスクロールの仕様上
            // リスト表示は0がエラーよけでリストに入っているので0を設定。
            m_card_list.setItemCount(0);
        }
    }

    /// <summary>
    /// Reapplies m_last_select_mode to the current icons, sizes the list to the current view's list
    /// (card_list for views not named) and redraws it. It neither sorts nor filters.
    /// </summary>
    public void UpdateDynamicList()
    {
        ChangeViewMode(m_last_select_mode);

        CardInventorySettings card_inventory_settings = TSingleton<CardInventorySettings>.Instance;
        switch (card_inventory_settings.viewMode)
        {
            case InventoryViewMode.Material:
                {
                    UpdateListItemCount(card_inventory_settings.stack_list.Count);
                }
                break;
            case InventoryViewMode.Warehouse:
                {
                    UpdateListItemCount(card_inventory_settings.warehouse_list.Count);
                }
                break;
            case InventoryViewMode.Buddy:
                {
                    UpdateListItemCount(card_inventory_settings.buddy_list.Count);
                }
                break;
            case InventoryViewMode.Sphere:
                {
                    UpdateListItemCount(card_inventory_settings.sphere_list.Count);
                }
                break;
            default:
                {
                    UpdateListItemCount(card_inventory_settings.card_list.Count);
                }
                break;
        }
        m_card_list.updateItems();
    }
	
	// カードリストを再生成
	public void RecreateCardList()
	{
		// 切り捨てしていたときのカードリストを復元するために再作成
		UpdateFilterAndSort();
	}

    // 最終切り替え状態を取得
    public CardIcon20_00.ViewMode GetLastViewMode()
    {
        return m_last_select_mode;
    }

    public void SetListScrollPos(Vector3 pos)
    {
        m_card_list.setTarget(pos, true, false);
    }

    public Vector3 GetListScrollPos()
    {
        return m_card_list.getScrollPos();
    }

    public void SetItemIndex(int index)
    {
        m_card_list.setItemIndex(index, false);
    }

    public void disableListPressFlag()
    {
        m_card_list.disablePressFlag();
    }
};

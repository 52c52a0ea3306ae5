/*
 * Builds lists of indices into the player's card, stack, warehouse, sphr and buddy arrays, then
 * sorts or filters such index lists in place of the records themselves. Sorting and filtering each
 * run a build, use and clear cycle on the shared static m_card_table. createCardTable wraps each
 * listed record in a CardFilterSortData keyed by its index, the comparer or filter function reads
 * that table, and clearCardTable empties it afterwards. sort turns a SORT value into an ordered
 * chain of key and direction pairs that MultiComparer tries in turn. The filter overloads fold the
 * config list into a 64-bit flag and pass it, with the detail settings, to a filter function.
 */
using decksl;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using proto;
using card_inve;
using card_filtersort;


///リスト作成の最小単位
public static class CardListCreator
{
    //カードの全データ
    private static Dictionary<int, CardFilterSortData> m_card_table = new Dictionary<int, CardFilterSortData>();
    //ソート時に引っ張るカード情報
    private static SortedList<int, CardFilterSortData> m_sort_table = null;

#region リスト作成
    //所持数
    public static List<int> all()
    {
        // The result is the run 0..Length-1, one index per entry of card_array, and not card ids.
        // A card array of 4 entries gives [0,1,2,3]. sort and filter later use each value to index
        // the same array.
        List<int> list = new List<int>();

        var card_mgr = TSingleton<CardMgr>.Instance;
        var info_table = card_mgr.cardshow_data.card_array;
        // A null array yields an empty list rather than an exception, so callers can sort or
        // filter the result without a null check.
        if (info_table == null) return list;
        for (int i = 0, size = info_table.Length; i < size; ++i) list.Add(i);
        return list;
    }

    //凸待機数
    public static List<int> allStack()
    {
        // Same index scheme as all(), but over stack_card_array, so these indices are only
        // meaningful against that array.
        List<int> list = new List<int>();

        var card_mgr = TSingleton<CardMgr>.Instance;
        var stack_table = card_mgr.cardshow_data.stack_card_array;
        if (stack_table == null) return list;
        for (int i = 0, size = stack_table.Length; i < size; ++i) list.Add(i);
        return list;
    }

    //倉庫所持数
    public static List<int> allWarehouse()
    {
        // Reads CardWarehouseMgr instead of CardMgr, so the indices point into the warehouse's
        // cards array and not into cardshow_data.
        List<int> list = new List<int>();

        var card_mgr = TSingleton<CardWarehouseMgr>.Instance;
        var info_table = card_mgr.cards;
        if (info_table == null) return list;
        for (int i = 0, size = info_table.Length; i < size; ++i) list.Add(i);
        return list;
    }

    //宝玉所持数
    public static List<int> allSphere()
    {
        // Indices 0..Length-1 into sphr_array. These are the values sort and filterForInventory
        // expect when the inventory view mode is Sphere.
        List<int> list = new List<int>();
        var card_mgr = TSingleton<CardMgr>.Instance;
        var info_table = card_mgr.cardshow_data.sphr_array;

        if (info_table == null)
        {
            return list;
        }

        for (int i = 0, size = info_table.Length; i < size; ++i)
        {
            list.Add(i);
        }
        return list;
    }

    //家具所持数
    public static List<int> allBuddy()
    {
        // Indices 0..Length-1 into buddy_array, matching what sort and filterForInventory use in
        // Buddy view mode.
        List<int> list = new List<int>();
        var card_mgr = TSingleton<CardMgr>.Instance;
        var info_table = card_mgr.cardshow_data.buddy_array;

        if (info_table == null)
        {
            return list;
        }

        for (int i = 0, size = info_table.Length; i < size; ++i)
        {
            list.Add(i);
        }
        return list;
    }

#endregion

#region ソート

    /// <summary>
    /// Sorts the given list in place and returns that same list object. Each element must be a
    /// valid index into the array chosen below for the current inventory view mode, or
    /// createCardTable will fail when it indexes the array.
    /// </summary>
    public static List<int> sort(List<int> ソートリスト, card_filtersort.SORT ソート種類)
    {
        // Stays null for any SORT value without a case below. In that case the list comes back
        // untouched and no table is built.
        MultiComparer comp = null;
        
        
        switch (ソート種類)
        {
            // 獲得順
            case SORT.CREATETIME_DOWN:
                // Larger create_time first. Equal times fall back to ascending card id, so the
                // order of ties does not depend on List.Sort.
                comp = new MultiComparer(
                    new CmpData(TARGET.CREATETIME, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.CREATETIME_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.CREATETIME, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));		
                break;
            // 図鑑順
            case SORT.CARDID_DOWN:
                // Id order puts the id first and breaks ties with the larger create_time first,
                // the reverse of the priority used by the CREATETIME cases.
                comp = new MultiComparer(
                    new CmpData(TARGET.CARDID, OPERATOR.GREATER),
                    new CmpData(TARGET.CREATETIME, OPERATOR.GREATER));
                break;
            case SORT.CARDID_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.CARDID, OPERATOR.LESS),
                    new CmpData(TARGET.CREATETIME, OPERATOR.GREATER));
                break;
            
            // 属性
            case SORT.ATTR_DOWN:
                comp = new MultiComparer(
                    new CmpData(TARGET.SKILL_ATTR, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.ATTR_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.SKILL_ATTR, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            
            // レアリティ
            case SORT.RARITY_DOWN:
                // Rarity, then limit_count, then id, then exp. The RARITY value already folds in a
                // priority, as computed in _target. Buddies have no RARITY case in _target, so for
                // them the first key always ties and the limit decides.
                comp = new MultiComparer(
                    new CmpData(TARGET.RARITY, OPERATOR.GREATER),
                    new CmpData(TARGET.LIMIT, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS),
                    new CmpData(TARGET.EXP, OPERATOR.GREATER));
                break;
            case SORT.RARITY_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.RARITY, OPERATOR.LESS),
                    new CmpData(TARGET.LIMIT, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS),
                    new CmpData(TARGET.EXP, OPERATOR.GREATER));
                break;
            
            // レベル
            case SORT.LV_DOWN:
                // SPHR_TYPE is only handled for sphr records. For cards and buddies _target
                // returns false, _comp yields 0, and the comparison falls straight through to LV.
                // The same chain therefore serves every inventory kind.
                comp = new MultiComparer(
                    new CmpData(TARGET.SPHR_TYPE, OPERATOR.GREATER),
                    new CmpData(TARGET.LV, OPERATOR.GREATER),
                    new CmpData(TARGET.EXP, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.LV_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.SPHR_TYPE, OPERATOR.LESS),
                    new CmpData(TARGET.LV, OPERATOR.LESS), 
                    new CmpData(TARGET.EXP, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            
            // HP
            case SORT.HP_DOWN:
                // In the Support display the stat sorts read the ex_param values, indexes 0 to 3
                // in _target, instead of the card's own hp, atkp, intp and mndp.
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXHP, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.HP, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
            case SORT.HP_UP:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXHP, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.HP, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
                
            //ATK
            case SORT.ATK_DOWN:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXATK, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.ATK, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
            case SORT.ATK_UP:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXATK, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.ATK, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
            
            //INT
            case SORT.INT_DOWN:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXINT, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.INT, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
            case SORT.INT_UP:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXINT, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.INT, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
                
            //MND
            case SORT.MND_DOWN:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXMND, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.MND, OPERATOR.GREATER),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
            case SORT.MND_UP:
                if( DeckSlDefs.isDisplay( DISPLAY.Support ))
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.EXMND, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                else
                {
                    comp = new MultiComparer(
                        new CmpData(TARGET.MND, OPERATOR.LESS),
                        new CmpData(TARGET.CARDID, OPERATOR.LESS));
                }
                break;
                
            //知名度
            case SORT.FAME_DOWN:
                comp = new MultiComparer(
                    new CmpData(TARGET.FAME, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.FAME_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.FAME, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            
            //コスト
            case SORT.COST_DOWN:
                comp = new MultiComparer(
                    new CmpData(TARGET.COST, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.COST_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.COST, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            
            //愛着
            case SORT.LOVE_DOWN:
                comp = new MultiComparer(
                    new CmpData(TARGET.LOVE, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.LOVE_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.LOVE, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            
            // スキル種類
            case SORT.SKILL_KIND_DOWN:
                // Skill kind, then exp descending in both directions, then id. For cards and sphrs
                // the kind comes from skill_csvdata, for buddies from exSkill_csvdata.
                comp = new MultiComparer(
                    new CmpData(TARGET.SKILL_KIND, OPERATOR.GREATER),
                    new CmpData(TARGET.EXP, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.SKILL_KIND_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.SKILL_KIND, OPERATOR.LESS),
                    new CmpData(TARGET.EXP, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            
            //進化神順
            case SORT.EVO_GOD_DOWN:
                comp = new MultiComparer(
                    new CmpData(TARGET.EVO_GOD, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case SORT.EVO_GOD_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.EVO_GOD, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.LESS));
                break;
            case card_filtersort.SORT.MAT_TYPE_DOWN:
                // Unlike the other stat sorts, ties here fall back to descending card id in both
                // directions.
                comp = new MultiComparer(
                    new CmpData(TARGET.MAT_TYPE, OPERATOR.GREATER),
                    new CmpData(TARGET.CARDID, OPERATOR.GREATER));
                break;
            case card_filtersort.SORT.MAT_TYPE_UP:
                comp = new MultiComparer(
                    new CmpData(TARGET.MAT_TYPE, OPERATOR.LESS),
                    new CmpData(TARGET.CARDID, OPERATOR.GREATER));
                break;
        }

        if (comp != null)
        {
            // The table must be built from the array that the list's indices refer to. Sphere and
            // Buddy view modes use their own arrays, and every other mode uses the card info array
            // from CardUtility.
            if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
            {
                CardListCreator.createCardTable(TSingleton<CardMgr>.Instance.cardshow_data.sphr_array, ソートリスト, card_filtersort.CardFilterSortData.Type.Sort);
            }
            else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
            {
                CardListCreator.createCardTable(TSingleton<CardMgr>.Instance.cardshow_data.buddy_array, ソートリスト, card_filtersort.CardFilterSortData.Type.Sort);
            }
            else
            {
                CardListCreator.createCardTable(CardUtility.GetCardInfoArray(), ソートリスト, card_filtersort.CardFilterSortData.Type.Sort);
            }
            // MultiComparer reads m_card_table through Compare, so the table has to be filled
            // before this call and cleared only after it returns.
            ソートリスト.Sort(comp);
            CardListCreator.clearCardTable();
        }

        return ソートリスト;
    }

#endregion

#region 絞込み

    //所持数　倉庫分も含む
    public static FilterResult filter(proto.CardInfo[] カード情報リスト, List<int> カードリスト, CardFilterFunctionBase 関数, List<card_filtersort.FILTER_CONFIG> 設定リスト, ref card_filtersort.FilterSortConfig 絞込み準備情報)
    {
        // Wraps each listed index of the given CardInfo array as a Filter-type entry before the
        // filter function reads m_card_table.
        createCardTable(カード情報リスト, カードリスト, card_filtersort.CardFilterSortData.Type.Filter);

        // A null function argument falls back to a plain CardFilterFunction. Any other
        // CardFilterFunctionBase passed in is used as given.
        FilterResult ret = _filter(カードリスト, (関数 != null) ? 関数 : new CardFilterFunction(), 設定リスト, ref 絞込み準備情報);

        // Cleared even when _filter returned null, so no entries from this call leak into a later
        // sort or filter.
        clearCardTable();

        return ret;
    }
	
	//所持数　倉庫に入れている場合は属さない
	public static FilterResult filter(proto.CardCollectionCardInfo[] cardsCollection, List<int> カードリスト, CardFilterFunctionBase 関数, List<card_filtersort.FILTER_CONFIG> 設定リスト, ref card_filtersort.FilterSortConfig 絞込み準備情報)
    {
        // Same cycle as the CardInfo overload, but over CardCollectionCardInfo records, with
        // CardCollectionCardFilterFunction as the default.
        createCardTable(cardsCollection, カードリスト, card_filtersort.CardFilterSortData.Type.Filter);

        FilterResult ret = _filter(カードリスト, (関数 != null) ? 関数 : new CardCollectionCardFilterFunction(), 設定リスト, ref 絞込み準備情報);

        clearCardTable();

        return ret;
    }

    ////宝石リスト
    public static FilterResult filter(proto.SphrInfo[] カード情報リスト, List<int> カードリスト, CardFilterFunctionBase 関数, List<card_filtersort.FILTER_CONFIG> 設定リスト, ref card_filtersort.FilterSortConfig 絞込み準備情報)
    {
        // Sphr records get SphrFilterFunction when no function is supplied.
        createCardTable(カード情報リスト, カードリスト, card_filtersort.CardFilterSortData.Type.Filter);
        FilterResult ret = _filter(カードリスト, (関数 != null) ? 関数 : new SphrFilterFunction(), 設定リスト, ref 絞込み準備情報);

        clearCardTable();

        return ret;
    }

    //家具リスト
    public static FilterResult filter(proto.BuddyInfo[] カード情報リスト, List<int> カードリスト, CardFilterFunctionBase 関数, List<card_filtersort.FILTER_CONFIG> 設定リスト, ref card_filtersort.FilterSortConfig 絞込み準備情報)
    {
        // Buddy records get BuddyFilterFunction when no function is supplied.
        createCardTable(カード情報リスト, カードリスト, card_filtersort.CardFilterSortData.Type.Filter);
        FilterResult ret = _filter(カードリスト, (関数 != null) ? 関数 : new BuddyFilterFunction(), 設定リスト, ref 絞込み準備情報);

        clearCardTable();

        return ret;
    }
    
    //所持数　倉庫分も含む
    public static FilterResult filterForInventory(List<int> カードリスト, List<card_filtersort.FILTER_CONFIG> 設定リスト, ref card_filtersort.FilterSortConfig 絞込み準備情報)
    {
        // View mode is checked before the display. In Sphere or Buddy mode the Support display has
        // no effect on which function is used.
        if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
        {
            return filter(TSingleton<CardMgr>.Instance.cardshow_data.sphr_array, カードリスト, new SphrFilterFunction(), 設定リスト, ref 絞込み準備情報);
        }
        else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
        {
            return filter(TSingleton<CardMgr>.Instance.cardshow_data.buddy_array, カードリスト, new BuddyFilterFunction(), 設定リスト, ref 絞込み準備情報);
        }

        // Outside Sphere and Buddy modes, the Support display switches to CardEXFilterFunction
        // over the same card info array.
        if (decksl.DeckSlDefs.isDisplay(decksl.DISPLAY.Support))
        {
            return filter(CardUtility.GetCardInfoArray(), カードリスト, new CardEXFilterFunction(), 設定リスト, ref 絞込み準備情報);
        }

        return filter(CardUtility.GetCardInfoArray(), カードリスト, new CardFilterFunction(), 設定リスト, ref 絞込み準備情報);
    }

#endregion
    
#region
    //共通
    private static void createCardTable(proto.CardInfo[] カード情報リスト, List<int> カードリスト, CardFilterSortData.Type 種類)
    {
        // Clearing first means a table left over from an earlier call can never mix with this one.
        // A null array then leaves the table empty, and every later Compare returns 0.
        clearCardTable();

        if (カード情報リスト == null) return;

        // Dictionary.Add throws on a duplicate key, so the index list must not repeat an index.
        // Each index must also be below the array's Length, or the array access throws.
        for (int i = 0; i < カードリスト.Count; ++i)
        {
            int card = カードリスト[i];
            m_card_table.Add(card, new CardFilterSortData(カード情報リスト[card], 種類));
        }
    }

    /// <summary>
    /// Same steps as the CardInfo version, over collection records.
    /// </summary>
    private static void createCardTable(proto.CardCollectionCardInfo[] カード情報リスト, List<int> カードリスト, CardFilterSortData.Type 種類)
    {
        clearCardTable();

        if (カード情報リスト == null) return;

        for (int i = 0; i < カードリスト.Count; ++i)
        {
            int card = カードリスト[i];
            m_card_table.Add(card, new CardFilterSortData(カード情報リスト[card], 種類));
        }
    }

    /// <summary>
    /// Same steps for sphr records. Each entry is keyed by its sphr_array index.
    /// </summary>
    private static void createCardTable(proto.SphrInfo[] カード情報リスト, List<int> カードリスト, CardFilterSortData.Type 種類)
    {
        clearCardTable();

        if (カード情報リスト == null)
        {
            return;
        }

        for (int i = 0; i < カードリスト.Count; ++i)
        {
            int sphr = カードリスト[i];
            m_card_table.Add(sphr, new CardFilterSortData(カード情報リスト[sphr], 種類));
        }
    }

    /// <summary>
    /// Same steps for buddy records. Each entry is keyed by its buddy_array index.
    /// </summary>
    private static void createCardTable(proto.BuddyInfo[] カード情報リスト, List<int> 家具リスト, CardFilterSortData.Type 種類)
    {
        clearCardTable();

        if (カード情報リスト == null)
        {
            return;
        }

        for (int i = 0; i < 家具リスト.Count; ++i)
        {
            int buddy = 家具リスト[i];
            m_card_table.Add(buddy, new CardFilterSortData(カード情報リスト[buddy], 種類));
        }
    }

    private static void clearCardTable()
    {
        m_card_table.Clear();
    }

    /// <summary>
    /// Returns null when the list or the function is null. Otherwise it configures the function
    /// from the settings and runs it against the current m_card_table. Callers must have built that
    /// table from the same list just before.
    /// </summary>
    private static FilterResult _filter(List<int> リスト, CardFilterFunctionBase 関数, List<card_filtersort.FILTER_CONFIG> 設定リスト, ref card_filtersort.FilterSortConfig 絞込み準備情報)
    {
        if (リスト == null) return null;
        if (関数 == null) return null;

        long flag = 0;
        if (設定リスト != null)
        {
            for (int i = 0; i < 設定リスト.Count; ++i)
            {
                // Each config value sets one bit in a 64-bit mask. The value is masked with 0x3f
                // so the shift count stays within 0..63. Config 3 sets bit 3, value 8. Config 65
                // wraps to 65 & 63 = 1 and sets bit 1. A repeated config ORs in the same bit again
                // and changes nothing.
                flag |= ((long)1 << ((int)設定リスト[i] & 0x3f));
            }
        }
        関数.paramter = flag;
        // The function gets a new FILTER_DETAIL built from the prepared detail. The two ability
        // lists, by contrast, are assigned as they are.
        関数.filter_detail = new FILTER_DETAIL(絞込み準備情報.filter_detail);
        関数.ability_filter_list = 絞込み準備情報.filter_type;
        関数.support_ability_filter_list = 絞込み準備情報.ex_filter_type;

        // The index list is passed as an array, together with the shared table keyed by those
        // indices.
        FilterResult result = 関数.filter(m_card_table, リスト.ToArray());

        return result;
    }

#endregion

#region ソート_比較

    /// <summary>
    /// The order of the members only matters for UNKNOWN, which is 0 and so is what a CmpData built
    /// with default arguments targets.
    /// </summary>
    enum TARGET
    {
        UNKNOWN,
        CREATETIME,
        CARDID,
        RARITY,
        LV,
        EXP,
        HP,
        ATK,
        INT,
        MND,
        EXHP,
        EXATK,
        EXINT,
        EXMND,
        FAME,

        COST,
        SKILL,
        SKILL_ATTR,
        SKILL_KIND,
        SUPPORT_SKILL,

        ARTHUR_TYPE,
        EVO_GOD,
        LOVE,
        MAT_TYPE,
        LIMIT,
        SPHR_TYPE,
    }

    /// <summary>
    /// Only LESS and GREATER produce a signed difference, and every case in sort uses one of these
    /// two. The other operators yield 1 or 0 from _compare.
    /// </summary>
    enum OPERATOR
    {
        UNKNOWN,

        LESS,
        GREATER,
        LESS_EQUAL,
        GREATER_EQUAL,
        EQUAL,
        NOT_EQUAL,
    }

    /// <summary>
    /// One step of a sort chain: which value to read from each record, and in which direction to
    /// order it.
    /// </summary>
    class CmpData
    {
        public TARGET tgt;
        public OPERATOR ope;

        public CmpData(TARGET target = 0, OPERATOR ope = 0)
        {
            init(target, ope);
        }

        public void init(TARGET target = 0, OPERATOR ope = 0)
        {
            tgt = target;
            this.ope = ope;
        }
    }

    /// <summary>
    /// Reads one integer sort key from whichever record the entry holds, checking card_info first,
    /// then sphr_info, then buddy_info. It returns false when that record kind has no case for the
    /// target, and _comp treats that as a tie. When all three records are null, ans stays 0 and it
    /// returns true.
    /// </summary>
    private static bool _target(out int ans, CardFilterSortData d, TARGET option)
    {
        ans = 0;

        if (d.card_info != null)
        {
            switch (option)
            {
                case TARGET.CREATETIME:
                    // create_time is cast to int so every key fits the shared int subtraction in
                    // _compare.
                    ans = (int)d.card_info.create_time;
                    break;
                case TARGET.CARDID:
                    ans = d.card_info.cardid;
                    break;
                case TARGET.RARITY:
                    // Rarity is scaled by 10 before the priority is added. Rarity 5 with a
                    // priority of 2 gives 52, which ranks above every rarity 4 value as long as
                    // the priority stays under 10.
                    ans = d.card_csvdata.rarity * 10 + d.card_csvdata.GetSortRarityPlusPriority();
                    break;
                case TARGET.LV:
                    ans = d.card_info.lv;
                    break;
                case TARGET.EXP:
                    ans = d.card_info.exp;
                    break;
                case TARGET.HP:
                    ans = d.card_info.hp;
                    break;
                case TARGET.ATK:
                    ans = d.card_info.atkp;
                    break;
                case TARGET.INT:
                    ans = d.card_info.intp;
                    break;
                case TARGET.MND:
                    ans = d.card_info.mndp;
                    break;
                case TARGET.EXHP:
                    // ex_param is read by position: 0 for HP, 1 for ATK, 2 for INT, 3 for MND.
                    // This matches the EX targets that sort picks in the Support display.
                    ans = d.ex_param[0];
                    break;
                case TARGET.EXATK:
                    ans = d.ex_param[1];
                    break;
                case TARGET.EXINT:
                    ans = d.ex_param[2];
                    break;
                case TARGET.EXMND:
                    ans = d.ex_param[3];
                    break;
                case TARGET.FAME:
                    ans = d.card_info.fame;
                    break;
                case TARGET.COST:
                    ans = d.skill_csvdata.cost;
                    break;
                case TARGET.SKILL:
                    ans = d.skill_csvdata.id;
                    break;
                case TARGET.SKILL_ATTR:
                    ans = (int)d.skill_csvdata.attr;
                    break;
                case TARGET.SKILL_KIND:
                    ans = (int)d.skill_csvdata.kind;
                    break;
                // Leaves ans at 0 and still returns true, so this target ties every pair instead
                // of falling through as unsupported.
                case TARGET.SUPPORT_SKILL:
                    break;
                case TARGET.ARTHUR_TYPE:
                    ans = (int)d.arthur_type;
                    break;
                case TARGET.EVO_GOD:
                    ans = d.evolution_type;
                    break;
                case TARGET.LOVE:
                    ans = d.card_info.love;
                    break;
                case TARGET.MAT_TYPE:
                    ans = (int)d.card_csvdata.mat_type;
                    break;
                case TARGET.LIMIT:
                    ans = d.card_csvdata.limit_count;
                    break;
                default:
                    return false;
            }
        }
        else if (d.sphr_info != null)
        {
            switch (option)
            {
                case TARGET.CREATETIME:
                    ans = (int)d.sphr_info.create_time;
                    break;
                case TARGET.CARDID:
                    ans = d.sphr_info.sphrid;
                    break;
                case TARGET.RARITY:
                    // Sphr rarity reads 0 when sphr_csvdata is null, so such sphrs sort as the
                    // lowest rarity instead of throwing.
                    if (d.sphr_csvdata != null)
                    {
                        ans = d.sphr_csvdata.rarity;
                    }
                    break;
                case TARGET.LV:
                    ans = d.sphr_info.lv;
                    break;
                case TARGET.EXP:
                    ans = d.sphr_info.exp;
                    break;
                case TARGET.COST:
                    // Sphr cost and skill keys read skill_csvdata with no null check, unlike
                    // rarity and type, which check sphr_csvdata first.
                    ans = d.skill_csvdata.cost;
                    break;
                case TARGET.SKILL:
                    ans = d.skill_csvdata.id;
                    break;
                case TARGET.SKILL_ATTR:
                    ans = (int)d.skill_csvdata.attr;
                    break;
                case TARGET.SKILL_KIND:
                    ans = (int)d.skill_csvdata.kind;
                    break;
                case TARGET.SPHR_TYPE:
                    if (d.sphr_csvdata != null)
                    {
                        ans = (int)d.sphr_csvdata.type;
                    }
                    break;
                default:
                    return false;
            }
        }
        else if (d.buddy_info != null)
        {
            switch (option)
            {
                case TARGET.CREATETIME:
                    ans = (int)d.buddy_info.create_time;
                    break;
                case TARGET.CARDID:
                    ans = d.buddy_info.buddyid;
                    break;
                case TARGET.LV:
                    ans = d.buddy_info.lv;
                    break;
                case TARGET.EXP:
                    ans = d.buddy_info.exp;
                    break;
                case TARGET.SKILL:
                    // Buddy skill keys come from exSkill_csvdata rather than skill_csvdata.
                    // Buddies have no RARITY, stat or COST case, so those targets return false.
                    ans = d.exSkill_csvdata.id;
                    break;
                case TARGET.SKILL_ATTR:
                    ans = (int)d.exSkill_csvdata.attr;
                    break;
                case TARGET.SKILL_KIND:
                    ans = (int)d.exSkill_csvdata.kind;
                    break;
                case TARGET.LIMIT:
                    ans = d.buddy_csvdata.limit_count;
                    break;
                default:
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// LESS gives val2 - val1 and GREATER gives val1 - val2. With val1 = 3 and val2 = 5, LESS
    /// returns 2 and GREATER returns -2. UNKNOWN reaches the final return 0.
    /// </summary>
    private static int _compare(OPERATOR ope, int val1, int val2)
    {
        switch (ope)
        {
            case OPERATOR.LESS:
                return (val2 - val1);
            case OPERATOR.GREATER:
                return (val1 - val2);
            case OPERATOR.LESS_EQUAL:
                return ((val1 <= val2) ? 1 : 0);
            case OPERATOR.GREATER_EQUAL:
                return ((val1 >= val2) ? 1 : 0);
            case OPERATOR.EQUAL:
                return ((val1 == val2) ? 1 : 0);
            case OPERATOR.NOT_EQUAL:
                return ((val1 != val2) ? 1 : 0);

        }
        return 0;
    }


    /// <summary>
    /// A target that either record cannot supply counts as a tie, so MultiComparer moves on to the
    /// next step in the chain.
    /// </summary>
    private static int _comp(CmpData cmp, CardFilterSortData l1, CardFilterSortData l2)
    {
        int v1, v2;

        if (!_target(out v1, l1, cmp.tgt))
        {
            return 0;
        }
        if (!_target(out v2, l2, cmp.tgt))
        {
            return 0;
        }

        // The negation makes LESS ascending. With v1 = 3 and v2 = 5, _compare(LESS) is 2, negated
        // to -2, so the first id sorts first. GREATER gives +2 and puts the larger value first.
        return -_compare(cmp.ope, v1, v2);
    }

    /// <summary>
    /// Compares list elements by looking up their entries in m_card_table, so it only works between
    /// a createCardTable call and the following clearCardTable.
    /// </summary>
    private class MultiComparer : IComparer<int>
    {
        private CmpData[] m_cmp_datas;

        public MultiComparer(params CmpData[] def)
        {
            this.m_cmp_datas = def;
        }

        public int Compare(int ID1, int ID2)
        {
            int ret = 0;

            CardFilterSortData data1;
            // An id with no table entry compares as equal to everything. An empty table, for
            // example from a null info array, therefore gives no ordering, and List.Sort, which is
            // unstable, may rearrange the list arbitrarily.
            if (!m_card_table.TryGetValue(ID1, out data1))
            {
                return ret;
            }
            CardFilterSortData data2;
            if (!m_card_table.TryGetValue(ID2, out data2))
            {
                return ret;
            }

            // Steps are tried in the order sort listed them. The first nonzero result decides, and
            // later steps only break ties. If every step ties, the result is 0.
            for (int i = 0; i < m_cmp_datas.Length; ++i)
            {
                ret = _comp(m_cmp_datas[i], data1, data2);
                if (ret != 0)
                {
                    break;
                }
            }

            return ret;
        }
    }

#endregion
}

/*
 * Sorts the current trade shop's lineup entries into "new" and "old" groups and hands the right
 * group to a dynamic list. Each group is split into buckets by the type read from the first
 * reward's card data. SetProduct rebuilds the buckets from the CardExchange singleton's trade
 * shop, and SetData then sizes the list from GetLineupNum. GetLineupList reads the tab's type each
 * time it is called, so index lookups only match the list after SetData has run for the current
 * tab and view. SwitchShowLineup flips between the two views only when both groups hold entries.
 */
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////
///
///@brief ラインナップリスト
///
/////////////////////////////////////////////////
public class CardExchangeLineupList : UI_InOutObject
{
    /// <summary>
    /// NEW and OLD pick which bucket array GetLineupList reads; SwitchShowLineup flips between them
    /// with a modulo of 2.
    /// </summary>
    public enum SHOW_LINEUP
    {
        NEW = 0,
        OLD = 1,
        sizeof_SHOW_LINEUP = 2,
    }

    [SerializeField]
    private GameObject m_brank_obj;
    [SerializeField]
    private ui.common.DynamicList m_list;
    [SerializeField]
    private UILabel m_product_name_label;

    private proto.TradeShopInfo2 m_trade_shop_info;

    /// <summary>
    /// Bucket 0 holds every new entry. Buckets 1 to 4 hold only the entries whose card's
    /// ARTHUR_TYPE or god ARTHUR_TYPE, cast to int, equals that index.
    /// </summary>
    private List<proto.TradeShopLineupInfo2>[] m_lineup_new_list = new List<proto.TradeShopLineupInfo2>[]
        {
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
        };

    /// <summary>
    /// Same layout as the new buckets, filled from entries whose is_lineup_old is not 0.
    /// </summary>
    private List<proto.TradeShopLineupInfo2>[] m_lineup_old_list = new List<proto.TradeShopLineupInfo2>[]
        {
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
            new List<proto.TradeShopLineupInfo2>(),
        };

    /// <summary>
    /// True when all lineups fall in one view, or there are none; the switch button then hides
    /// itself.
    /// </summary>
    public bool IsNotSwitchLineup { get; private set; }

    public SHOW_LINEUP ShowLineup { get; private set; }

    /// <summary>
    /// is_pre forces a rebuild even for the shop already loaded; is_reset_list_index scrolls the
    /// list back to the top. ShowLineup goes back to NEW on every call, including calls that skip
    /// the rebuild.
    /// </summary>
    public void SetProduct(bool is_pre, bool is_reset_list_index)
    {
        var productInfo = TSceneBaseBehaviourSingleton<CardExchange>.Instance._cardExchangeInfo.trade_shop;
        this.ShowLineup = SHOW_LINEUP.NEW;
        if (is_reset_list_index)
        {
            this.m_list.setItemIndex(0);
        }

        // The buckets are kept as they are when the same shop id is already loaded and no rebuild
        // is forced.
        if (!is_pre && this.m_trade_shop_info != null && this.m_trade_shop_info.trade_shopid == productInfo.trade_shopid)
        {
            return;
        }

        this.m_trade_shop_info = productInfo;
        this.m_product_name_label.text = productInfo.name;

        // Clearing first stops entries from a previous shop from piling up in the buckets.
        foreach (var list in this.m_lineup_new_list)
        {
            list.Clear();
        }
        foreach (var list in this.m_lineup_old_list)
        {
            list.Clear();
        }

        foreach (var lineup in productInfo.lineups)
        {
            // Only the first reward is classified, so each lineup must carry at least one reward.
            var reward = lineup.reward[0];

            var arthurType = ARTHUR_TYPE.NULL;
            var arthurTypeGod = ARTHUR_TYPE.NULL;
            switch ((REWARD_TYPE)reward.type)
            {
                case REWARD_TYPE.CARD:
                case REWARD_TYPE.CARD_STACK:
                    // Non-card rewards, and cards with no data, keep both types at NULL, so they
                    // land only in bucket 0.
                    if (TSingleton<CardDataContainer>.Instance != null)
                    {
                        var card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData(reward.reward_typeid);
                        if (card_data != null)
                        {
                            arthurType = card_data.GetArthurType();
                            arthurTypeGod = card_data.GetGodArthurType();
                        }
                    }
                    break;
            }

            if (lineup.is_lineup_old == 0)
            {
                this.m_lineup_new_list[0].Add(lineup);

                // The Find check keeps one copy per lineupid in a bucket. For example, if a card
                // has type 2 and god type 2, it is added to bucket 2 only once.
                if ((int)arthurType != 0 && this.m_lineup_new_list[(int)arthurType].Find(x => x.lineupid == lineup.lineupid) == null)
                {
                    this.m_lineup_new_list[(int)arthurType].Add(lineup);
                }
                if ((int)arthurTypeGod != 0 && this.m_lineup_new_list[(int)arthurTypeGod].Find(x => x.lineupid == lineup.lineupid) == null)
                {
                    this.m_lineup_new_list[(int)arthurTypeGod].Add(lineup);
                }
            }
            else
            {
                this.m_lineup_old_list[0].Add(lineup);

                if ((int)arthurType != 0 && this.m_lineup_old_list[(int)arthurType].Find(x => x.lineupid == lineup.lineupid) == null)
                {
                    this.m_lineup_old_list[(int)arthurType].Add(lineup);
                }
                if ((int)arthurTypeGod != 0 && this.m_lineup_old_list[(int)arthurTypeGod].Find(x => x.lineupid == lineup.lineupid) == null)
                {
                    this.m_lineup_old_list[(int)arthurTypeGod].Add(lineup);
                }
            }
        }

        var lineup_count = productInfo.lineups.Length;

        var lineup_old_count = this.m_lineup_old_list[0].Count;
        var lineup_new_count = this.m_lineup_new_list[0].Count;
        // Example: with 10 lineups, 10 new and 0 old shows NEW with no switch, 0 new and 10 old
        // shows OLD with no switch, and 6 new with 4 old stays switchable, starting on NEW.
        this.IsNotSwitchLineup = (lineup_count == lineup_old_count || lineup_count == lineup_new_count);
        if (this.IsNotSwitchLineup)
        {
            if (lineup_count == lineup_new_count)
            {
                this.ShowLineup = SHOW_LINEUP.NEW;
            }
            else
            {
                this.ShowLineup = SHOW_LINEUP.OLD;
            }
        }
    }

    public void OpenAndSetData()
    {
        if (this.isOpen)
        {
            return;
        }

        this.SetData();
        this.Open();
    }

    /// <summary>
    /// The object is activated for a moment so the list can update while hidden, then its previous
    /// active state is restored; the blank marker shows when the bucket is empty.
    /// </summary>
    public void SetData()
    {
        bool activeSelf = gameObject.activeSelf;
        gameObject.SetActive(true);

        var num = this.GetLineupNum();
        this.m_list.setItemCount(num);
        this.m_brank_obj.SetActive(num == 0);

        this.m_list.updateItems();
        gameObject.SetActive(activeSelf);
    }

    /// <summary>
    /// The bucket index comes from the tab's current ShowArthurType, so changing the tab changes
    /// the result without a rebuild.
    /// </summary>
    public List<proto.TradeShopLineupInfo2> GetLineupList()
    {
        var work_type = (int)TSceneBaseBehaviourSingleton<CardExchange>.Instance.UIMgr.ArthurTab.ShowArthurType;

        if (this.ShowLineup == SHOW_LINEUP.OLD)
        {
            return this.m_lineup_old_list[work_type];
        }
        else
        {
            return this.m_lineup_new_list[work_type];
        }
    }
    public int GetLineupNum()
    {
        var list = this.GetLineupList();

        return list != null ? list.Count : 0;
    }

    /// <summary>
    /// Returns null when idx is at or past the end of the current bucket.
    /// </summary>
    public proto.TradeShopLineupInfo2 GetLineupInfo(int idx)
    {
        if (this.GetLineupNum() <= idx)
        {
            return null;
        }

        return this.GetLineupList()[idx];
    }

    public bool SwitchShowLineup()
    {
        if (this.IsNotSwitchLineup)
        {
            return false;
        }

        // Toggles NEW (0) to OLD (1) and OLD (1) back to NEW (0), then refreshes the list for the
        // new bucket.
        this.ShowLineup = (SHOW_LINEUP)(((int)this.ShowLineup + 1) % 2);

        this.SetData();
        return true;
    }
}

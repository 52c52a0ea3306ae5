/*
 * Static checks for item use and item exchange that compare a player's current holdings with their
 * caps. IsUsable rejects heal items when the matching stat is already full. IsExchange and
 * GetExchangeMaxNum combine the owned count, the cost per exchange and the room left for the
 * reward, using GetCurrentHaveNum and GetHaveMaxNum, which are keyed by reward type.
 */
using UnityEngine;

public static class ItemChecker
{
    /// <summary>
    /// 指定したアイテムが使用できるか判定
    /// </summary>
    public static item.ErrorType IsUsable(ItemCsvData selectItem)
    {
        // A null item is reported as not owned, not as unusable.
        if (selectItem == null)
        {
            return item.ErrorType.NotHave;
        }

        // Only BP and AP heal items have a use condition; every other type is usable.
        switch (selectItem.item_type)
        {
            case ITEM_TYPE.BP_HEAL:
                proto.UserInfo userInfo = GameMgr.instance.userInfo;
                if (userInfo.bp >= userInfo.bp_max)
                {
                    return item.ErrorType.BpMax;
                }
                break;

            case ITEM_TYPE.AP_HEAL:
                userInfo = GameMgr.instance.userInfo;
                if (userInfo.ap >= userInfo.ap_max)
                {
                    return item.ErrorType.ApMax;
                }
                break;
        }

        return item.ErrorType.None;
    }

    public static item.ExchangeErrorType IsExchange(proto.ItemInfo info)
    {
        // Owning fewer than one exchange's cost is reported before the cap is checked.
        if (info.num < info.exchange.need_num)
        {
            return item.ExchangeErrorType.EnoughItem;
        }

        int nCount = GetExchangeMaxNum(info);

        // Zero means either that the cost cannot be met or that the reward target has no room for
        // even one exchange.
        if (nCount <= 0)
        {
            return item.ExchangeErrorType.ItemMax;
        }

        return item.ExchangeErrorType.None;
    }

    /// <summary>
    /// 所持先の最大数に合わせて交換できる回数
    /// </summary>
    public static int GetExchangeMaxNum(proto.ItemInfo info)
    {
        if (info.num < info.exchange.need_num)
        {
            return 0;
        }

        // Integer division, e.g. 10 owned at a cost of 3 each gives 3 exchanges.
        int nCount = info.num / info.exchange.need_num;

        int nCurrentTmp = GetCurrentHaveNum(info.exchange.reward);
        int nHaveTmp = GetHaveMaxNum(info.exchange.reward);

        // Caps by room left: with a cap of 10, 6 held and 2 per reward, (10 - 6) / 2 = 2, so
        // min(3, 2) = 2. An unknown item has a cap of 0, which gives 0 or less here.
        nCount = Mathf.Min(nCount, (nHaveTmp - nCurrentTmp) / info.exchange.reward.num);

        return nCount;
    }

    /// <summary>
    /// 現在の所持数を取得する
    /// </summary>
    public static int GetCurrentHaveNum(proto.RewardInfo reward)
    {
        if (reward == null)
        {
            return 0;
        }

        // A missing manager or an unlisted reward type falls through to 0.
        switch ((REWARD_TYPE)reward.type)
        {
            case REWARD_TYPE.GOLD:
                if (GameMgr.instance != null)
                {
                    return GameMgr.instance.userInfo.gold;
                }
                break;

            case REWARD_TYPE.CARD:
                if (GameMgr.instance != null)
                {
                    return GameMgr.instance.userInfo.card_num;
                }
                break;

            case REWARD_TYPE.ITEM:
                if (ItemCache.instance != null)
                {
                    return ItemCache.instance.GetHaveItemNumFromID(reward.reward_typeid);
                }
                break;

            case REWARD_TYPE.FP:
                if (GameMgr.instance != null)
                {
                    return GameMgr.instance.userInfo.fp;
                }
                break;

            case REWARD_TYPE.COIN:
                if (GameMgr.instance != null)
                {
                    return GameMgr.instance.TotalCoin;
                }
                break;

            case REWARD_TYPE.CARD_STACK:
                if (CardMgr.instance != null)
                {
                    return CardMgr.instance.GetCardNum(reward.reward_typeid);
                }
                break;
        }

        return 0;
    }


    /// <summary>
    /// 所持できる最大数
    /// </summary>
    public static int GetHaveMaxNum(proto.RewardInfo reward)
    {
        if (reward == null)
        {
            return 0;
        }

        // Only CARD and ITEM have a finite cap; GOLD, FP, COIN and all other types reach the
        // int.MaxValue default.
        switch ((REWARD_TYPE)reward.type)
        {
            case REWARD_TYPE.CARD:
                if (GameMgr.instance != null)
                {
                    return GameMgr.instance.userInfo.card_max;
                }
                break;

            case REWARD_TYPE.ITEM:
                ItemCsvData itemInfo = TSingleton<ItemDataContainer>.instance.getItemCsvData(reward.reward_typeid);

                if (itemInfo != null)
                {
                    return itemInfo.num_max;
                }

                // An item with no data row gets a cap of 0, which makes GetExchangeMaxNum return 0
                // or less and IsExchange report ItemMax.
                return 0;

            // 交換で報酬が増えることはないので、上限値を返す
            case REWARD_TYPE.CARD_STACK:
                return int.MaxValue;
        }

        return int.MaxValue;
    }
}

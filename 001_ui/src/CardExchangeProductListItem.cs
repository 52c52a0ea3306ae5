/*
 * Draws one row of the shop list from the current on-display shop array at this.index: name,
 * description and new badge. Three serializable helper parts handle the rest: Icon picks the icon,
 * Possession shows the owned count and Period runs a countdown. Update refreshes only the timer. A
 * tap on a row whose period has ended is ignored; other taps pass the shop to
 * ShopMgr.OnSelectProduct. curList is fetched again on each access, so lookups use
 * ElementAtOrDefault and check for null.
 */
using System;
using System.Linq;
using UnityEngine;

/////////////////////////////////////////////////
///
///@brief プロダクトリスト
///
/////////////////////////////////////////////////
public class CardExchangeProductListItem : ui.common.DynamicListItem
{
    [Serializable]
    public class Icon
    {
        [SerializeField]
        private ui.common.RewardIcon m_reward_icon;
        [SerializeField]
        private GameObject m_bg_base;
        /// <summary>
        /// A positive pictid uses that picture with the background shown. Otherwise the icon comes
        /// from the first lineup's first price: CARD uses type 6 with the price id and hides the
        /// background, ITEM uses type 8, and SECURE_COIN uses type 10 with id 1.
        /// </summary>
        public void UpdateItem(proto.TradeShopInfo2 info)
        {
            proto.RewardInfo reward_info = new proto.RewardInfo();

            if (0 < info.pictid)
            {
                this.m_reward_icon.SetPictID(info.pictid, false);
                this.m_bg_base.SetActive(true);
            }
            else
            {
                switch ((TRADE_SHOP_TYPE)info.shop_type)
                {
                    case TRADE_SHOP_TYPE.CARD:
                        reward_info.type = 6;
                        reward_info.num = 1;
                        // These cases need at least one lineup with at least one price.
                        reward_info.reward_typeid = info.lineups[0].prices[0].id;
                        this.m_bg_base.SetActive(false);
                        break;

                    case TRADE_SHOP_TYPE.ITEM:
                        reward_info.type = 8;
                        reward_info.num = 1;
                        reward_info.reward_typeid = info.lineups[0].prices[0].id;
                        this.m_bg_base.SetActive(true);
                        break;

                    case TRADE_SHOP_TYPE.SECURE_COIN:
                        reward_info.type = 10;
                        reward_info.num = 1;
                        reward_info.reward_typeid = 1;
                        this.m_bg_base.SetActive(true);
                        break;

                    case TRADE_SHOP_TYPE.MULTI:
                        {
                            var rewardType = 0;
                            var rewardId = info.lineups[0].prices[0].id;
                            // MULTI maps price type 7 to 6, types 3 and 6 to 10 with id 1, and
                            // type 4 to 8. Any other type keeps type 0 with the price id.
                            switch (info.lineups[0].prices[0].type)
                            {
                                case 7:
                                    rewardType = 6;
                                    break;
                                case 3:
                                case 6:
                                    rewardType = 10;
                                    rewardId = 1; // IDは1
                                    break;
                                case 4:
                                    rewardType = 8;
                                    break;
                                default:
                                    break;
                            }
                            reward_info.type = rewardType;
                            reward_info.num = 1;
                            reward_info.reward_typeid = rewardId;
                            this.m_bg_base.SetActive(true);
                        }
                        break;

                    default:
                        // Shop types not listed pass a null reward to setReward.
                        reward_info = null;
                        break;
                }

                this.m_reward_icon.setReward(reward_info, false);
            }
        }
    }

    [Serializable]
    public class Possession
    {
        [SerializeField]
        private GameObject m_game_obj;
        [SerializeField]
        private UILabel m_num_label;

        /// <summary>
        /// Only ITEM and SECURE_COIN shops show the count, taken from owns[0], so owns must not be
        /// empty for them.
        /// </summary>
        public void UpdateItem(proto.TradeShopInfo2 info)
        {
            switch ((TRADE_SHOP_TYPE)info.shop_type)
            {
                case TRADE_SHOP_TYPE.CARD:
                    this.m_game_obj.SetActive(false);
                    break;

                case TRADE_SHOP_TYPE.ITEM:
                case TRADE_SHOP_TYPE.SECURE_COIN:
                    this.m_game_obj.SetActive(true);
                    this.m_num_label.text = info.owns[0].num.ToString();
                    break;

                default:
                    this.m_game_obj.SetActive(false);
                    break;
            }
        }
    }

    [Serializable]
    public class Period
    {
        [SerializeField]
        private GameObject m_game_obj;
        [SerializeField]
        private UILabel m_timer_label;

        /// <summary>
        /// Starting with end time -1 makes IsTimeOut false and stops the timer from running before
        /// any data arrives.
        /// </summary>
        private bool m_is_time_out = true;
        private long m_end_time = -1;
        private DateTime m_update_dtime = new DateTime();

        /// <summary>
        /// Recomputes only once the current time reaches m_update_dtime, the next refresh time
        /// written by GetTimeLeft. It stops once the period has ended or there is no end time.
        /// </summary>
        public void UpdateTimer()
        {
            if (0 < this.m_end_time && !this.m_is_time_out)
            {
                if (this.m_update_dtime <= TSingleton<SVTime>.Instance.GetNow())
                {
                    this.SetTimer();
                }
            }
        }

        public void UpdateItem(proto.TradeShopInfo2 info)
        {
            this.m_end_time = info.end_time;

            this.SetTimer();
        }

        public bool IsTimeOut()
        {
            // Shops whose end_time is 0 or less never count as ended.
            return 0 < this.m_end_time && this.m_is_time_out;
        }

        private void SetTimer()
        {
            // An end time of 0 or less hides the timer.
            this.m_game_obj.SetActive(0 < this.m_end_time);

            if (this.m_game_obj.activeSelf)
            {
                var disp_text = string.Empty;
                // GetTimeLeft reports whether the end time has passed, and fills the display text
                // and the next refresh time through its ref arguments.
                this.m_is_time_out = TSingleton<SVTime>.Instance.GetTimeLeft(this.m_end_time, ref this.m_update_dtime, ref disp_text);
                if (m_is_time_out)
                {
                    this.m_timer_label.text = StrTable.format(280, 10, 1);
                }
                else
                {
                    this.m_timer_label.text = StrTable.format(280, 10, 0, disp_text); 
                }
            }
        }
    }

    [SerializeField]
    private UILabel m_name_label;
    [SerializeField]
    private UILabel m_desc_label;
    [SerializeField]
    private GameObject m_new_obj;
    [SerializeField]
    private Icon m_icon;
    [SerializeField]
    private Possession m_possession;
    [SerializeField]
    private Period m_period;

    private proto.TradeShopInfo2[] curList
    {
        get
        {
            return TradeShopShow2ReceiveDataEx.GetCurrentShowInfos(TSingleton<CardExchangeMgr>.Instance.tradeShopShowData);
        }
    }
    protected void Update()
    {
        if (!this.IsValid())
        {
            return;
        }

        this.m_period.UpdateTimer();
    }

    public override void notifyClick(bool is_hit)
    {
        if (!is_hit)
        {
            return;
        }

        // Expiry is checked before the list is fetched, so a row that has ended never reaches
        // selection.
        if (this.m_period.IsTimeOut())
        {
            return;
        }

        var cur_list = this.curList;
        if (cur_list == null)
        {
            return;
        }

        proto.TradeShopInfo2 currentShopInfo = cur_list.ElementAtOrDefault(this.index);
        if (currentShopInfo == null) return;

        TSceneBaseBehaviourSingleton<CardExchange>.Instance.ShopMgr.OnSelectProduct(currentShopInfo);
        Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
    }

    protected override bool updateItem()
    {
        if (!this.IsValid())
        {
            return false;
        }

        var cur_list = this.curList;
        if (cur_list == null)
        {
            return false;
        }

        var shop_info = cur_list.ElementAtOrDefault(this.index);
        if (shop_info == null)
        {
            return false;
        }

        this.m_name_label.text = shop_info.name;
        this.m_desc_label.text = shop_info.text;
        this.m_new_obj.SetActive(shop_info.is_new == 1);

        this.m_icon.UpdateItem(shop_info);
        this.m_possession.UpdateItem(shop_info);
        this.m_period.UpdateItem(shop_info);

        return base.updateItem();
    }

    /// <summary>
    /// Checks the scene, the manager, its show data, and that the index is inside the current list.
    /// </summary>
    protected bool IsValid()
    {
        if (TSceneBaseBehaviourSingleton<CardExchange>.Instance == null)
        {
            return false;
        }

        if (TSingleton<CardExchangeMgr>.Instance == null)
        {
            return false;
        }

        if (TSingleton<CardExchangeMgr>.Instance.tradeShopShowData == null)
        {
            return false;
        }

        var cur_count = this.curList;
        if (cur_count == null || cur_count.Length <= this.index)
        {
            return false;
        }

        return true;
    }
}

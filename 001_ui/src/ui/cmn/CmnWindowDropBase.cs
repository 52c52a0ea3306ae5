/*
 * Turns the pending rewards from RewardMgr into an ordered reward list and shows it in
 * m_item_list. When there are no rewards, it shows the blank label instead. The order is coin,
 * then bronze, silver and gold cards, then items, then gold. Each group is built by passing the
 * pending list by ref.
 */
using System.Collections.Generic;
using ui.common;
using UnityEngine;

namespace ui.cmn
{
  public class CmnWindowDropBase : CmnWindowBase
  {
    [SerializeField]
    protected UILabel m_brank_lbl;
    [SerializeField]
    protected DynamicList m_item_list;
    protected List<proto.RewardInfo> m_rewardinfo_list;

    public CmnWindowDropBase()
    {
      this.m_rewardinfo_list = new List<proto.RewardInfo>();
    }

    public List<proto.RewardInfo> rewardinfo_list
    {
      get
      {
        return this.m_rewardinfo_list;
      }
    }

    protected void updateItemList()
    {
      // The pending rewards are passed by ref to each builder below.
      List<proto.RewardInfo> pendingList = TSingleton<RewardMgr>.instance.getRewardInfoList();
      this.m_rewardinfo_list.Clear();
      // With no pending rewards, the list stays empty and only the blank label is shown.
      if (pendingList.Count > 0)
      {
        proto.RewardInfo coinReward = TSingleton<RewardMgr>.instance.createRewardInfo(ref pendingList, REWARD_TYPE.COIN);
        if (coinReward != null)
          this.m_rewardinfo_list.Add(coinReward);
        // Card rewards are grouped by rarity, bronze first. A rarity that yields no reward is
        // skipped.
        foreach (CARD_RARITYRANK _rarirank in new CARD_RARITYRANK[3]
        {
          CARD_RARITYRANK.BRONZE,
          CARD_RARITYRANK.SILVER,
          CARD_RARITYRANK.GOLD
        })
        {
          proto.RewardInfo cardReward = TSingleton<RewardMgr>.instance.createRewardInfo(ref pendingList, _rarirank);
          if (cardReward != null)
            this.m_rewardinfo_list.Add(cardReward);
        }
        List<proto.RewardInfo> rewardList = this.m_rewardinfo_list;
        proto.RewardInfo[] itemRewards = TSingleton<RewardMgr>.instance.createItemRewardInfos(ref pendingList);
        rewardList.AddRange((IEnumerable<proto.RewardInfo>) itemRewards);
        proto.RewardInfo goldReward = TSingleton<RewardMgr>.instance.createRewardInfo(ref pendingList, REWARD_TYPE.GOLD);
        if (goldReward != null)
          this.m_rewardinfo_list.Add(goldReward);
      }
      // The count is set to zero before the real count.
      this.m_item_list.setItemCount(0);
      this.m_item_list.setItemCount(this.m_rewardinfo_list.Count, this.m_rewardinfo_list.Count);
      this.m_item_list.updateItems();
      // The blank label is shown only when the list has no rewards.
      this.m_brank_lbl.gameObject.SetActive(this.m_rewardinfo_list.Count == 0);
    }
  }
}

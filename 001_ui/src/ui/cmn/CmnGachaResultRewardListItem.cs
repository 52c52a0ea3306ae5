/*
 * A row of a gacha result list showing one present-box reward from ItemCache's last play data.
 * updateItem returns false when the data, the array or the row's entry is missing. Otherwise it
 * rebuilds the icon only when the row's reward differs from the one shown, then defers to the base
 * updateItem.
 */
using UnityEngine;
using ui.common;

namespace ui.cmn
{
	public class CmnGachaResultRewardListItem : DynamicListItem
	{
		[SerializeField] private RewardIcon m_reward_icon;

		[SerializeField] private GameObject m_bg_obj;

		protected override void Awake()
		{
			m_reward_icon.initialize(delegate
			{
			});
			base.Awake();
		}

		protected override bool updateItem()
		{
			proto.GachaItemPlayReceiveData itemDataAndClear = TSingleton<ItemCache>.instance.get_gacha_play_receive_data;
			if (itemDataAndClear == null)
			{
				return false;
			}
			proto.ResultRewardInfo[] present_box_cards = itemDataAndClear.present_box_cards;
			if (present_box_cards == null || present_box_cards.Length <= base.index)
			{
				return false;
			}
			// Skips rebuilding the icon while it already shows this entry's reward. After a
			// rebuild, the background object is shown only for reward type 8.
			if (m_reward_icon.rewardInfo != present_box_cards[base.index].reward)
			{
				m_reward_icon.SetCardIconViewMode(CardIcon20_00.ViewMode.Rarity);
				m_reward_icon.setReward(present_box_cards[base.index], true);
				bool active = m_reward_icon.rewardInfo.type == 8;
				m_bg_obj.SetActive(active);
			}
			return base.updateItem();
		}
	}
}

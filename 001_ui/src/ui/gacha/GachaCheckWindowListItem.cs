/*
 * Lineup row that shows the reward at its item index in the lineup singleton's select_info_list,
 * and resets the icon only when that reward differs from the one already shown.
 */
using UnityEngine;
using proto;

namespace ui.gacha
{
	public class GachaCheckWindowListItem : ui.common.DynamicListItem
	{
		[SerializeField]
		protected ui.common.RewardIcon m_reward_icon = null;

		protected bool m_is_over = false;
		protected Vector3 m_press_pos;

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void Awake()
		{
			// Without the lineup singleton, the base Awake is skipped.
			if (TSceneBaseBehaviourSingleton<LineupSl>.Instance == null) { return; }
			base.Awake();
		}

		protected override bool updateItem()
		{
			this.setCardIcon();
			return(true);
		}

		protected virtual void setCardIcon()
		{
			// An index past the end of the list leaves the icon unchanged.
			if (0 < TSceneBaseBehaviourSingleton<LineupSl>.Instance.select_info_list.Count && 
				TSceneBaseBehaviourSingleton<LineupSl>.Instance.select_info_list.Count > this.itemIndex)
			{
				RewardInfo info = TSceneBaseBehaviourSingleton<LineupSl>.Instance.select_info_list[
					this.itemIndex].prize;
				if (this.m_reward_icon.rewardInfo != info)
				{
					this.m_reward_icon.SetCardIconViewMode(ui.common.CardIcon20_00.ViewMode.Rarity);
					this.m_reward_icon.setReward(info, false, false);
				}
			}
		}
	}
}

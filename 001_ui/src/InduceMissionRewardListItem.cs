/*
 * Fills one reward slot of a popup's reward list. It takes the first mission of the current popup
 * and shows the reward at this item's index, and returns false while no popup or mission is set.
 */
using proto;
using System.Runtime.CompilerServices;
using ui.common;
using UnityEngine;

public class InduceMissionRewardListItem : DynamicListItem
{
	[SerializeField]
	private RewardIcon rewardIcon;

	protected override bool updateItem()
	{
		PopupMgr popupMgr = ServiceLocator<PopupMgr>.Instance;
		if (popupMgr.currentPopupInfo == null)
		{
			return false;
		}
		if (popupMgr.currentPopupInfo.mission == null)
		{
			return false;
		}
		MissionInfo missionInfo = popupMgr.currentPopupInfo.mission[0];
		RewardInfo reward = missionInfo.rewards[this.index];
		this.rewardIcon.setReward(reward, true, false);
		return base.updateItem();
	}
}

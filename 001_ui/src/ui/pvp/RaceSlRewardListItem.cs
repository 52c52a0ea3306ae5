/*
 * Fills one reward row of a picker with the reward for its data index, taken from the active
 * RaceSl scene. The title comes from the team race string table by reward type. It returns false
 * when the scene or reward is missing, and the row is then left unchanged.
 */
using UnityEngine;
using ui.common;
using proto;

namespace ui.pvp
{
	public class RaceSlRewardListItem : ui.common.DynamicPickerItem
	{
		[SerializeField] private ui.common.RewardIcon m_reward_icon;
		[SerializeField] private UILabel m_reward_title;
		private TeamRaceRewardInfo m_reward_info = null;
		protected override bool updateItem()
		{
			var scene = TSceneBaseBehaviourSingleton<RaceSl>.Instance;
			if (scene == null)
			{
				return false;
			}
			this.m_reward_info = scene.getRaceReward(dataIndex);
			if (m_reward_info == null)
			{
				return false;
			}
			m_reward_title.text = string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_RACE, 100, m_reward_info.type));
			m_reward_icon.setReward(m_reward_info.reward, true);
			return true;
		}
	}
}

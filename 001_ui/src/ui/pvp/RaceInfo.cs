/*
 * Fills the race title and rating labels from a TeamRaceInfo, then sizes the reward picker to the
 * reward count and has it refresh its items.
 */
using UnityEngine;
using ui.common;
using proto;

namespace ui.pvp
{
	public class RaceInfo : INSMonoBehaviour
	{
		[SerializeField] private UILabel m_race_title;
		[SerializeField] private UILabel m_rating_label;
		[SerializeField] private ui.common.DynamicPicker m_reward_list;
		public void setInfo(TeamRaceInfo info)
		{
			m_race_title.text = info.name;
			m_rating_label.text = info.rating_name;
			m_reward_list.setItemCount(info.rewards.Length);
			m_reward_list.updateItems();
		}
	}
}

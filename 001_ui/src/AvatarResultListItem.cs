/*
 * Fills one picker row from the AvatarMgr buy_res reward at this item's index: name, description
 * and icon, plus a sphere panel with job icons and cost when the reward is a sphere. For a sphere
 * reward the panel is filled only after SkillParameterCacheRunner.Start reports back, so it can
 * appear after the rest of the row. Other reward types hide the panel.
 */
using UnityEngine;
using ui.common;
using battle;

public class AvatarResultListItem : ui.common.DynamicPickerItem {
	/// <summary>
	/// Returns false while any source is missing or index is past the reward array, so pooled
	/// items beyond the count draw nothing.
	/// </summary>
	protected override bool updateItem() {
		if (TSingleton<AvatarMgr>.getInstance() == null) {
			return false;
		}
		if (TSingleton<AvatarMgr>.getInstance().buy_res == null) {
			return false;
		}
		if (TSingleton<AvatarMgr>.getInstance().buy_res.result_rewards == null) {
			return false;
		}
		// 报酬情報
		if (TSingleton<AvatarMgr>.getInstance().buy_res.result_rewards.Length <= index) {
			return false;
		}
		if (TSingleton<BattlePluginMgr>.getInstance() == null) {
			return false;
		}

		var reward_info = TSingleton<AvatarMgr>.getInstance().buy_res.result_rewards[index].reward;
		m_name_label.text = Reward.getName(reward_info);
		m_text_label.text = Reward.getDescription(reward_info);
		m_reward_icon.setReward(reward_info, true);

		// Every non-sphere reward hides the panel, so a reused row does not keep a sphere shown
		// for an earlier reward.
		if (reward_info.type == (int)REWARD_TYPE.SPHR) {
			SetSphereData(reward_info);
		}
		else {
			m_sphere.setVisible(false);
		}

		return true;
	}

	void SetSphereData(proto.RewardInfo a_rewardInfo) {
		var info = a_rewardInfo;
		// setData runs only inside the completion callback, after the runner has worked on the
		// parameters built from this same reward.
		CacheSkillParameterIfSphereReward(info, () => {
			m_sphere.setData(info);
		});
	}

	private void CacheSkillParameterIfSphereReward(proto.RewardInfo a_info, System.Action a_callback)
	{
		var info = a_info;
		var callback = a_callback;
		// The creator lambda builds parameters from the reward for the runner; the result handed
		// back is ignored and only signals completion.
		battle.SkillParameterCacheRunner.Start(
			(cache) =>{ return SkillParameterCacheRunner.ParameterCreator.CreateFromReward(cache, info); }, 
			this,
			(result) => {  callback();}
		);
	}

	[System.Serializable]
	public class Sphere {
		public GameObject gameobject;
		public UISprite[] equip_job_icons;
		public UILabel cost_label;
		public void setVisible(bool b) {
			gameobject.SetActive(b);
		}
		public void setData(proto.RewardInfo info) {
			// The panel shows only if both the sphere CSV row and its player skill are found; if
			// either is missing it hides and icons and cost stay untouched.
			SphrCsvData csv = TSingleton<SphrContainer>.getInstance().getData(info.reward_typeid);
			SkillCsvData skill = csv != null ? TSingleton<SkillDataContainer>.getInstance().getPlayerSkillCsvData(csv.skill_id) : null;
			setVisible(csv != null && skill != null);
			if (gameobject.activeSelf) {
				for (int i = 0; i < equip_job_icons.Length; i++) {
					string pictid = equip_job_icons[i].spriteName;
					// Each icon keeps its sprite name minus the last two characters and gets a
					// two-digit flag suffix, e.g. a name ending in 00 becomes one ending in 01
					// when is_equip_limit[i] is true.
					equip_job_icons[i].spriteName = string.Format("{0}{1:D2}", pictid.Substring(0, pictid.Length-2), csv.is_equip_limit[i] ? 1 : 0);
				}
				cost_label.text = skill.cost.ToString();
			}
		}
	}

	// 反映先
	[SerializeField]
	UILabel m_name_label;
	[SerializeField]
	UILabel m_text_label;
	[SerializeField]
	Sphere m_sphere;
	[SerializeField]
	RewardIcon m_reward_icon;
}

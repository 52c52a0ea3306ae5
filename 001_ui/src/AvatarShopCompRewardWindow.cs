/*
 * Popup for one series-complete reward. open stores the close callback, fills name, description
 * and icon from the reward's RewardInfo, fills or hides the sphere panel, then calls the base
 * Open. DoClose runs the stored callback once before the base close.
 */
using ui.cmn;
using System;
using UnityEngine;
using ui.common;

public class AvatarShopCompRewardWindow : CmnWindowBase {

	[SerializeField]
	protected GameObject m_scale_obj;
	[SerializeField]
	protected UILabel m_name_label;
	[SerializeField]
	protected UILabel m_text_label;
	[SerializeField]
	protected RewardIcon m_reward_icon;
	[SerializeField]
	protected Sphere m_sphere;

	protected System.Action m_close_callback;

	protected override void DoClose() {
		if (m_close_callback != null) {
			// The field is cleared before the call, so a second close does not fire it again and a
			// callback that reopens the window with a new callback keeps that new one.
			var temp = m_close_callback;
			m_close_callback = null;
			temp();
		}
		base.DoClose();
	}

	public void open(AvatarSeriesCompleteCsvData.CompleteReward a_reward_data, System.Action a_close_callback) {
		m_close_callback = a_close_callback;
		gameObject.SetActive(true);
		m_scale_obj.SetActive(true);
		// Only sphere rewards look up the CSV and skill rows; setData hides the panel itself if
		// either lookup fails.
		if (a_reward_data.reward_type == REWARD_CSV_TYPE.SPHR) {
			var csv = TSingleton<SphrContainer>.getInstance().getData(a_reward_data.id);
			var skill = csv != null ? TSingleton<SkillDataContainer>.getInstance().getPlayerSkillCsvData(csv.skill_id) : null;
			m_sphere.setData(csv, skill);
		} else {
			m_sphere.setVisible(false);
		}
		var reward = a_reward_data.getRewardInfo();
		m_name_label.text = Reward.getName(reward);
		m_text_label.text = Reward.getDescription(reward);
		m_reward_icon.setReward(reward, true);
		m_scale_obj.SetActive(false);
		Open();
	}

	void onCloseButton() {
		Close();
	}

	[Serializable]
	public class Sphere {
		public GameObject gameobject;
		public UISprite[] equip_job_icons;
		public UILabel cost_label;
		public void setVisible(bool a_bool)
		{
			gameobject.SetActive(a_bool);
		}
		/// <summary>
		/// The caller supplies both rows; if either is null the panel hides and icons and cost are
		/// left as they were.
		/// </summary>
		public void setData(SphrCsvData a_csv, SkillCsvData a_skill) {
			setVisible(a_csv != null && a_skill != null);
			if (gameobject.activeSelf) {
				for (int i = 0; i < equip_job_icons.Length; i++) {
					string pictid = equip_job_icons[i].spriteName;
					// Same suffix rule as the result list: the last two characters become 00 or 01
					// from is_equip_limit[i].
					equip_job_icons[i].spriteName = string.Format("{0}{1:D2}", pictid.Substring(0, pictid.Length-2), a_csv.is_equip_limit[i] ? 1 : 0);
				}
				cost_label.text = a_skill.cost.ToString();
			}
		}
	}


}

/*
 * Draws one row of the mission list for the Mission scene. updateItem looks up the mission for
 * this row's index and fills the name, progress, clear mark, action button, rewards and time
 * limit. It also stores the action type, so the action button can pass it back to the scene.
 * Update redraws the time-limit text once the stored next update time has passed, and stops once
 * SVTime reports a timeout. The detail and action buttons forward this row's index to the Mission
 * scene, and do nothing while another scene is current.
 */
using proto;
using System;
using ui.common;
using UnityEngine;

public class MissionListItem : DynamicPickerItem
{
	[SerializeField]
	private UILabel missionNameLabel;

	[SerializeField]
	private UILabel progressLabel;

	[SerializeField]
	private GameObject clearIcon;

	[SerializeField]
	private UILabel receiveLabel;

	[SerializeField]
	private UILabel limitTimeLabel;

	[SerializeField]
	private UILabel actionLabel;

	[SerializeField]
	private GameObject actionButton;

	[SerializeField]
	private UILabel detailButtonLabel;

	[SerializeField]
	private ui.common.RewardIcon[] rewardIcons;

	[SerializeField]
	private UISprite[] rewardIconBaseSprites;

	private Mission.ActionType m_current_action_type;

	/// <summary>
	/// Set from the result of GetTimeLeft. Once true, Update stops redrawing the limit text until
	/// updateItem runs again and recomputes it.
	/// </summary>
	private bool m_is_timeout;

	/// <summary>
	/// Next time the limit text must be redrawn; GetTimeLeft writes it through a ref argument. It
	/// starts at the default DateTime, which is never later than now, so the first Update redraws
	/// at once.
	/// </summary>
	private DateTime m_next_update_time = default(DateTime);

	protected override void Awake()
	{
		base.Awake();
		receiveLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION, 0, 10);
		detailButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION, 0, 11);
	}

	protected void Update()
	{
		if (!m_is_timeout && m_next_update_time <= TSingleton<SVTime>.Instance.GetNow())
		{
			updateLimitTimeText();
		}
	}

	protected override bool updateItem()
	{
		bool result;
		if (!((TSingleton<scene.SimpleSceneMgr>.Instance.nowScene as Mission) != null))
		{
			result = false;
		}
		else
		{
			MissionInfo missionInfo = (TSingleton<scene.SimpleSceneMgr>.Instance.nowScene as Mission).GetMissionInfo(index);
			if (missionInfo == null)
			{
				result = false;
			}
			else
			{
				missionNameLabel.text = missionInfo.title;
				// Any non-zero state counts as cleared and hides the progress text. State 2 also
				// shows the received label and hides the time limit.
				bool isCleared = missionInfo.state != 0;
				if (isCleared)
				{
					progressLabel.gameObject.SetActive(false);
				}
				else
				{
					progressLabel.gameObject.SetActive(true);
					// Show types other than NONE and NUMBER leave the label's text unchanged.
					switch ((MISSION_PROGRESS_SHOW_TYPE)missionInfo.progress_show_type)
					{
					case MISSION_PROGRESS_SHOW_TYPE.NONE:
						progressLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
						break;
					case MISSION_PROGRESS_SHOW_TYPE.NUMBER:
						progressLabel.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 1, new object[]
						{
							missionInfo.progress_now,
							missionInfo.progress_max
						});
						break;
					}
				}
				clearIcon.SetActive(isCleared);
				m_current_action_type = missionInfo.GetActionType();
				switch (m_current_action_type)
				{
				case Mission.ActionType.Challenge:
					actionLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION, 1, 1);
					actionButton.SetActive(true);
					break;
				case Mission.ActionType.Receive:
					actionLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION, 1, 2);
					actionButton.SetActive(true);
					break;
				default:
					actionButton.SetActive(false);
					break;
				}
				receiveLabel.gameObject.SetActive(missionInfo.state == 2);
				// Missions of tab_type 0, and received missions, show no time limit label.
				if (missionInfo.tab_type == 0 || missionInfo.state == 2)
				{
					limitTimeLabel.gameObject.SetActive(false);
				}
				else
				{
					limitTimeLabel.gameObject.SetActive(true);
				}
				// Slots past the reward count are hidden with their base sprite. Card and
				// card-stack rewards show without the base sprite.
				for (int i = 0; i < rewardIcons.Length; i++)
				{
					if (i >= missionInfo.rewards.Length)
					{
						rewardIcons[i].gameObject.SetActive(false);
						rewardIconBaseSprites[i].gameObject.SetActive(false);
					}
					else
					{
						RewardInfo rewardInfo = missionInfo.rewards[i];
						rewardIcons[i].gameObject.SetActive(true);
						rewardIcons[i].setReward(rewardInfo, true, false);
						REWARD_TYPE type = (REWARD_TYPE)rewardInfo.type;
						if (type != REWARD_TYPE.CARD)
						{
							if (type != REWARD_TYPE.CARD_STACK)
							{
								rewardIconBaseSprites[i].gameObject.SetActive(true);
							}
							else
							{
								rewardIconBaseSprites[i].gameObject.SetActive(false);
							}
						}
						else
						{
							rewardIconBaseSprites[i].gameObject.SetActive(false);
						}
					}
				}
				updateLimitTimeText();
				result = true;
			}
		}
		return result;
	}

	private void OnMissionDetailButton(GameObject obj)
	{
		Mission mission = TSingleton<scene.SimpleSceneMgr>.Instance.nowScene as Mission;
		if (mission == null)
		{
			return;
		}
		mission.OpenMissionDetailWindow(index);
	}

	private void OnMissionActionButton(GameObject obj)
	{
		Mission mission = TSingleton<scene.SimpleSceneMgr>.Instance.nowScene as Mission;
		if (mission == null)
		{
			return;
		}
		mission.OnMissionAction(this.m_current_action_type, index);
	}

	private void updateLimitTimeText()
	{
		Mission mission = TSingleton<scene.SimpleSceneMgr>.Instance.nowScene as Mission;
		if (mission == null)
		{
			return;
		}
		MissionInfo missionInfo = mission.GetMissionInfo(index);
		if (missionInfo == null)
		{
			return;
		}
		string nextUpdateTimeText = string.Empty;
		this.m_is_timeout = TSingleton<SVTime>.Instance.GetTimeLeft((long)missionInfo.clear_limit_time, ref this.m_next_update_time, ref nextUpdateTimeText);
		if (this.m_is_timeout)
		{
			// After a timeout, a limit of 0 shows no text, and a non-zero limit shows the text
			// GetTimeLeft returned as it is.
			if (missionInfo.clear_limit_time == 0)
			{
				limitTimeLabel.text = string.Empty;
			}
			else
			{
				limitTimeLabel.text = nextUpdateTimeText;
			}
		}
		else
		{
			// While time remains, the returned remaining-time text is placed into a format string.
			limitTimeLabel.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 10, new object[]
			{
				nextUpdateTimeText
			});
		}
	}
}

/*
 * Shows one mission's title, description and rewards, up to the number of icon slots, and offers a
 * challenge button. Open fills the labels and then opens the window. The challenge button sends
 * the mission's URL to MissionMgr for a check. On the reply, the handler unsubscribes itself, runs
 * the URL as a command and closes the window.
 */
using System;
using ui.cmn;
using UnityEngine;

public class MissionDetailWindow : CmnWindowBase
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel descriptLabel;

	[SerializeField]
	private UILabel rewardLabel;

	[SerializeField]
	private GameObject challengeButton;

	[SerializeField]
	private ui.common.RewardIcon[] rewardIcons;

	[SerializeField]
	private UISprite[] rewardIconBaseSprites;

	private proto.MissionInfo missionInfo;

	protected override bool DoInitialize()
	{
		this.rewardLabel.text = StrTable.getString(StrTable.MAIN_ID.MISSION, 1, 0);
		return true;
	}

	protected override void DoDestroy()
	{
		base.DoDestroy();
	}

	public void Open(proto.MissionInfo mission_info)
	{
		this.missionInfo = mission_info;
		this.titleLabel.text = this.missionInfo.title;
		this.descriptLabel.text = StrTable.convTag(this.missionInfo.description);
		// Slots past the mission's reward count are hidden together with their base sprite. Card
		// and card-stack rewards show without the base sprite.
		for (int i = 0; i < this.rewardIcons.Length; i++)
		{
			if (i >= this.missionInfo.rewards.Length)
			{
				this.rewardIcons[i].gameObject.SetActive(false);
				this.rewardIconBaseSprites[i].gameObject.SetActive(false);
			}
			else
			{
				proto.RewardInfo reward = this.missionInfo.rewards[i];
				this.rewardIcons[i].gameObject.SetActive(true);
				this.rewardIcons[i].setReward(reward, true, false);
				REWARD_TYPE type = (REWARD_TYPE)reward.type;
				if (type != REWARD_TYPE.CARD)
				{
					if (type != REWARD_TYPE.CARD_STACK)
					{
						this.rewardIconBaseSprites[i].gameObject.SetActive(true);
					}
					else
					{
						this.rewardIconBaseSprites[i].gameObject.SetActive(false);
					}
				}
				else
				{
					this.rewardIconBaseSprites[i].gameObject.SetActive(false);
				}
			}
		}
		// The challenge button appears only for a mission in state 0 with a non-empty open_url,
		// which matches the Challenge case of GetActionType.
		if (this.missionInfo.state != 0 || string.IsNullOrEmpty(this.missionInfo.open_url))
		{
			this.challengeButton.SetActive(false);
		}
		else
		{
			this.challengeButton.SetActive(true);
		}
		this.Open();
	}

	private void OnCloseButton(GameObject go)
	{
		this.Close();
	}

	private void OnChallengeMissionButton(GameObject go)
	{
		// Subscribes for a single reply; the handler unsubscribes itself. Repeated clicks before
		// the reply keep only one handler.
		TSingleton<MissionMgr>.Instance.OnURLOpenCheckReceiveFunc -= new Action<proto.MissionURLOpenReceiveData>(this.OnURLOpenCheckReceive);
		TSingleton<MissionMgr>.Instance.OnURLOpenCheckReceiveFunc += new Action<proto.MissionURLOpenReceiveData>(this.OnURLOpenCheckReceive);
		TSingleton<MissionMgr>.Instance.SendURLOpenCheck(this.missionInfo.open_url);
	}

	private void OnURLOpenCheckReceive(proto.MissionURLOpenReceiveData recieveData)
	{
		if (TSingleton<MissionMgr>.Instance != null)
		{
			TSingleton<MissionMgr>.Instance.OnURLOpenCheckReceiveFunc -= new Action<proto.MissionURLOpenReceiveData>(this.OnURLOpenCheckReceive);
		}
		// If no mission was set through Open, it returns without running any command and the
		// window stays open.
		if (this.missionInfo == null)
		{
			return;
		}
		CommandExecutor.ExecCommand(this.missionInfo.open_url, false);
		this.Close();
	}
}

/*
 * Fills one row of the challenge confirmation list from TeamBtMgr's challenge data and keeps its
 * time-limit text current. The list calls updateItem, which looks up the entry at the row's index
 * and passes it to setChallengeData; that method sets the name, the number sprite, the clear state
 * and the reward icons, then calls updateLimitTimeText. Update calls updateLimitTimeText again
 * each time the SVTime clock passes the next refresh time that GetTimeLeft wrote, and stops once
 * the limit has timed out. notifyScroll forwards scroll notices to every reward icon so each one
 * can drop a pending long press.
 */
using UnityEngine;

using System;

/// <summary>
/// Row of the challenge list; row index base.index selects the entry in the team-battle challenge
/// data.
/// </summary>
public class CmnChallengeConfirmListItem : ui.common.DynamicListItem
{
	[SerializeField] private UILabel challengeNameLbl;

	[SerializeField] private UISprite challengeNumberIcon;

	[SerializeField] private GameObject clearIcon;

	[SerializeField] private UILabel progressLbl;

	[SerializeField] private UILabel limitTimeLbl;

	[SerializeField] private CmnChallengeConfirmRewardIcon[] rewardIcons;

	[SerializeField] private UISprite[] rewardIconBaseSprites;

	/// <summary>
	/// The format arguments are the row number (index + 1) and a flag that is 1 when not cleared
	/// and 0 when cleared. For example, row index 0 not yet cleared gives Cmn_ChallengeStar_01_01.
	/// </summary>
	private readonly string CHALLENGE_NUMBER_SPRITE_FMT = "Cmn_ChallengeStar_{0:d2}_{1:d2}";

	/// <summary>
	/// Time at which the limit text next needs redrawing, written by GetTimeLeft through ref. Its
	/// default value is never later than now, so Update refreshes at once unless a refresh time has
	/// already been stored.
	/// </summary>
	private DateTime m_next_update_time = default(DateTime);

	/// <summary>
	/// Holds GetTimeLeft's result. Once it is true, Update stops refreshing the text.
	/// </summary>
	private bool m_is_timeout;

	protected void Update()
	{
		if (!m_is_timeout && m_next_update_time <= TSingleton<SVTime>.instance.GetNow())
		{
			updateLimitTimeText();
		}
	}

	protected override bool updateItem()
	{
		if (TSingleton<TeamBtMgr>.instance.mchallenge == null)
		{
			return false;
		}
		proto.ChallengeInfo[] infos = TSingleton<TeamBtMgr>.instance.mchallenge.infos;
		// Rows past the data report false. For example, index 5 with 5 entries has nothing to
		// show.
		if (infos.Length <= base.index)
		{
			return false;
		}
		setChallengeData(infos[base.index]);
		return true;
	}

	private void setChallengeData(proto.ChallengeInfo info)
	{
		if (info == null)
		{
			return;
		}
		bool isClear = info.is_clear != 0;
		challengeNameLbl.text = info.message;
		challengeNumberIcon.spriteName = string.Format(CHALLENGE_NUMBER_SPRITE_FMT, base.index + 1, (!isClear) ? 1 : 0);
		clearIcon.SetActive(isClear);
		progressLbl.gameObject.SetActive(!isClear);
		progressLbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
		for (int i = 0; i < rewardIcons.Length; i++)
		{
			// Icons beyond the reward count are hidden, and a null rewards array hides every icon.
			bool hasReward = info.rewards != null && i < info.rewards.Length;
			bool active = false;
			rewardIcons[i].gameObject.SetActive(hasReward);
			if (hasReward)
			{
				rewardIcons[i].setReward(info.rewards[i], true);
				// The base sprite behind an icon is shown only for reward types other than the
				// four listed here.
				switch ((REWARD_TYPE)info.rewards[i].type)
				{
				case REWARD_TYPE.CARD_STACK:
				case REWARD_TYPE.SPHR:
				case REWARD_TYPE.BUDDY:
				case REWARD_TYPE.CARD:
					active = false;
					break;
				default:
					active = true;
					break;
				}
			}
			rewardIconBaseSprites[i].gameObject.SetActive(hasReward && active);
		}
		updateLimitTimeText();
	}

	private void updateLimitTimeText()
	{
		proto.ChallengeShowReceiveData challengeData = TSingleton<TeamBtMgr>.instance.mchallenge;
		if (challengeData == null)
		{
			return;
		}
		proto.ChallengeInfo[] infos = challengeData.infos;
		if (infos.Length <= base.index)
		{
			return;
		}
		// The label is hidden when limit_time is 0 or less, but its text is still computed below.
		limitTimeLbl.gameObject.SetActive(infos[base.index].limit_time > 0);
		string text = string.Empty;
		// GetTimeLeft fills text and the next refresh time by ref. When it returns true, the text
		// is shown as is; otherwise it is wrapped in a TEAM_BATTLE string-table format.
		m_is_timeout = TSingleton<SVTime>.instance.GetTimeLeft(infos[base.index].limit_time, ref m_next_update_time, ref text);
		limitTimeLbl.text = ((!m_is_timeout) ? StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 10, text) : text);
	}

	public override void notifyScroll()
	{
		base.notifyScroll();
		foreach (CmnChallengeConfirmRewardIcon icon in rewardIcons)
		{
			icon.notifyScroll();
		}
	}
}

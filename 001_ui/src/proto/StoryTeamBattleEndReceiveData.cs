/*
 * Empty request; the reply matches the story end replies field for field and adds a burst unlock
 * result array at the end, which is null until assigned.
 */
namespace proto
{
	public class StoryTeamBattleEndSendData
	{
	}

	public class StoryTeamBattleEndReceiveData
	{
		public UserInfo user = new UserInfo();
		public ResultRewardInfo[] clear_rewards;
		public CardInfo[] new_cards;
		public CardStackInfo[] new_stack_cards;
		public ItemInfo[] new_items;
		public SphrInfo[] new_sphrs;
		public BuddyInfo[] new_buddys;
		public sbyte is_clear_reward_in_present_box;
		public UnlockNotificationInfo[] unlock_notice;
		public BurstUnlockResultInfo[] burst_unlock;
	}
}

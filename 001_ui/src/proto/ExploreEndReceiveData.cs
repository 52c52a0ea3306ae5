/*
 * Empty send type. The reply lists rewards, deck cards and newly gained cards, stacks, items,
 * sphrs and buddies. It also holds a present-box flag, unlock notices, and a user object that
 * starts as a new instance.
 */
namespace proto
{
	public class ExploreEndSendData
	{
	}
	public class ExploreEndReceiveData
	{
		public ResultRewardInfo[] result_rewards;

		public CardInfo[] deck_cards;

		public CardInfo[] new_cards;

		public CardStackInfo[] new_stack_cards;

		public ItemInfo[] new_items;

		public SphrInfo[] new_sphrs;

		public BuddyInfo[] new_buddys;

		public sbyte is_result_reward_in_present_box;

		public UnlockNotificationInfo[] unlock_notice;

		public UserInfo user = new UserInfo();
	}
}

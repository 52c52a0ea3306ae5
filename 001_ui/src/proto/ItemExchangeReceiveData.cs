/*
 * Send type carries an item id and a set count. The reply returns rewards, newly gained entries of
 * each kind and a present-box flag. Its user and used-item objects start as new instances.
 */
namespace proto
{
	public class ItemExchangeSendData
	{
		public int itemid;

		public int change_sets;
	}
	public class ItemExchangeReceiveData
	{
		public ResultRewardInfo[] result_rewards;

		public CardInfo[] new_cards;

		public CardStackInfo[] new_stack_cards;

		public ItemInfo[] new_items;

		public SphrInfo[] new_sphrs;

		public BuddyInfo[] new_buddys;

		public sbyte is_reward_in_present_box;

		public UserInfo user = new UserInfo();

		public ItemInfo use_item = new ItemInfo();
	}
}

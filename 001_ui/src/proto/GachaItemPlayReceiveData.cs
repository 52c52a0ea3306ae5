/*
 * Send type carries an item id, a play count and a hash string. The reply returns gained cards,
 * stacks, sphrs, items and buddies, a gacha list, presents and rewards. Its user and item objects
 * start as new instances.
 */
namespace proto
{
	public class GachaItemPlaySendData
	{
		public int itemid;

		public int play_count;

		public string gacha_hash;
	}
	public class GachaItemPlayReceiveData
	{
		public CardInfo[] cards;

		public CardStackInfo[] stack_cards;

		public SphrInfo[] sphrs;

		public ItemInfo[] new_items;

		public BuddyInfo[] buddys;

		public GachaInfo[] gacha_list;

		public RewardInfo[] gift_present;

		public ResultRewardInfo[] rewards;

		public ResultRewardInfo[] present_box_cards;

		public UserInfo user = new UserInfo();

		public ItemInfo item = new ItemInfo();
	}
}

/*
 * Send type carries a gacha id, pay type, hash, chosen lineup entries and a popup id. The reply
 * returns the same kinds of gains as the item-based play, with gifts split into direct and present
 * arrays. It also holds reward additions, cut-ins, and auto fusion and auto loveup results.
 */
namespace proto
{
	public class GachaPlay2SendData
	{
		public int gachaid;

		public PAY_TYPE pay_type;

		public string gacha_hash;

		public RewardInfo[] select_lineup_list;

		public int popupid;
	}
	public class GachaPlay2ReceiveData
	{
		public CardInfo[] cards;

		public CardStackInfo[] stack_cards;

		public SphrInfo[] sphrs;

		public ItemInfo[] new_items;

		public BuddyInfo[] buddys;

		public GachaInfo[] gacha_list;

		public RewardInfo[] gift_direct;

		public RewardInfo[] gift_present;

		public ResultRewardInfo[] rewards;

		public int[] reward_adds;

		/// <summary>
		/// An sbyte, so it holds values from -128 to 127.
		/// </summary>
		public sbyte expectancy;

		public GachaCutinInfo[] cutin;

		public AutoFusionResultInfo[] auto_fusion_result;

		public AutoLoveupResultInfo[] auto_loveup_result;

		public UserInfo user = new UserInfo();

		public ItemInfo item = new ItemInfo();
	}
}

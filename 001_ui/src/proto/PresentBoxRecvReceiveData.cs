/*
 * Request names one present id, but the reply holds presentid and failed_presentid as arrays, next
 * to a preallocated user record and arrays of new cards, items, buddies and auto results.
 */
namespace proto
{
	public class PresentBoxRecvSendData
	{
		public long presentid;
	}

	public class PresentBoxRecvReceiveData
	{
		public UserInfo user = new UserInfo();
		public ResultRewardInfo[] result_rewards;
		public CardInfo[] new_cards;
		public CardStackInfo[] new_stack_cards;
		public ItemInfo[] new_items;
		public SphrInfo[] new_sphrs;
		public BuddyInfo[] new_buddys;
		public int[] new_stampids;
		public long[] presentid;
		public long[] failed_presentid;
		public AutoFusionResultInfo[] auto_fusion_result;
		public AutoLoveupResultInfo[] auto_loveup_result;
	}
}

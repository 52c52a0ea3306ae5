/*
 * Request picks a boss and multi flag; the reply holds rank lists, card sources and friend states.
 */
namespace proto
{
	public class DailyClearRankShowSendData
	{
		public int bossid;
		public int is_multi;
	}

	public class DailyClearRankShowReceiveData
	{
		public DailyClearRankList[] deck;
		public HowToGetCardList[] how_to_list;
		public FriendStateInfo[] friend_state_list;
	}
}

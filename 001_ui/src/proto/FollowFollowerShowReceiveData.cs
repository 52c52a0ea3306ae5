/*
 * Send type carries a page number; the reply gives friends, a follower count and a page maximum.
 */
namespace proto
{
	public class FollowFollowerShowSendData
	{
		public int page;
	}
	public class FollowFollowerShowReceiveData
	{
		public FriendUserInfo[] friends;

		public int follower_num;

		public int page_max;
	}
}

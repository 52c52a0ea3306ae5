/*
 * Empty send type; the reply holds a follow maximum and an array of friend records.
 */
namespace proto
{
	public class FollowoFollowShowSendData
	{
	}
	public class FollowoFollowShowReceiveData
	{
		public int follow_max;

		public FriendUserInfo[] friends;
	}
}

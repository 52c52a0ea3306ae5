/*
 * Send type carries user ids; the reply returns requested user ids and an int full flag.
 */
namespace proto
{
	public class FollowAddSendData
	{
		public int[] userids;
	}
	public class FollowAddReceiveData
	{
		public int[] request_userids;

		public int is_friend_full;
	}
}

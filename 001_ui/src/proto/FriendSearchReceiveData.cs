/*
 * Send type carries an invite id string; the reply holds an array of user records.
 */
namespace proto
{
	public class FriendSearchSendData
	{
		public string inviteid;
	}
	public class FriendSearchReceiveData
	{
		public FriendUserInfo[] user;
	}
}

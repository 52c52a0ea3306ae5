/*
 * Send type carries a user id; the reply holds one profile record that starts as a new instance.
 */
namespace proto
{
	public class UserProfileShowSendData
	{
		public int userid;
	}
	public class UserProfileShowReceiveData
	{
		public UserProfileInfo profile = new UserProfileInfo();
	}
}

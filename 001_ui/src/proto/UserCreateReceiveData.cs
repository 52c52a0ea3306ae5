/*
 * Send type carries a name and a type value; the reply holds user and push option objects that
 * start as new instances.
 */
namespace proto
{
	public class UserCreateSendData
	{
		public string name;

		public sbyte arthur_type;
	}
	public class UserCreateReceiveData
	{
		public UserInfo user = new UserInfo();

		public PushOption push_option = new PushOption();
	}
}

/*
 * Send type carries a name string; the reply type declares no fields.
 */
namespace proto
{
	public class UserSetNameSendData
	{
		public string name;
	}
	public class UserSetNameReceiveData
	{
	}
}

/*
 * Pairs an admin command string sent out with a message string received back.
 */
namespace proto
{
	public class AdminCmdSendData
	{
		public string cmd;
	}

	public class AdminCmdReceiveData
	{
		public string msg;
	}
}

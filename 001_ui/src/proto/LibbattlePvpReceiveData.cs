/*
 * Request sends a command string and retry flag; the reply returns a result command.
 */
namespace proto
{
	public class LibbattlePvpSendData
	{
		public string cmd;
		public int is_retry;
	}

	public class LibbattlePvpReceiveData
	{
		public string result_cmd;
	}
}

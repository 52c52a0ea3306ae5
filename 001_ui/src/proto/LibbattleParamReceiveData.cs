/*
 * Request sends a command string and mode; the reply returns a result command string.
 */
namespace proto
{
	public class LibbattleParamSendData
	{
		public string cmd;
		public int mode;
	}

	public class LibbattleParamReceiveData
	{
		public string result_cmd;
	}
}

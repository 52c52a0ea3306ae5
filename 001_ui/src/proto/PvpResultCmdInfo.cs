/*
 * Pairs an int input_api value with a result command string.
 */
namespace proto
{
	public class PvpResultCmdInfo
	{
		public int input_api;

		public string result_cmd;
	}
}

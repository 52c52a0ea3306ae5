/*
 * Pairs an online id with int start and end times.
 */
namespace proto
{
	public class PvpOnlineInfo
	{
		public int onlineid;

		public int start_time;

		public int end_time;
	}
}

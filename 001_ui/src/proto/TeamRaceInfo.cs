/*
 * One race group record: a name, an sbyte rating with its label, a picture id, a URL, rewards, and
 * int start and end times.
 */
namespace proto
{
	public class TeamRaceInfo
	{
		public int race_groupid;

		public string name;

		public sbyte rating;

		public string rating_name;

		public int pictid;

		public string open_url;

		public TeamRaceRewardInfo[] rewards;

		public int start_time;

		public int end_time;
	}
}

/*
 * Sends a story team battle id; the reply carries the same six integers as the other story start
 * replies.
 */
namespace proto
{
	public class StoryTeamBattleStartSendData
	{
		public int story_teambattleid;
	}

	public class StoryTeamBattleStartReceiveData
	{
		public int seed;
		public int hp;
		public int hp_max;
		public int cost_initial;
		public int burst_gauge_initial;
		public int hold_max;
	}
}

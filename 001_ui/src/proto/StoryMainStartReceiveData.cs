/*
 * Sends a story main id; the reply gives a seed plus starting hp, max hp, cost, burst gauge and
 * hold max values.
 */
namespace proto
{
	public class StoryMainStartSendData
	{
		public int story_mainid;
	}

	public class StoryMainStartReceiveData
	{
		public int seed;
		public int hp;
		public int hp_max;
		public int cost_initial;
		public int burst_gauge_initial;
		public int hold_max;
	}
}

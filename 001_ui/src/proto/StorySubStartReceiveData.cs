/*
 * Sends a story sub id; the reply has the same six integer starting values as the main story start
 * reply.
 */
namespace proto
{
	public class StorySubStartSendData
	{
		public int story_subid;
	}

	public class StorySubStartReceiveData
	{
		public int seed;
		public int hp;
		public int hp_max;
		public int cost_initial;
		public int burst_gauge_initial;
		public int hold_max;
	}
}

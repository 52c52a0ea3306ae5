/*
 * Request sends an is_reward int; the reply returns the mission array.
 */
namespace proto
{
	public class MissionShowSendData
	{
		public int is_reward;
	}

	public class MissionShowReceiveData
	{
		public MissionInfo[] missions;
	}
}

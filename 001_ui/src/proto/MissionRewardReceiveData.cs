/*
 * Request sends mission ids; the reply returns rewarded and received mission arrays.
 */
namespace proto
{
	public class MissionRewardSendData
	{
		public int[] missionids;
	}

	public class MissionRewardReceiveData
	{
		public MissionInfo[] reward_missions;
		public MissionInfo[] receive_missions;
	}
}

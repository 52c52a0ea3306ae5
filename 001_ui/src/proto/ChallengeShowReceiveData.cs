/*
 * Request names one boss and a target time; the reply lists challenge infos.
 */
namespace proto
{
	public class ChallengeShowSendData
	{
		public int bossid;
		public int target_time;
	}

	public class ChallengeShowReceiveData
	{
		public ChallengeInfo[] infos;
	}
}

/*
 * Request by boss id; the reply gives its high score and score reward entries.
 */
namespace proto
{
	public class TeamBattleScoreRewardLineupSendData
	{
		public int bossid;
	}

	public class TeamBattleScoreRewardLineupReceiveData
	{
		public long high_score;
		public TeamBattleScoreRewardInfo[] rewards;
	}
}

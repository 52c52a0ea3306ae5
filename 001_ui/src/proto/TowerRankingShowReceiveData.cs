/*
 * Sends a tower id; the reply holds the ranking as an array of user entries.
 */
namespace proto
{
	public class TowerRankingShowSendData
	{
		public int towerid;
	}

	public class TowerRankingShowReceiveData
	{
		public TowerRankingUserInfo[] ranking;
	}
}

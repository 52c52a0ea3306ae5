/*
 * Empty request; the reply holds an array of recommended deck entries.
 */
namespace proto
{
	public class TeamBattleRecommendDeckShowSendData
	{
	}

	public class TeamBattleRecommendDeckShowReceiveData
	{
		public TeamBattleRecommendDeckInfo[] recommends;
	}
}

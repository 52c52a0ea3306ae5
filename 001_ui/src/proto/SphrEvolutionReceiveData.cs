/*
 * Send type carries a base unique id, one added id and a card id. The reply gives gold, count and
 * decks, plus base_sphr and reward, which start as new instances.
 */
namespace proto
{
	public class SphrEvolutionSendData
	{
		public long base_uniqid;

		public long add_uniqid;

		public int add_cardid;
	}
	public class SphrEvolutionReceiveData
	{
		public int gold;

		public int sphr_num;

		public DeckInfo[] decks;

		public SphrInfo base_sphr = new SphrInfo();

		public ResultRewardInfo reward = new ResultRewardInfo();
	}
}

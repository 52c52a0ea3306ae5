/*
 * Send type carries a base unique id, a target card id and three arrays of additions. The reply
 * gives gold, card count and decks, plus base_card and reward, which start as new instances.
 */
namespace proto
{
	public class CardEvolutionSendData
	{
		public long base_uniqid;

		public int to_cardid;

		public long[] add_uniqids;

		public long[] add_container_uniqids;

		public int[] add_cardids;
	}
	public class CardEvolutionReceiveData
	{
		public int gold;

		public int card_num;

		public DeckInfo[] decks;

		public CardInfo base_card = new CardInfo();

		public ResultRewardInfo reward = new ResultRewardInfo();
	}
}

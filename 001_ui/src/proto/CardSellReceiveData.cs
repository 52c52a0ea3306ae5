/*
 * Send type carries unique ids and card ids; the reply returns a count, two gold values and decks.
 */
namespace proto
{
	public class CardSellSendData
	{
		public long[] uniqids;

		public int[] cardids;
	}
	public class CardSellReceiveData
	{
		public int card_num;

		public int get_gold;

		public int gold;

		public DeckInfo[] decks;
	}
}

/*
 * Send type carries unique ids; the reply gives a count, two gold values and decks.
 */
namespace proto
{
	public class SphrSellSendData
	{
		public long[] uniqids;
	}
	public class SphrSellReceiveData
	{
		public int sphr_num;

		public int get_gold;

		public int gold;

		public DeckInfo[] decks;
	}
}

/*
 * Sell request lists buddy uniqids; the reply returns counts, gold and decks.
 */
namespace proto
{
	public class BuddySellSendData
	{
		public long[] uniqids;
	}

	public class BuddySellReceiveData
	{
		public int buddy_num;
		public int get_gold;
		public int gold;
		public DeckInfo[] decks;
	}
}

/*
 * Compared with the first buy pair, the request adds a count num, and the reply drops use_item and
 * lists shops as TradeShopInfo2 entries.
 */
namespace proto
{
	public class TradeShopBuy2SendData
	{
		public int lineupid;
		public long[] uniqids;
		public int num;
	}

	public class TradeShopBuy2ReceiveData
	{
		public string buy_lineup_name;
		public TradeShopInfo2[] shops;
		public DeckInfo[] decks;
		public UserInfo user = new UserInfo();
	}
}

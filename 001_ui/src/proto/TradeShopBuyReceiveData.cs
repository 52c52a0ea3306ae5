/*
 * Sends a lineup id and long unique ids; the reply returns used items, the bought lineup name,
 * shops, decks and user info.
 */
namespace proto
{
	public class TradeShopBuySendData
	{
		public int lineupid;
		public long[] uniqids;
	}

	public class TradeShopBuyReceiveData
	{
		public ItemInfo[] use_item;
		public string buy_lineup_name;
		public TradeShopInfo[] shops;
		public DeckInfo[] decks;
		public UserInfo user = new UserInfo();
	}
}

/*
 * Payloads for the shared exchange: listing shops, reading a shop's lineup by trade_shopid, and
 * trading for a lineup entry with a list of uniqids.
 */
namespace proto
{
	// 共通交換所の一覧取得
	public class WebTradeShowSendData
	{
	}
	public class WebTradeShowReceiveData
	{
		public WebTradeShopInfo[] shops;
	}
	// 共通交換所のラインナップ取得
	public class WebTradeShopLineupShowSendData
	{
		public int trade_shopid;
	}
	public class WebTradeShopLineupShowReceiveData
	{
	}
	// 共通交換所の交換
	public class WebTradeShopBuySendData
	{
		public int lineupid;
		public long[] uniqids;
	}
	public class WebTradeShopBuyReceiveData
	{
		public ItemInfo[] use_item;
		public string buy_lineup_name;
		public WebTradeShopInfo[] shops;
		public DeckInfo[] decks;
		public UserInfo user = new UserInfo();
	}
}

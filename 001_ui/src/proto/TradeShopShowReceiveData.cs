/*
 * Empty request; the reply lists shops as TradeShopInfo entries.
 */
namespace proto
{
	public class TradeShopShowSendData
	{
	}

	public class TradeShopShowReceiveData
	{
		public TradeShopInfo[] shops;
	}
}

/*
 * Empty request; the reply lists shops using the TradeShopInfo2 type.
 */
namespace proto
{
	public class TradeShopShow2SendData
	{
	}

	public class TradeShopShow2ReceiveData
	{
		public TradeShopInfo2[] shops;
	}
}

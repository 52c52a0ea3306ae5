/*
 * Sends a trade shop id; the receive class declares no fields.
 */
namespace proto
{
	public class TradeShopLineupShowSendData
	{
		public int trade_shopid;
	}

	public class TradeShopLineupShowReceiveData
	{
	}
}

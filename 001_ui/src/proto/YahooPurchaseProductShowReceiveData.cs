/*
 * Empty request; the reply gives product entries, bonus info created non-null, and two coin
 * integers.
 */
namespace proto
{
	public class YahooPurchaseProductShowSendData
	{
	}

	public class YahooPurchaseProductShowReceiveData
	{
		public PurchaseProductInfo[] products;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
		public int coin;
		public int coin_free;
	}
}

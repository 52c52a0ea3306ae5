/*
 * Empty request; the reply lists products, a preallocated bonus record, and paid and free coin
 * totals.
 */
namespace proto
{
	public class DaltalorAccountPurchaseProductShowSendData
	{
	}

	public class DaltalorAccountPurchaseProductShowReceiveData
	{
		public PurchaseProductInfo[] products;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
		public int coin;
		public int coin_free;
	}
}

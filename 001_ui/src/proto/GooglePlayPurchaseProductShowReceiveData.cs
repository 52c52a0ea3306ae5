/*
 * Empty request; the reply lists products with a limit value and preallocated monthly and bonus
 * records.
 */
namespace proto
{
	public class GooglePlayPurchaseProductShowSendData
	{
	}

	public class GooglePlayPurchaseProductShowReceiveData
	{
		public PurchaseProductInfo[] products;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

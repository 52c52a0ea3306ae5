/*
 * The request has no fields; the reply lists purchase products along with monthly purchase info, a
 * currency limit and bonus info.
 */
namespace proto
{
	public class AppStorePurchaseProductShowSendData
	{
	}

	public class AppStorePurchaseProductShowReceiveData
	{
		public PurchaseProductInfo[] products;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

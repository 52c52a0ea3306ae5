/*
 * Request and reply for completing an App Store purchase: the bill and price go out, while
 * rewards, both coin counts, monthly purchase info, a currency limit and bonus info come back.
 */
namespace proto
{
	public class AppStorePurchaseProductCompleteSendData
	{
		public AppStorePurchaseBillInfo bill = new AppStorePurchaseBillInfo();
		public int price;
	}

	public class AppStorePurchaseProductCompleteReceiveData
	{
		public RewardInfo[] reward;
		public int coin;
		public int coin_free;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

/*
 * Request carries one bill record, created up front, and a price; the reply returns rewards, coin
 * totals, token strings and preallocated monthly and bonus records.
 */
namespace proto
{
	public class GooglePlayPurchaseProductCompleteSendData
	{
		public GooglePlayPurchaseBillInfo bill = new GooglePlayPurchaseBillInfo();
		public int price;
	}

	public class GooglePlayPurchaseProductCompleteReceiveData
	{
		public RewardInfo[] reward;
		public int coin;
		public int coin_free;
		public string[] token;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

/*
 * Completion request passes session, hash and product id strings; the reply returns rewards,
 * balances and monthly and bonus records, which start preallocated.
 */
namespace proto
{
	public class GalbeliaPurchaseProductCompleteSendData
	{
		public string sitesessionid;
		public string purchase_hash;
		public string product_id;
	}

	public class GalbeliaPurchaseProductCompleteReceiveData
	{
		public RewardInfo[] reward;
		public int galbelia_coin;
		public int coin;
		public int coin_free;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

/*
 * Request passes session and hash strings; the reply lists products, uncommitted product ids,
 * rewards and balances, with its monthly and bonus records created up front.
 */
namespace proto
{
	public class GalbeliaPurchaseProductShowSendData
	{
		public string sitesessionid;
		public string purchase_hash;
	}

	public class GalbeliaPurchaseProductShowReceiveData
	{
		public PurchaseProductGalbeliaInfo[] products;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public string[] uncommited_product_ids;
		public RewardInfo[] reward;
		public int galbelia_coin;
		public int coin;
		public int coin_free;
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

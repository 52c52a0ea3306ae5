/*
 * Restore request sends bill and price arrays; the reply adds result code and result string
 * arrays, tokens, rewards, coin totals and preallocated monthly and bonus records.
 */
namespace proto
{
	public class GooglePlayPurchaseProductRestoreSendData
	{
		public GooglePlayPurchaseBillInfo[] bill;
		public int[] price;
	}

	public class GooglePlayPurchaseProductRestoreReceiveData
	{
		public RewardInfo[] reward;
		public int coin;
		public int coin_free;
		public int[] res_code;
		public string[] res_str;
		public string[] token;
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

/*
 * Paired purchase check data classes: the send side is empty, and the receive side's purchase and
 * bonus objects start non-null.
 */
namespace proto
{
	public class PurchaseCheckSendData
	{
	}

	public class PurchaseCheckReceiveData
	{
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
		public int limit_currency;
		public sbyte is_bonus;
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

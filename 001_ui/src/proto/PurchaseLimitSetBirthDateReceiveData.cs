/*
 * Sends a year and a month as separate integers; the reply carries only the monthly purchase info
 * object.
 */
namespace proto
{
	public class PurchaseLimitSetBirthDateSendData
	{
		public int year;
		public int month;
	}

	public class PurchaseLimitSetBirthDateReceiveData
	{
		public MonthryPurchaseInfo monthry_purchase = new MonthryPurchaseInfo();
	}
}

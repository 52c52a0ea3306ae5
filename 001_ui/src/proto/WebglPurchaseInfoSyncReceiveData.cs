/*
 * Empty request; the reply holds purchase info and bonus info, both created non-null.
 */
namespace proto
{
	public class WebglPurchaseInfoSyncSendData
	{
	}

	public class WebglPurchaseInfoSyncReceiveData
	{
		public WebglPurchaseInfo purchase = new WebglPurchaseInfo();
		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

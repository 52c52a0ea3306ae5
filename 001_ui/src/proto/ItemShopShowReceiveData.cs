/*
 * Empty send type; the reply holds shop tabs, and user and bonus objects that start as new
 * instances.
 */
namespace proto
{
	public class ItemShopShowSendData
	{
	}
	public class ItemShopShowReceiveData
	{
		public ItemShopTabInfo[] tabs;

		public UserInfo user = new UserInfo();

		public PurchaseBonusInfo bonus = new PurchaseBonusInfo();
	}
}

/*
 * Send type carries a lineup id, a count and a popup id. The reply holds items, stamp ids, paid
 * items, a present-box flag, tabs and a new user object.
 */
namespace proto
{
	public class ItemShopBuySendData
	{
		public int item_shop_lineupid;

		public int buy_num;

		public int popupid;
	}
	public class ItemShopBuyReceiveData
	{
		public ItemInfo[] items;

		public int[] new_stampids;

		public ItemInfo[] pay_item;

		public sbyte is_item_in_present_box;

		public ItemShopTabInfo[] tabs;

		public UserInfo user = new UserInfo();
	}
}

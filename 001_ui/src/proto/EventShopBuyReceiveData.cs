/*
 * Send type carries one lineup id. The reply carries its own result code and text, purchase name
 * and price, shops, and a used item that starts as a new instance.
 */
namespace proto
{
	public class EventShopBuySendData
	{
		public int event_shop_lineupid;
	}
	public class EventShopBuyReceiveData
	{
		public int res_code;

		public string res_str;

		public string buy_lineup_name;

		public int buy_price;

		public EventShopInfo[] shops;

		public ItemInfo use_item = new ItemInfo();
	}
}

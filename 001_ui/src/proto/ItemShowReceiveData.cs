/*
 * Send type carries an item type; the reply holds item and gacha records.
 */
namespace proto
{
	public class ItemShowSendData
	{
		public int item_type;
	}
	public class ItemShowReceiveData
	{
		public ItemInfo[] items;

		public GachaInfo[] gachas;
	}
}

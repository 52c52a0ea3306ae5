/*
 * Request names a base card and items; reply objects start allocated, while its arrays start null.
 */
namespace proto
{
	public class CardLoveUpSendData
	{
		public long base_uniqid;
		public UseLoveUpItemInfo[] use_items;
	}

	public class CardLoveUpReceiveData
	{
		public CardInfo base_card = new CardInfo();
		public ItemInfo[] item;
		public CardLoveupResultInfo result_card = new CardLoveupResultInfo();
		public int gold;
	}
}

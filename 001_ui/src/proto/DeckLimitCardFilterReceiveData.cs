/*
 * Request sends a flag and boss ids; the reply returns filter records.
 */
namespace proto
{
	public class DeckLimitCardFilterSendData
	{
		public int is_card_collection;
		public int[] bossids;
	}

	public class DeckLimitCardFilterReceiveData
	{
		public DeckLimitCardFilterInfo[] filters;
	}
}

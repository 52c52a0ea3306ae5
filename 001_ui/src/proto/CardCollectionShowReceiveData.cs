/*
 * Empty send type; the reply holds collection pages and two found-card counts.
 */
namespace proto
{
	public class CardCollectionShowSendData
	{
	}
	public class CardCollectionShowReceiveData
	{
		public CardCollectionPageInfo[] pages;

		public int find_card_num;

		public int find_card_max;
	}
}

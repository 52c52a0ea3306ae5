/*
 * Empty request; the reply returns card category and card group arrays.
 */
namespace proto
{
	public class CardCategoryGetSendData
	{
	}

	public class CardCategoryGetReceiveData
	{
		public CardCategory[] categories;
		public CardGroup[] groups;
	}
}

/*
 * Empty send type; the reply holds an array of card records.
 */
namespace proto
{
	public class CardContainerShowSendData
	{
	}
	public class CardContainerShowReceiveData
	{
		public CardInfo[] cards;
	}
}

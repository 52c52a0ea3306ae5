/*
 * Send type carries deck records; the reply returns both card and deck arrays.
 */
namespace proto
{
	public class CardDeckSetSendData
	{
		public DeckInfo[] decks;
	}
	public class CardDeckSetReceiveData
	{
		public CardInfo[] cards;

		public DeckInfo[] decks;
	}
}

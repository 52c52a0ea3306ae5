/*
 * Empty send type; the reply declares the same six fields as CardShowReceiveData, in the same
 * order.
 */
namespace proto
{
	public class CardShow2SendData
	{
	}
	public class CardShow2ReceiveData
	{
		public CardInfo[] cards;

		public CardStackInfo[] stack_cards;

		public DeckInfo[] decks;

		public AvatarInfo[] avatars;

		public SupportCardSlotInfo[] support_slots;

		public int card_collection_num;
	}
}

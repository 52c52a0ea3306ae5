/*
 * Empty send type; the reply bundles cards, stacked cards, decks, avatars, support slots and a
 * collection count.
 */
namespace proto
{
	public class CardShowSendData
	{
	}
	public class CardShowReceiveData
	{
		public CardInfo[] cards;

		public CardStackInfo[] stack_cards;

		public DeckInfo[] decks;

		public AvatarInfo[] avatars;

		public SupportCardSlotInfo[] support_slots;

		public int card_collection_num;
	}
}

/*
 * The request pairs a base buddy uniqid with BuddyFusionInput entries; the reply gives a success
 * type, the base buddy, gold, buddy count, decks, back buddy uniqids and back stack cards.
 */
namespace proto
{
	public class BuddyFusionSendData
	{
		public long base_uniqid;
		public BuddyFusionInput[] add_inputs;
	}

	public class BuddyFusionReceiveData
	{
		public int success_type;
		public BuddyInfo base_buddy = new BuddyInfo();
		public int gold;
		public int buddy_num;
		public DeckInfo[] decks;
		public long[] back_buddy_uniqids;
		public CardStackInfo[] back_stack_cards;
	}
}

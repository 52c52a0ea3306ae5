/*
 * The request names a base buddy uniqid, an added buddy uniqid and a card id; the reply returns
 * the base buddy, gold, buddy count, decks and reward.
 */
namespace proto
{
	public class BuddyEvolutionSendData
	{
		public long base_uniqid;
		public long add_buddy_uniqid;
		public int add_cardid;
	}

	public class BuddyEvolutionReceiveData
	{
		public BuddyInfo base_buddy = new BuddyInfo();
		public int gold;
		public int buddy_num;
		public DeckInfo[] decks;
		public ResultRewardInfo reward = new ResultRewardInfo();
	}
}

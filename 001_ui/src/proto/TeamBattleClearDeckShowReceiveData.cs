/*
 * Send type carries a boss id; the reply holds partner decks, how-to-get lists and friend state
 * records.
 */
namespace proto
{
	public class TeamBattleClearDeckShowSendData
	{
		public int bossid;
	}
	public class TeamBattleClearDeckShowReceiveData
	{
		public PartnerDeckInfo[] partner_deck;

		public HowToGetCardList[] how_to_list;

		public FriendStateInfo[] friend_state_list;
	}
}

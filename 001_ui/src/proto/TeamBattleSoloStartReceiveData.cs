/*
 * Send type carries a boss id, deck choice and partner deck selections. The reply returns partner
 * decks, a seed, battle records, continue settings, initial cost and burst gauge values, and hold
 * and end-turn limits. It also carries a solo-online int, containers, a start time, and an avatar
 * that starts as a new instance.
 */
namespace proto
{
	public class TeamBattleSoloStartSendData
	{
		public int bossid;

		public sbyte deck_arthur_type;

		public sbyte deck_arthur_type_idx;

		public PartnerDeckSelectInfo[] partner_deck_selects;
	}
	public class TeamBattleSoloStartReceiveData
	{
		public PartnerDeckInfo[] partner_deck;

		public int seed;

		public TeamBattleSoloBattleInfo[] battles;

		public sbyte is_unlimited_free_continue;

		public int unlimited_free_continue_lv;

		public int free_continue_remain;

		public int cost_initial;

		public int burst_gauge_initial;

		public sbyte is_active_only_burst_gauge_initial;

		public int hold_max;

		public int end_turn;

		public int is_solo_online;

		public TeamBattleCsvContainerInfo[] container;

		public int start_time;

		public AvatarInfo avatar = new AvatarInfo();
	}
}

/*
 * Describes an opponent deck by ids and levels rather than the unique ids used in PvpDeckInfo.
 * Card entries carry id, lv, fame and love, while sphr and buddy entries carry id and lv. The deck
 * adds level, stats and a burst flag.
 */
namespace proto
{
	public class PvpEnemyCardInfo
	{
		public int cardid;

		public int lv;

		public int fame;

		public int love;
	}
	public class PvpDeckSphrInfo
	{
		public int sphrid;

		public int lv;
	}
	public class PvpDeckBuddyInfo
	{
		public int buddyid;

		public int lv;
	}
	public class PvpEnemyDeckInfo
	{
		public sbyte arthur_type;

		public sbyte job_type;

		public sbyte is_burst;

		public int lv;

		public int hp;

		public int atkp;

		public int intp;

		public int mndp;

		public int leader_card_idx;

		public PvpEnemyCardInfo[] cards;

		public PvpEnemyCardInfo[] support_cards;

		public PvpDeckSphrInfo[] sphrs;

		public PvpDeckBuddyInfo[] buddys;

		/// <summary>
		/// A single AvatarInfo, created together with the deck object.
		/// </summary>
		public AvatarInfo avatars = new AvatarInfo();
	}
}

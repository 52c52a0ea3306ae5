/*
 * Describes a deck by type, job, index and leader index, with unique-id arrays for cards, support
 * cards, sphrs and buddies.
 */
namespace proto
{
	public class PvpDeckInfo
	{
		public sbyte arthur_type;

		public sbyte job_type;

		public sbyte deck_idx;

		public int leader_card_idx;

		public long[] card_uniqid;

		public long[] support_card_uniqid;

		public long[] sphr_uniqid;

		public long[] buddy_uniqid;
	}
}

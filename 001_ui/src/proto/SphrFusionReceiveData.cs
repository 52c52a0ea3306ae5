/*
 * Send type carries a base id and added ids. The reply gives a success type, gold, count, decks,
 * returned ids, and a base sphr that starts as a new instance.
 */
namespace proto
{
	public class SphrFusionSendData
	{
		public long base_uniqid;

		public long[] add_uniqids;
	}
	public class SphrFusionReceiveData
	{
		public int success_type;

		public int gold;

		public int sphr_num;

		public DeckInfo[] decks;

		public long[] back_uniqids;

		public SphrInfo base_sphr = new SphrInfo();
	}
}

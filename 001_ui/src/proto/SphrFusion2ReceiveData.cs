/*
 * Send type carries a base id and an array of fusion input records. The reply declares the same
 * fields as SphrFusionReceiveData, plus returned stack cards.
 */
namespace proto
{
	public class SphrFusion2SendData
	{
		public long base_uniqid;

		public SphrFusionInput[] add_inputs;
	}
	public class SphrFusion2ReceiveData
	{
		public int success_type;

		public int gold;

		public int sphr_num;

		public DeckInfo[] decks;

		public long[] back_uniqids;

		public CardStackInfo[] back_stack_cards;

		public SphrInfo base_sphr = new SphrInfo();
	}
}

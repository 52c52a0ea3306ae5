/*
 * Send type matches the evolution request without a target card id. The reply adds arrays of
 * returned ids and stack cards, and a result card that starts as a new instance.
 */
namespace proto
{
	public class CardFusion2SendData
	{
		public long base_uniqid;

		public long[] add_uniqids;

		public long[] add_container_uniqids;

		public int[] add_cardids;
	}
	public class CardFusion2ReceiveData
	{
		public int gold;

		public int card_num;

		public DeckInfo[] decks;

		public long[] back_uniqids;

		public long[] back_container_uniqids;

		public CardStackInfo[] back_stack_cards;

		public FusionResultCardInfo result_card = new FusionResultCardInfo();
	}
}

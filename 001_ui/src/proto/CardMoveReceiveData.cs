/*
 * Send type carries a target slot and unique ids; the reply lists updated cards and decks.
 */
namespace proto
{
	public class CardMoveSendData
	{
		public sbyte to_slot;

		public long[] move_uniqids;
	}
	public class CardMoveReceiveData
	{
		public CardInfo[] upd_cards;

		public DeckInfo[] upd_decks;
	}
}

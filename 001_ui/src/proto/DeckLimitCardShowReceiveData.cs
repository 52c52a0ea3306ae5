/*
 * Request names one boss; the reply lists deck-limit card records.
 */
namespace proto
{
	public class DeckLimitCardShowSendData
	{
		public int bossid;
	}

	public class DeckLimitCardShowReceiveData
	{
		public DeckLimitCardInfo[] cards;
	}
}

/*
 * Empty request; the reply lists deck-limit records per boss.
 */
namespace proto
{
	public class DeckLimitShowSendData
	{
	}

	public class DeckLimitShowReceiveData
	{
		public DeckLimitInfo[] infos;
	}
}

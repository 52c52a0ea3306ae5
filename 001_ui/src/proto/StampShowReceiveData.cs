/*
 * Empty request; the reply holds stamp ids and a deck object that starts non-null.
 */
namespace proto
{
	public class StampShowSendData
	{
	}

	public class StampShowReceiveData
	{
		public int[] stampids;
		public StampDeckInfo deck = new StampDeckInfo();
	}
}

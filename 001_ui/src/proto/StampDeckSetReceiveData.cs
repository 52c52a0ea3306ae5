/*
 * Sends a stamp deck object that is created non-null by default; the receive class is empty.
 */
namespace proto
{
	public class StampDeckSetSendData
	{
		public StampDeckInfo deck = new StampDeckInfo();
	}

	public class StampDeckSetReceiveData
	{
	}
}

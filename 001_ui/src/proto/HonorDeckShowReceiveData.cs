/*
 * Empty request; the reply returns the deck's honor id array.
 */
namespace proto
{
	public class HonorDeckShowSendData
	{
	}

	public class HonorDeckShowReceiveData
	{
		public int[] deck_honorids;
	}
}

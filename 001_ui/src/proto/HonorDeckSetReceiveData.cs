/*
 * Request sends the honor ids for the deck; the reply carries no fields.
 */
namespace proto
{
	public class HonorDeckSetSendData
	{
		public int[] deck_honorids;
	}

	public class HonorDeckSetReceiveData
	{
	}
}

/*
 * Empty request; the reply returns deck, owned and new honor id arrays.
 */
namespace proto
{
	public class HonorShowSendData
	{
	}

	public class HonorShowReceiveData
	{
		public int[] deck_honorids;
		public int[] honorids;
		public int[] new_honorids;
	}
}

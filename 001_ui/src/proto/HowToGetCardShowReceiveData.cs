/*
 * Request sends card ids; the reply returns one acquisition list per card id.
 */
namespace proto
{
	public class HowToGetCardShowSendData
	{
		public int[] cardids;
	}

	public class HowToGetCardShowReceiveData
	{
		public HowToGetCardList[] how_to_list;
	}
}

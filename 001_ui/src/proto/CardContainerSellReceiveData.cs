/*
 * Send type carries several unique ids; the reply holds a container count and two gold values.
 */
namespace proto
{
	public class CardContainerSellSendData
	{
		public long[] uniqids;
	}
	public class CardContainerSellReceiveData
	{
		public int card_container_num;

		public int get_gold;

		public int gold;
	}
}

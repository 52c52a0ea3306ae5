/*
 * Sends a lineup id with a serial code string; the reply holds an sbyte gift value, a next count
 * and a lineup name.
 */
namespace proto
{
	public class SerialCodeEnterSendData
	{
		public int lineupid;
		public string serialcode;
	}

	public class SerialCodeEnterReceiveData
	{
		public sbyte gift_received;
		public int next_gift_count;
		public string lineup_name;
	}
}

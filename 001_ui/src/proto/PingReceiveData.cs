/*
 * Send and reply types each carry a single int stamp.
 */
namespace proto
{
	public class PingSendData
	{
		public int stamp;
	}
	public class PingReceiveData
	{
		public int stamp;
	}
}

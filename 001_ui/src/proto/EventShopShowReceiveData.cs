/*
 * Send type carries an event id; the reply holds an array of shop records.
 */
namespace proto
{
	public class EventShopShowSendData
	{
		public int eventid;
	}
	public class EventShopShowReceiveData
	{
		public EventShopInfo[] shops;
	}
}

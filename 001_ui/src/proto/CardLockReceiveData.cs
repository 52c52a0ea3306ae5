/*
 * Send type carries one unique id; the reply type declares no fields.
 */
namespace proto
{
	public class CardLockSendData
	{
		public long uniqid;
	}
	public class CardLockReceiveData
	{
	}
}

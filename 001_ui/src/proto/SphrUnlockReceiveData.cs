/*
 * Send type carries one unique id; the reply type declares no fields.
 */
namespace proto
{
	public class SphrUnlockSendData
	{
		public long uniqid;
	}
	public class SphrUnlockReceiveData
	{
	}
}

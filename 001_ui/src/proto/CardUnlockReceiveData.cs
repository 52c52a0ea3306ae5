/*
 * Send type carries one unique id; the reply type declares no fields.
 */
namespace proto
{
	public class CardUnlockSendData
	{
		public long uniqid;
	}
	public class CardUnlockReceiveData
	{
	}
}

/*
 * Unlock request carrying one buddy uniqid; the reply carries no fields.
 */
namespace proto
{
	public class BuddyUnlockSendData
	{
		public long uniqid;
	}

	public class BuddyUnlockReceiveData
	{
	}
}

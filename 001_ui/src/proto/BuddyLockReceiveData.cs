/*
 * Lock request carrying one buddy uniqid; the reply carries no fields.
 */
namespace proto
{
	public class BuddyLockSendData
	{
		public long uniqid;
	}

	public class BuddyLockReceiveData
	{
	}
}

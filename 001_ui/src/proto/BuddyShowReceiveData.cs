/*
 * Empty request; the reply holds only the buddy array.
 */
namespace proto
{
	public class BuddyShowSendData
	{
	}

	public class BuddyShowReceiveData
	{
		public BuddyInfo[] buddys;
	}
}

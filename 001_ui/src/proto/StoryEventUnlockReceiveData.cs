/*
 * Sends a story sub id; the reply holds user info plus item and story event arrays.
 */
namespace proto
{
	public class StoryEventUnlockSendData
	{
		public int story_subid;
	}

	public class StoryEventUnlockReceiveData
	{
		public UserInfo user = new UserInfo();
		public ItemInfo[] items;
		public StoryEventInfo[] events;
	}
}

/*
 * Empty request; the reply holds an array of story main parts.
 */
namespace proto
{
	public class StoryMainShowSendData
	{
	}

	public class StoryMainShowReceiveData
	{
		public StoryMainPartInfo[] parts;
	}
}

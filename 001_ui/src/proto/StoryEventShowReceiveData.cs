/*
 * Empty request; the reply carries a story event array, which is null until assigned.
 */
namespace proto
{
	public class StoryEventShowSendData
	{
	}

	public class StoryEventShowReceiveData
	{
		public StoryEventInfo[] events;
	}
}

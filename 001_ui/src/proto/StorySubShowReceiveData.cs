/*
 * Empty request; the reply lists sub story character entries.
 */
namespace proto
{
	public class StorySubShowSendData
	{
	}

	public class StorySubShowReceiveData
	{
		public StorySubCharaInfo[] characters;
	}
}

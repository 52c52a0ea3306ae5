/*
 * Sends a story battle id, one arthur type and an sbyte index array; the reply class is empty.
 */
namespace proto
{
	public class StoryStartSendData
	{
		public int story_battleid;
		public sbyte deck_arthur_type;
		public sbyte[] deck_arthur_type_idxs;
	}

	public class StoryStartReceiveData
	{
	}
}

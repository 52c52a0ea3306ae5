/// <summary>
/// EVENT is 0, FIRST through THIRD are 1 to 3; sizeof_STORY_SUB_TYPE is 4.
/// </summary>
public enum STORY_SUB_TYPE
{
	EVENT,
	FIRST,
	SECOND,
	THIRD,
	sizeof_STORY_SUB_TYPE
}

/// <summary>
/// NORMAL is 0 and BUDDY is 1; sizeof_STORY_SUB_SECTION_TYPE is 2.
/// </summary>
public enum STORY_SUB_SECTION_TYPE
{
	NORMAL,
	BUDDY,
	sizeof_STORY_SUB_SECTION_TYPE
}

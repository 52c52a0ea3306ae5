/// <summary>
/// Four states valued 0 to 3, with STORY_START last; sizeof equals 4.
/// </summary>
public enum TEAMBATTLE_SOLO_STATE
{
	NOT_START,
	START,
	END,
	STORY_START,
	sizeof_TEAMBATTLE_SOLO_STATE
}

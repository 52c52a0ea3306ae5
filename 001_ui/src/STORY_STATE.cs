/// <summary>
/// Story states: NEW is 0, CLEAR 1, LOCK 2, BATTLE 3 and EVENT_LOCK 4.
/// </summary>
public enum STORY_STATE
{
	NEW,
	CLEAR,
	LOCK,
	BATTLE,
	EVENT_LOCK
}

/// <summary>
/// Three boss states: NEW = 0, PLAY = 1 and CLEAR = 2.
/// </summary>
public enum TEAMBATTLE_BOSS_STATE
{
	NEW,
	PLAY,
	CLEAR
}

/// <summary>
/// Two play conditions: NONE is 0 and TURN_AFTER is 1.
/// </summary>
public enum SPHR_PLAY_CONDITION
{
	NONE,
	TURN_AFTER
}

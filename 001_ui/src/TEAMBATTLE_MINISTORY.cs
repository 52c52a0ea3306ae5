/// <summary>
/// Two points, BATTLE_START = 0 and BATTLE_END = 1; sizeof equals 2.
/// </summary>
public enum TEAMBATTLE_MINISTORY
{
	BATTLE_START,
	BATTLE_END,
	sizeof_TEAMBATTLE_MINISTORY
}

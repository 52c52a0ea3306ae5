/// <summary>
/// Two prize modes: SINGLE is pinned to 0, and REPEAT follows as 1.
/// </summary>
public enum PRIZE_TYPE
{
	SINGLE = 0,
	REPEAT,
}

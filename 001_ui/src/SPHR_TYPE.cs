/// <summary>
/// SPHR kinds: NONE is 0, NORMAL is 1, CHALICE is 2 and EVOLUTION is 3.
/// </summary>
public enum SPHR_TYPE
{
	NONE,
	NORMAL,
	CHALICE,
	EVOLUTION
}

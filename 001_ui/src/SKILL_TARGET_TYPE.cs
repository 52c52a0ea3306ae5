/// <summary>
/// Three target kinds: SINGLE is 0, ALL is 1 and BOTH is 2.
/// </summary>
public enum SKILL_TARGET_TYPE
{
	SINGLE,
	ALL,
	BOTH
}

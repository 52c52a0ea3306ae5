/// <summary>
/// Four cast kinds, ATTACK at 0 through READY at 3, with no NULL entry.
/// </summary>
public enum SKILL_CAST_TYPE
{
	ATTACK,
	BUFF,
	DEBUFF,
	READY
}

/// <summary>
/// Kinds from NULL at 0 to TRAP at 6; sizeof_SKILL_ROLE_DOT is 7.
/// </summary>
public enum SKILL_ROLE_DOT
{
	NULL,
	POISON,
	BURN,
	FREEZE,
	BLEED,
	ELECTRIC,
	TRAP,
	sizeof_SKILL_ROLE_DOT
}

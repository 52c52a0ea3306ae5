/// <summary>
/// Skill kinds from NULL at 0 to SPECIAL at 7; sizeof_SKILL_KIND is 8.
/// </summary>
public enum SKILL_KIND
{
	NULL,
	ATTACK,
	SORCERY,
	RECOVERY,
	SUPPORT,
	DEFENSE,
	JAMMING,
	SPECIAL,
	sizeof_SKILL_KIND
}

/// <summary>
/// What a skill role does, read by name from the skill role CSVs and handed to the native battle
/// (SkillRoleData.role). NULL (0) is an unreadable role and NONE a role that does nothing; both
/// count as "no effect".
/// </summary>
public enum SKILL_ROLE
{
	NULL,
	NONE,
	ATTACK_AA,
	ATK_OP_DAMAGE_INCREASE,
	NEED_COST_DOWN_BURST,
	ENEMY_CURSE,
	BLESS,
	PARAM_UP_SKILL_BONUS,
	LIMIT_BREAK_BONUS,
	BURST_GAUGE_UP_BONUS,
}

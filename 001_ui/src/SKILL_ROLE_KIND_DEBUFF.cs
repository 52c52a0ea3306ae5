/// <summary>
/// Debuff kinds a skill role can carry, numbered from NULL at 0 to CT_HALF at 30.
/// </summary>
public enum SKILL_ROLE_KIND_DEBUFF
{
	NULL,
	ATK_BREAK_BY_ATK,
	ATK_BREAK_BY_INT,
	ATK_BREAK_BY_MND,
	GUARD_BREAK_BY_DEF,
	GUARD_BREAK_BY_MDEF,
	UNDERMINE,
	/// <summary>
	/// POISON is 7 here but 1 in SKILL_ROLE_DOT, so names shared by the two enums do not share
	/// numbers.
	/// </summary>
	POISON,
	BURN,
	FREEZE,
	BLEED,
	CHARM,
	STAN,
	SILENCE,
	DAMAGE_DOWN,
	CARD_SEAL,
	ATTR_SEE,
	FIELD_ATTR_DOWN,
	FIELD_HEAL_DOWN,
	WEAKNESS,
	HEAL_REVERSE,
	DEAL_PENALTY,
	ELECTRIC,
	DARKNESS,
	CARD_TRAP_DAMAGE,
	CARD_TRAP_DOT,
	COST_BLOCK,
	ATTR_DEF_DOWN,
	CRITICAL_DOWN,
	HEAL_CUT,
	CT_HALF,
	/// <summary>
	/// Equals 31, counting NULL as well.
	/// </summary>
	sizeof_SKILL_ROLE_KIND_DEBUFF
}

/// <summary>
/// Bad statuses an enemy can resist; a value indexes the enemy level data's bad_statuss rates
/// (index 0 and those past CARD_TRAP_DOT have no column there).
/// </summary>
public enum BAD_STATUS
{
	NONE,
	STAN,
	CURSE_SILENCE,
	COLOR_CHARM,
	DOT_POISON,
	DOT_BURN,
	DOT_FROZEN,
	DOT_BLEED,
	UNDER_MINE,
	WEAKNESS,
	ELECTRIC,
	CARD_TRAP_DOT,
}

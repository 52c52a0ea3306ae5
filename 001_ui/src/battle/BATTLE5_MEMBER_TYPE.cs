/// <summary>
/// Battle members as the native battle interface numbers them: NONE is 0, USER1..USER4 are 1..4 and
/// ENEMY1..ENEMY4 are 5..8 (in PvP the other side's four players take the enemy values), then the
/// story help card and the field gimmick. Arrays indexed straight by member type hold MAX entries.
/// </summary>
public enum BATTLE5_MEMBER_TYPE
{
	NONE,
	USER1,
	USER2,
	USER3,
	USER4,
	ENEMY1,
	ENEMY2,
	ENEMY3,
	ENEMY4,
	HELP_CARD,
	GIMMICK,
	MAX,

	/// <summary>No valid value; the same value as NONE.</summary>
	INVALID = NONE,
}

/// <summary>
/// Whom a story help card's skill targets, read by name from the story battle CSV.
/// </summary>
public enum BATTLE5_HELP_CARD_TARGET_TYPE
{
	USER_RANDOM,
	USER1,
	USER2,
	USER3,
	USER4,
	ENEMY_RANDOM,
	ENEMY1,
	ENEMY2,
	ENEMY3,
	ENEMY4,
}

/// <summary>
/// Six bonus kinds valued 0 to 5; the trailing sizeof member equals 6.
/// </summary>
public enum TEAMBATTLE_BOSS_GROUP_BONUS_TYPE
{
	GOLD_UP,
	EXP_UP,
	BP_CUT,
	DROP,
	FAME_ADD,
	REWARD_ADD,
	sizeof_TEAMBATTLE_BOSS_GROUP_BONUS_TYPE
}

/// <summary>
/// NONE is 0, then DECK_COMBO through HP_PER_UNDER run from 1 to 6.
/// </summary>
public enum SKILL_AGREE_EXEC_ORDER
{
	NONE,
	DECK_COMBO,
	RANDOM,
	TURN_OVER,
	TURN_UNDER,
	HP_PER_OVER,
	HP_PER_UNDER
}

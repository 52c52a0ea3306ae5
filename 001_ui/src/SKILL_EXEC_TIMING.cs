/// <summary>
/// Three timings: NORMAL is 0, ENEMY_ACTION_END is 1 and USER_ATTACK_END is 2.
/// </summary>
public enum SKILL_EXEC_TIMING
{
	NORMAL,
	ENEMY_ACTION_END,
	USER_ATTACK_END
}

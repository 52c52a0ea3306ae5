/// <summary>
/// Five outcomes valued 0 to 4, starting at LOSE; sizeof equals 5.
/// </summary>
public enum TEAMRACE_RESULT_REWARD_TYPE
{
	LOSE,
	WIN,
	NO_CONTINUE,
	ENEMY_DEAD,
	ENEMY_PARTS_DEAD,
	sizeof_TEAMRACE_RESULT_REWARD_TYPE
}

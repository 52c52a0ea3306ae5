/// <summary>
/// Display kinds for skill info, from NULL at 0 to PER_SUCCESS at 10.
/// </summary>
public enum SKILL_INFO_PARAM_SHOW_TYPE
{
	NULL,
	ATTACK,
	HEAL,
	REGENERATE,
	PARAM_UP,
	PARAM_DOWN,
	DEF_UP,
	POISON,
	PER_UP,
	PER_DOWN,
	PER_SUCCESS
}

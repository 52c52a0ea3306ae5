/// <summary>
/// Skill types from NORMAL at 0 to BURST_PASSIVE at 6; sizeof_SKILL_TYPE is 7.
/// </summary>
public enum SKILL_TYPE
{
	NORMAL,
	PASSIVE,
	EVENT,
	FIELD_NORMAL,
	FIELD_PASSIVE,
	BURST_NORMAL,
	BURST_PASSIVE,
	sizeof_SKILL_TYPE
}

/// <summary>
/// Three rules valued 0 to 2 and a sizeof member of 3; NONE is the default.
/// </summary>
public enum TEAMBATTLE_BOSS_BURST_GAUGE_INITIAL_RULE
{
	NONE,
	ALL,
	ACTIVE_ARTHUR,
	sizeof_TEAMBATTLE_BOSS_BURST_GAUGE_INITIAL_RULE
}

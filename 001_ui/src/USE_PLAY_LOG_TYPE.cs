/// <summary>
/// Three values: NONE = 0, ALWAYS = 1 and CLEARD = 2.
/// </summary>
public enum USE_PLAY_LOG_TYPE
{
	NONE,
	ALWAYS,
	CLEARD
}

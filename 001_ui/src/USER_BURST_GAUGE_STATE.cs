/// <summary>
/// NONE = 0, followed by NORMAL, BURST and BREAK; sizeof equals 4.
/// </summary>
public enum USER_BURST_GAUGE_STATE
{
	NONE,
	NORMAL,
	BURST,
	BREAK,
	sizeof_USER_BURST_GAUGE_STATE
}

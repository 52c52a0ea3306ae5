/// <summary>
/// XXX = -1, then SUN = 0 through SAT = 6; sizeof equals 7 and the default is SUN.
/// </summary>
public enum WEEKDAY
{
	XXX = -1,
	SUN,
	MON,
	TUE,
	WED,
	THU,
	FRI,
	SAT,
	sizeof_WEEKDAY
}

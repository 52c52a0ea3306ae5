/// <summary>
/// Four reaction kinds valued 0 to 3; sizeof equals 4.
/// </summary>
public enum TRANCE_GAUGE_REACTION_TYPE
{
	DAMAGE,
	ETC_DAMAGE,
	DEBUFF,
	COVERING,
	sizeof_TRANCE_GAUGE_REACTION_TYPE
}

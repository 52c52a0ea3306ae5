/// <summary>
/// Five cost bands valued 0 to 4, from ONE_UNDER to FIVE_OVER; sizeof equals 5.
/// </summary>
public enum TRANCE_GAUGE_COST_RATE_TYPE
{
	ONE_UNDER,
	TWO,
	THREE,
	FOUR,
	FIVE_OVER,
	sizeof_TRANCE_GAUGE_COST_RATE_TYPE
}

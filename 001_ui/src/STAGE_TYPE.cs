/// <summary>
/// Stage kinds; WEEKDAY_SUN through WEEKDAY_SAT take 1 to 7, and BURST_ARTHUR is 18.
/// </summary>
public enum STAGE_TYPE
{
	NORMAL,
	WEEKDAY_SUN,
	WEEKDAY_MON,
	WEEKDAY_TUE,
	WEEKDAY_WED,
	WEEKDAY_THU,
	WEEKDAY_FRI,
	WEEKDAY_SAT,
	GUERRILLA,
	EVENT,
	SOLO,
	STAGE_QUEST,
	ROOKIE,
	SCORE,
	MAIN_EVENT,
	MAIN_STAGE_QUEST,
	MAIN_SCORE,
	DECK_LIMIT,
	BURST_ARTHUR
}

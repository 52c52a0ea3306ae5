/// <summary>
/// Six room states valued 0 to 5 in order; the sizeof member is 6.
/// </summary>
public enum TEAMBATTLE_ROOM_STATE
{
	INITIALIZE,
	MATCHING,
	COUNTDOWN,
	START,
	END,
	DELETE,
	sizeof_TEAMBATTLE_ROOM_STATE
}

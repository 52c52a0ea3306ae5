/// <summary>
/// NORMAL = 0 and FRIEND = 1, followed by a sizeof member of 2.
/// </summary>
public enum TEAMBATTLE_ROOM_TYPE
{
	NORMAL,
	FRIEND,
	sizeof_TEAMBATTLE_ROOM_TYPE
}

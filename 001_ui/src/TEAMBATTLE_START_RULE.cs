/// <summary>
/// Four start rules valued 0 to 3; NORMAL is the default and sizeof is 4.
/// </summary>
public enum TEAMBATTLE_START_RULE
{
	NORMAL,
	SOLO_ONLY_MYDECK,
	SOLO_ONLY,
	MULTI_ONLY,
	sizeof_TEAMBATTLE_START_RULE
}

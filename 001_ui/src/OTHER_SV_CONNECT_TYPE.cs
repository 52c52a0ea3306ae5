/// <summary>
/// Names connection kinds from NONE (0) to RASE (3); the final entry equals their count, 4.
/// </summary>
public enum OTHER_SV_CONNECT_TYPE
{
	NONE,
	MULTI,
	PVP,
	RASE,

	sizeof_OTHER_SV_CONNECT_TYPE
}

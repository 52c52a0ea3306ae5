/// <summary>
/// A card evolution branch, read by name from the evolution CSV; NORMAL (0) is the default, and
/// GOD is 1 (the fusion result reports KNIGHTS as 1 too).
/// </summary>
public enum EVOLUTION_TYPE
{
	NORMAL,
	GOD,
	KNIGHTS,
	LIMIT,
}

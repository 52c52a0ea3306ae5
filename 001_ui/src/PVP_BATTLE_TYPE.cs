/// <summary>
/// Two battle kinds stored as ints: FREE is 0 and RANK is 1.
/// </summary>
public enum PVP_BATTLE_TYPE
{
	FREE,
	RANK
}

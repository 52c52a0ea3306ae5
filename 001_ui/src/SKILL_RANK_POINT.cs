/// <summary>
/// Explicit point values per rank, rising by 100 up to RANK3, then by 50.
/// </summary>
public enum SKILL_RANK_POINT
{
	RANK1 = 200,
	RANK2 = 300,
	RANK3 = 400,
	RANK4 = 450,
	RANK5 = 500
}

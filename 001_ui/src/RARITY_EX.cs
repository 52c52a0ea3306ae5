/// <summary>
/// Rarity steps with MR split into MR, MR_1 and MR_2 as 6, 7 and 8; sizeof_RARITY_EX is 11.
/// </summary>
public enum RARITY_EX
{
	NULL,
	N,
	HN,
	R,
	SR,
	UR,
	MR,
	MR_1,
	MR_2,
	EXR,
	LE,
	sizeof_RARITY_EX
}

/// <summary>
/// Rarity tiers from NULL at 0 to LEGEND at 8; sizeof_RARITY is 9.
/// </summary>
public enum RARITY
{
	NULL,
	NORMAL,
	HIGHNORMAL,
	RARE,
	SUPERRARE,
	ULTRARARE,
	MILLIONRARE,
	EXRARE,
	LEGEND,
	sizeof_RARITY
}

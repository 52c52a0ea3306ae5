/// <summary>
/// RARITYPLUS values from NONE at 0 to WHITE at 2; sizeof_RARITYPLUS is 3.
/// </summary>
public enum RARITYPLUS
{
	NONE,
	PURPLE,
	WHITE,
	sizeof_RARITYPLUS
}

/// <summary>
/// The kind of a gacha as the server sends it (GachaInfo.gacha_type); 0 is an ordinary gacha, which
/// the code never names.
/// </summary>
public enum GACHA_TYPE
{
	PICKUP = 1,
}

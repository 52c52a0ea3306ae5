/// <summary>
/// Four shop kinds valued 0 to 3; the sizeof member equals 4.
/// </summary>
public enum TRADE_SHOP_TYPE
{
	CARD,
	ITEM,
	SECURE_COIN,
	MULTI,
	sizeof_TRADE_SHOP_TYPE
}

/// <summary>
/// NORMAL = 0 and EVENT = 1, followed by a sizeof count of 2.
/// </summary>
public enum TRADE_SHOP_TAB_TYPE
{
	NORMAL,
	EVENT,
	sizeof_TRADE_SHOP_TAB_TYPE
}

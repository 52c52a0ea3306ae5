/// <summary>
/// The store the client is distributed through (settings "market"); the numbers follow the seller
/// ids of BRIDGE_CHANNEL_TYPE, where YAHOO is 2 and SQUARE_ZENVIVEL_ACCOUNT is 6.
/// </summary>
public enum MARKET_TYPE
{
	GOOGLE_PLAY,
	APP_STORE,
	YAHOO,
	U_MARKET,
	AMAZON,
	LANRITIX_ACCOUNT,
	SQUARE_ZENVIVEL_ACCOUNT,
	WEBGL,
}

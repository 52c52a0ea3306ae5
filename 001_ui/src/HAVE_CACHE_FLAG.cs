/// <summary>
/// GachaShowReceiveData.is_valid_lineup_cache: HAVE_CACHE while the lineups kept from earlier
/// requests are still valid; any other value means they must be fetched again.
/// </summary>
public enum HAVE_CACHE_FLAG
{
	HAVE_CACHE = 1,
}

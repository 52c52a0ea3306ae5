/// <summary>
/// What coins are spent on (CoinUseSend); sizeof_COIN_USE_TYPE is the count and means "nothing".
/// </summary>
public enum COIN_USE_TYPE
{
	AP_HEAL_FULL,
	BP_HEAL_FULL,
	CARD_MAX_EXTEND,
	FRIEND_MAX_EXTEND,
	CARD_CONTAINER_MAX_EXTEND,
	sizeof_COIN_USE_TYPE,
}

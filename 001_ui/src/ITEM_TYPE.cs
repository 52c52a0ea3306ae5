/// <summary>
/// Item kinds, read by name from the item CSV; NULL (0) is the default.
/// </summary>
public enum ITEM_TYPE
{
	NULL,
	USE,
	AP_HEAL,
	BP_HEAL,
	GACHA,
	LOVE_UP,
	BOSS_KEY,
	EVENT_POINT,
}

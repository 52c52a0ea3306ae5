/// <summary>
/// Game features the server unlocks; each value is a bit position in
/// HomeNotificationInfo.unlock_feature_flag (a long), so values stay below 64, and QuestUtility
/// reads them in declaration order.
/// </summary>
public enum FEATURE_TYPE
{
	ARTHUR_MERCENARY,
	ARTHUR_MILLIONAIRE,
	ARTHUR_THIEF,
	ARTHUR_SINGER,
	HOME_BANNER,
	HOME_NOTICE,
	HOME_PRESENT,
	HOME_OPTION,
	STORY_MAIN,
	STORY_SUB,
	STORY_COLLECTION,
	EXPLORE,
	TEAMBATTLE_SOLO,
	TEAMBATTLE_MULTI,
	TEAMBATTLE_EVENT,
	CARD_DECK,
	CARD_FUSION,
	CARD_EVOLUTION,
	CARD_SELL,
	GACHA_FRIEND,
	GACHA_BUY,
	FRIEND_PROFILE,
	FRIEND_FRIEND,
	FRIEND_SEARCH,
	ITEM,
	SHOP,
	AVATAR_PARTS_SHOP,
	MISSION,
	PVP,
	TOWER,
	BURST_ARTHUR_MERCENARY = 32,	// bits 32..35, the ones ResultMgr sets when a class's burst unlocks
	BURST_ARTHUR_MILLIONAIRE,
	BURST_ARTHUR_THIEF,
	BURST_ARTHUR_SINGER,
}

/// <summary>
/// Switch bits of HomeNotificationInfo.unlock_feature_flag (GameMgr.notificationFlags) that are not
/// features; they use the bits below 32 that FEATURE_TYPE leaves free.
/// </summary>
public enum HomeNotificationNo
{
	CUSTOMIZE_SALE_SWITCH = 30,	// set: the coin is not offered, so coin rows are hidden
}

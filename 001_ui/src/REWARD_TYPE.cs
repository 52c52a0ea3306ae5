/// <summary>
/// Reward kinds as the server sends them (RewardInfo.type). The numbers are fixed because they cross
/// the protocol and callers also test them as plain numbers (6 and 13 are cards, 8 an item, 10 coins,
/// 18 a companion); they follow REWARD_CSV_TYPE with CARD_STACK taking 13. MAX is
/// Const.REWARD_TYPE_MAX, the size of the server's reward-type table, and marks a type the client
/// cannot show; the kinds after it stand outside that table and are told apart by their own checks.
/// </summary>
public enum REWARD_TYPE
{
	EXP = 0,
	GOLD = 4,
	CARD = 6,
	COMPLETE_ITEM = 7,
	ITEM = 8,
	FP = 9,
	COIN = 10,
	NAVI_CHARACTER = 11,
	BP = 12,
	CARD_STACK = 13,
	COSTUME = 14,
	SPHR = 15,
	STAMP = 16,
	HONOR = 17,
	BUDDY = 18,
	MAX = 19,

	BONUS = 20,
	UNI_CONVERT = 21,
	EXPANSION_TABLE = 22,
	EXPANSION_CHARACTER = 23,
}

/// <summary>
/// Special reward_typeid values of a UNI_CONVERT reward: RANDOM_GIFT_CHOICE is the box gacha's random gift list icon.
/// </summary>
public enum USECON_SPECIAL
{
	RANDOM_GIFT_CHOICE = GachaMgr.GachaRandomGiftListIconID,
}

/// <summary>
/// Reward kinds from EXP at 0 to BUDDY at 17; sizeof_REWARD_CSV_TYPE is 18.
/// </summary>
public enum REWARD_CSV_TYPE
{
	EXP,
	CARD_EXP,
	CARD_LOVE,
	CARD_LOVE_ONE,
	GOLD,
	FAME,
	CARD,
	COMPLETE_ITEM,
	ITEM,
	FP,
	COIN,
	NAVI_CHARACTER,
	BP,
	COSTUME,
	SPHR,
	STAMP,
	HONOR,
	BUDDY,
	sizeof_REWARD_CSV_TYPE
}

/// <summary>
/// Quest clear kinds numbered from NULL at 0 to MAIN_ENTER at 11.
/// </summary>
public enum QUEST_CLEAR_TYPE
{
	NULL,
	EXPLORE_FLOOR_CLEAR,
	STORY_MAIN_CLEAR,
	DECK_SAVE,
	GACHA_FRIEND,
	CARD_FUSION,
	TEAMBATTLE_BOSS_CLEAR,
	CARD_EVOLUTION,
	CARD_LV_MAX,
	DECK_SAVE_ARTHUR_BONUS,
	GACHA_PREMIUM,
	MAIN_ENTER
}

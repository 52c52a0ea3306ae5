/// <summary>
/// Order keys: NONE is 0, the PROFILE_ entries run 1 to 8, and SKILLID is 11.
/// </summary>
public enum SKILL_DECK_COMBO_CARD_ORDER
{
	NONE,
	PROFILE_SEX,
	PROFILE_BUST,
	PROFILE_WAIST,
	PROFILE_HIP,
	PROFILE_HEIGHT,
	PROFILE_WEIGHT,
	PROFILE_HAND,
	PROFILE_TAG,
	SKILL_KIND,
	ATTR,
	SKILLID
}

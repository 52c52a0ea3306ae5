/// <summary>
/// A card's place in a battle deck as the native battle interface numbers it: NONE is 0, the
/// Const.BATTLE5_CARD_DECK_MAX main cards are HAND1..HAND10 (1..10) and the support cards
/// SUPPORT1..SUPPORT10 (11..20), so type - HAND1 indexes the deck's card table; the appended
/// curse/bless cards follow.
/// </summary>
public enum BATTLE5_CARD_TYPE
{
	NONE,
	HAND1,
	HAND2,
	HAND3,
	HAND4,
	HAND5,
	HAND6,
	HAND7,
	HAND8,
	HAND9,
	HAND10,
	SUPPORT1,
	SUPPORT2,
	SUPPORT3,
	SUPPORT4,
	SUPPORT5,
	SUPPORT6,
	SUPPORT7,
	SUPPORT8,
	SUPPORT9,
	SUPPORT10,
	APPEND_CARD_CURSE,
	APPEND_CARD_BLESS,
	sizeof_BATTLE5_CARD_TYPE,

	/// <summary>No valid value; the same value as NONE.</summary>
	INVALID = NONE,
}

/// <summary>
/// A deck's buddy slots; NONE is 0 and buddies count from BUDDY1 (= 1), so type - BUDDY1 is the
/// 0-based slot (up to Const.DECK_BUDDY_MAX).
/// </summary>
public enum BATTLE5_BUDDY_TYPE
{
	NONE,
	BUDDY1,

	/// <summary>No valid value; the same value as NONE.</summary>
	INVALID = NONE,
}

/// <summary>
/// A deck's sphere slots; NONE is 0 and the Const.DECK_SPHR_MAX slots count from 1, so slot - SLOT1
/// is the 0-based deck slot.
/// </summary>
public enum BATTLE5_SPHR_SLOT
{
	NONE,
	SLOT1,
	SLOT2,
	SLOT3,

	/// <summary>No valid value; the same value as NONE.</summary>
	INVALID = NONE,
}

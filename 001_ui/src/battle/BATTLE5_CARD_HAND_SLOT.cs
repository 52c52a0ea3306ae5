/// <summary>
/// A hand slot as the native battle numbers it: NONE is 0 and hand slot n (0-based) is n + 1.
/// </summary>
public enum BATTLE5_CARD_HAND_SLOT
{
	NONE,
}

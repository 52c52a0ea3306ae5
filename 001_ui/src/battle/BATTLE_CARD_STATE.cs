/// <summary>
/// States a hand card can be in; the first three values index the three state effects of a hand slot.
/// </summary>
public enum BATTLE_CARD_STATE
{
	SEAL,
	TRAP,
	BURST,
}

/// <summary>
/// Buff kinds a battle member can carry, as the native battle reports them and as the buff-icon and
/// effect CSV files name them; sizeof_BATTLE_BUFF is the count and the CSV readers' "unknown" value.
/// </summary>
public enum BATTLE_BUFF
{
	ATTR,
	ATTR_HIDE,
	ATTR_SEE,
	ATTACK_BARRIER,
	REFLECTION,
	ATTR_CUT_ATTACK,
	ATTR_DRAIN_ATTACK,
	ATTR_CUT_DOT,
	ATTR_DRAIN_DOT,
	CARD_SEAL,
	GUTS,
	CURSE,
	BLESS,
	sizeof_BATTLE_BUFF,
}

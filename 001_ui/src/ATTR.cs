/// <summary>
/// Card and enemy attributes. NULL is 0 and the single attributes count from 1 (FIRE=1, ICE=2, ...),
/// so the first ten values (Const.ATTR_BASE_MAX) index the enemy attribute-rate table and 1 &lt;&lt; value
/// gives an attribute's bit. The two-attribute values follow the single ones.
/// </summary>
public enum ATTR
{
	NULL,
	FIRE,		// 火
	ICE,		// 氷
	WIND,		// 風
	LIGHT,		// 光
	DARK,		// 闇
	EARTH,
	THUNDER,
	WATER,
	NEUTRAL,
	FIRE_ICE,
	FIRE_WIND,
	FIRE_LIGHT,
	FIRE_DARK,
	ICE_WIND,
	ICE_LIGHT,
	ICE_DARK,
	WIND_LIGHT,
	WIND_DARK,
	LIGHT_DARK,
	/// <summary>Any attribute (hand-target conditions).</summary>
	ALL,

	/// <summary>No attribute; the same value as NULL.</summary>
	NONE = NULL,
}

/*
 * Numbers sort orders in DOWN/UP pairs, each UP one above its DOWN.
 */
namespace card_filtersort {
/*
 * SORT
 */
public enum SORT : int
{
	RARITY_DOWN,
	RARITY_UP,
	LV_DOWN,
	LV_UP,
	FAME_DOWN,
	FAME_UP,
	COST_DOWN,
	COST_UP,
	CREATETIME_DOWN,
	CREATETIME_UP,
	ATTR_DOWN,
	ATTR_UP,
	HP_DOWN,
	HP_UP,
	ATK_DOWN,
	ATK_UP,
	INT_DOWN,
	INT_UP,
	MND_DOWN,
	MND_UP,
	LOVE_DOWN,
	LOVE_UP,
	SKILL_KIND_DOWN,
	SKILL_KIND_UP,
	/// <summary>
	/// sizeof_SORT_APPLY is 24, the count of the pairs above; members after it continue from 25, so
	/// their DOWN values are odd.
	/// </summary>
	sizeof_SORT_APPLY,
	MAT_TYPE_DOWN,
	MAT_TYPE_UP,
	CARDID_DOWN,
	CARDID_UP,
	EVO_GOD_DOWN,
	EVO_GOD_UP,
};
}

/*
 * Menu items 0 to 6; None equals sizeof_ITEM, which is 7.
 */
namespace menu {
/*
 * ITEM
 */
public enum ITEM : int
{
	Home,
	Battle,
	Explore,
	Knight,
	Friend,
	Shop,
	Gacha,
	sizeof_ITEM,
	None = sizeof_ITEM,
};
}

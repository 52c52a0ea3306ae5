/*
 * Numbers target display states from OFF at 0 up to SELECT at 3.
 */
namespace battle {
/*
 * TARGET_STATE
 */
public enum TARGET_STATE : int
{
	OFF,
	ON_LOW,
	ON,
	SELECT,
};
}

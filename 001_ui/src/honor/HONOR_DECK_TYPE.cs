/*
 * Honor deck types, with UNKNOWN at 0 as the default value.
 */
namespace honor {
/*
 * HONOR_DECK_TYPE
 */
public enum HONOR_DECK_TYPE : int
{
	UNKNOWN,
	NORMAL,
	SP,
};
}

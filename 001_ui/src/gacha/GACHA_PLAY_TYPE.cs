/*
 * Gacha play types: SINGLE is 0 and MULTI is 1.
 */
namespace gacha {
/*
 * GACHA_PLAY_TYPE
 */
public enum GACHA_PLAY_TYPE : int
{
	SINGLE,
	MULTI,
};
}

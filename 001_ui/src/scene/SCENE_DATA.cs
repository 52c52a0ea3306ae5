/*
 * NO_NEXT_SCENE and NO_PAGE both equal -1, so they compare equal.
 */
namespace scene {
/*
 * SCENE_DATA
 */
public enum SCENE_DATA : int
{
	NO_NEXT_SCENE = -1,
	NO_PAGE = -1,
	NO_NEXT_PAGE = -2,
	NEXT_PAGE = -3,
	NOW_PAGE = -4,
};
}

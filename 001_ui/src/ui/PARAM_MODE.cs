/*
 * Param modes ATTR, SKILL, PARAM are 0 to 2; sizeof_PARAM_MODE is 3.
 */
namespace ui {
namespace teamsl {
/*
 * PARAM_MODE
 */
public enum PARAM_MODE : int
{
	ATTR,
	SKILL,
	PARAM,
	sizeof_PARAM_MODE,
};
}
}

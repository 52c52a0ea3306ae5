/*
 * Warning kinds 0 to 4; sizeof_WARNING_TYPE equals 5, their count.
 */
namespace ui {
namespace teamsl {
/*
 * WARNING_TYPE
 */
public enum WARNING_TYPE : int
{
	UNFINISH,
	UNDER_RANK,
	UNDER_HP,
	UNDER_FAME,
	NOT_ARCHIVED,
	sizeof_WARNING_TYPE,
};
}
}

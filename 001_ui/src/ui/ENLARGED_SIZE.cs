/*
 * Enlarged sizes S to XL are 0 to 3; sizeof_MAX is 4.
 */
namespace ui {
namespace cardinfo {
/*
 * ENLARGED_SIZE
 */
public enum ENLARGED_SIZE : int
{
	S,
	M,
	L,
	XL,
	sizeof_MAX,
};
}
}

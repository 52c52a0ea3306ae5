/*
 * Honor slot type bits 1, 2, 4, 8 combine; A|C is 5.
 */
namespace honor {
/*
 * HONOR_SLOT_TYPE_FLAG
 */
public enum HONOR_SLOT_TYPE_FLAG : int
{
	A = 1,
	B = 2,
	C = 4,
	S = 8,
};
}

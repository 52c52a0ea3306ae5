/*
 * Same-target filter choices: NONE 0, ONE 1, ALL 2.
 */
namespace skill_filter {
/*
 * SKILL_SAME_TARGET
 */
public enum SKILL_SAME_TARGET : int
{
	NONE,
	ONE,
	ALL,
};
}

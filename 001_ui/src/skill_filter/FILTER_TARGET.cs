/*
 * Skill filter targets, NORMAL_SKILL at 0 through BUDDY_PASSIVE_SKILL at 4.
 */
namespace skill_filter {
/*
 * FILTER_TARGET
 */
public enum FILTER_TARGET : int
{
	NORMAL_SKILL,
	SUPPORT_SKILL,
	SPHERE_SKILL,
	BUDDY_SKILL,
	BUDDY_PASSIVE_SKILL,
};
}

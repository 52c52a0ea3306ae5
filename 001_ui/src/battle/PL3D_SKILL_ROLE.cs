/*
 * Numbers skill roles from 0; sizeof_PL3D_SKILL_ROLE is 9, the count before it.
 */
namespace battle {
/*
 * PL3DSKILLROLE
 */
public enum PL3D_SKILL_ROLE : int
{
	DUMMY_ATTACK,
	DAMAGE,
	HPCUT,
	HEAL,
	BUFF,
	DEBUFF,
	ERASE,
	DISPEL,
	TRANCE,
	sizeof_PL3D_SKILL_ROLE,
};
}

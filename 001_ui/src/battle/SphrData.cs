/*
 * Bundles one sphr entry: its id, a count, a type, three SkillData values (skill, call_skill,
 * support_skill) and a play condition.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SPHR_TYPE
 * SphrData
 *	API::SkillData
 *	API::SkillData
 *	API::SkillData
 *	API::SphrPlayConditionData
 * SPHR_PLAY_CONDITION
 * SphrPlayConditionData
 */
public struct SphrData
{
	public		int	sphrid;
	public		int	count;
	public		SPHR_TYPE	type;
	public		SkillData	skill;
	public		SkillData	call_skill;
	public		SkillData	support_skill;
	public		SphrPlayConditionData	play_condition;
};
}

/*
 * Describes one role entry: a role kind, a role target, a SkillTargetRule with an is_ignore_self
 * flag and an attr_bit int, ten generic ints role_param0 to role_param9, and four further ints.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SKILL_ROLE
 * SKILL_ROLE_TARGET
 * SkillRoleData
 *	API::SkillTargetRule
 */
public struct SkillRoleData
{
	public		SKILL_ROLE	role;
	public		SKILL_ROLE_TARGET	role_target;
	public		SkillTargetRule	target_rule;
	public		int	role_param0;
	public		int	role_param1;
	public		int	role_param2;
	public		int	role_param3;
	public		int	role_param4;
	public		int	role_param5;
	public		int	role_param6;
	public		int	role_param7;
	public		int	role_param8;
	public		int	role_param9;
	public		int	deck_combo_rate_per_card;
	public		int	hate_limit;
	public		int	pvp_rate;
	/// <summary>
	/// is_role_value_up_use is an int, not a bool.
	/// </summary>
	public		int	is_role_value_up_use;

	// SkillTargetRule
	public struct SkillTargetRule
	{
		public		bool	is_ignore_self;
		public		int	attr_bit;
	};
};
}

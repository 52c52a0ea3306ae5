/*
 * Describes one skill at a given level as nested value types: SkillBase carries the skill id,
 * classification enums, cost, two priorities, a hate rate, target and timing, plus one HoldData,
 * one CardTargetParamData and five SkillExtendData. Every level is a struct holding only value
 * fields, so assigning a SkillData copies the whole tree and edits to the copy do not reach the
 * source.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SKILL_TYPE
 * SKILL_KIND
 * ATTR
 * JOB_TYPE
 * ARTHUR_TYPE
 * SKILL_PHYSICS_TYPE
 * SKILL_TARGET
 * SKILL_EXEC_TIMING
 * SKILL_EXTEND_EXEC_ORDER
 * SkillData
 *	API::SkillBase
 *		API::CardTargetParamData
 *		API::HoldData
 */
public struct SkillData
{
	public		SkillBase	skill_base;
	public		int	lv;

	// SkillBase
	public struct SkillBase
	{
		public		int	skillid;
		public		SKILL_TYPE	type;
		public		SKILL_KIND	kind;
		public		ATTR	attr;
		public		JOB_TYPE	job_type;
		public		ARTHUR_TYPE	arthur_type;
		public		SKILL_PHYSICS_TYPE	physics_type;
		public		int	cost;
		public		int	priority_pve;
		public		int	priority_pvp;
		public		int	hate_rate;
		public		SKILL_TARGET	target;
		public		SKILL_EXEC_TIMING	timing;
		public		HoldData	hold;
		public		CardTargetParamData	card_target_param;
		/// <summary>
		/// extend0 to extend4 are separate fields, not an array, so code visiting them must name
		/// each in turn.
		/// </summary>
		public		SkillExtendData	extend0;
		public		SkillExtendData	extend1;
		public		SkillExtendData	extend2;
		public		SkillExtendData	extend3;
		public		SkillExtendData	extend4;

		// CardTargetParamData
		public struct CardTargetParamData
		{
			public		int	target_num;
			public		ATTR	attr;
			public		SKILL_KIND	kind;
			public		int	cost_min;
			public		int	cost_max;
			public		int	tagid0;
			public		int	tagid1;
			public		int	tagid2;
		};

		// HoldData
		public struct HoldData
		{
			public		int	turn;
			public		SKILL_EXTEND_EXEC_ORDER	exec_order;
			public		long	order_param0;
			public		long	order_param1;
			public		long	order_param2;
			public		long	order_param3;
			public		long	order_param4;
		};
	};
};
}

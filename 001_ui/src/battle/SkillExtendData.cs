/*
 * Holds one skill extension: two SkillExtendOrderData entries, each an order enum with five long
 * parameters, then a priority, the ints skill_value_role_no and roleid, and five SkillRoleData
 * entries role0 to role4. Being a struct of value fields only, it is stored inline in SkillBase
 * and copied along with it.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SkillExtendData
 *	API::SkillExtendOrderData
 *	API::SkillExtendOrderData
 *	API::SkillRoleData
 *		API::SkillTargetRule
 *	API::SkillRoleData
 *		API::SkillTargetRule
 *	API::SkillRoleData
 *		API::SkillTargetRule
 *	API::SkillRoleData
 *		API::SkillTargetRule
 *	API::SkillRoleData
 *		API::SkillTargetRule
 */
public struct SkillExtendData
{
	public		SkillExtendOrderData	extend_order0;
	public		SkillExtendOrderData	extend_order1;
	public		int	priority;
	public		int	skill_value_role_no;
	public		int	roleid;
	public		SkillRoleData	role0;
	public		SkillRoleData	role1;
	public		SkillRoleData	role2;
	public		SkillRoleData	role3;
	public		SkillRoleData	role4;

	// SkillExtendOrderData
	public struct SkillExtendOrderData
	{
		public		SKILL_EXTEND_EXEC_ORDER	order;
		public		long	order_param0;
		public		long	order_param1;
		public		long	order_param2;
		public		long	order_param3;
		public		long	order_param4;
	};
};
}

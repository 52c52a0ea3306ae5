/*
 * A serializable skill definition holding names, cost, priorities, targeting, hold and extend
 * data. Its helpers answer timing and append-card questions. The explanation text is tag-converted
 * lazily. isAppendCard looks up each extend's role record through the SkillDataContainer singleton
 * and asks that record whether the skill appends a card.
 */
using UnityEngine;
using System;
using System.Ex;

[Serializable]
public class SkillCsvData
{
	public int set_cnt;
	public int id;
	public string name;
	public string sub_name;

	/// <summary>
	/// explan must be assigned before it is read.
	/// </summary>
	private System.Ex.Lazy<string> lazyExplan;
	public string explan
	{
		get { return lazyExplan.Value; }
		// Each assignment replaces the cached value, so StrTable.convTag runs once, on the first
		// read after a set.
		set { lazyExplan = new System.Ex.Lazy<string>(() => StrTable.convTag(value)); }
	}

	public int skill_info_param_no;
	public float skill_info_param_multi_num;
	public SKILL_INFO_PARAM_SHOW_TYPE skill_info_param_show_type;
	public int voice_no;
	public SKILL_TYPE type;
	public SKILL_KIND kind;
	public ATTR attr;
	public JOB_TYPE job_type;
	public SKILL_PHYSICS_TYPE physics_type;
	public int cost;
	public int priority_pve;
	public int priority_pvp;
	public SKILL_RANK_POINT rank_point;
	public int hate_rate;

	public ARTHUR_TYPE GetArthurType()
	{
		// This is a plain numeric cast, so it depends on JOB_TYPE and ARTHUR_TYPE sharing values.
		return (ARTHUR_TYPE)job_type;
	}
	public SKILL_TARGET target;

	[Serializable]
	public class TARGET_HAND_ORDER
	{
		public int num;
		public ATTR attr;
		public SKILL_KIND skill_kind;
		public int cost_min;
		public int cost_max;
		public int[] group_ids;
	}
	public TARGET_HAND_ORDER target_hand_order = new TARGET_HAND_ORDER();

	[Serializable]
	public class HOLD
	{
		public int turn;
		public EXTEND_ORDER extend_order;
	}
	public HOLD hold = new HOLD();

	[Serializable]
	public class EXTEND_ORDER
	{
		public SKILL_EXTEND_EXEC_ORDER order;
		public long[] order_params;
	}

	/// <summary>
	/// One shared array of zeros with length SKILL_EXTEND_ORDER_PARAM_MAX.
	/// </summary>
	public static readonly long[] EmptyExtendOrderParams = new long[Const.SKILL_EXTEND_ORDER_PARAM_MAX];
	
	public SKILL_EXEC_TIMING timing;

	[Serializable]
	public class EXTEND
	{
		public int priority;
		public int skill_value_role_no;
		public int roleid;
		public EXTEND_ORDER[] extend_orders = new EXTEND_ORDER[Const.SKILL_EXTEND_ORDER_MAX];
	}
	/// <summary>
	/// Slots may be null, and isAppendCard skips those.
	/// </summary>
	public EXTEND[] extends = new EXTEND[Const.SKILL_EXTEND_MAX];

	/// <summary>
	/// Any timing other than NORMAL counts as delayed.
	/// </summary>
	public bool isDelay()
	{
		if(timing != SKILL_EXEC_TIMING.NORMAL) return true;
		return false;
	}

	public bool isAppendCard()
	{
		// Returns false when the skill container singleton is unavailable.
		if(TSingleton<SkillDataContainer>.getInstance() == null)
		{
			return false;
		}

		for(var i = 0; i < extends.Length; ++i)
		{
			if(extends[i] == null)
			{
				continue;
			}
			// Extends whose roleid has no role record are skipped.
			var skillRoleCsvData = TSingleton<SkillDataContainer>.getInstance().getSkillRoleCsvData(extends[i].roleid);
			if(skillRoleCsvData == null)
			{
				continue;
			}
			if(skillRoleCsvData.isAppendCard())
			{
				return true;
			}
		}
		
		return false;
	}
}

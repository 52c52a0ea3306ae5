/*
 * A serializable skill role record holding presentation assets and up to SKILL_ROLE_MAX role
 * entries. isAppendCard reports whether any present role is ENEMY_CURSE or BLESS, and
 * SkillCsvData.isAppendCard relies on that answer.
 */
using UnityEngine;
using System;

[Serializable]
public class SkillRoleCsvData
{
	[Serializable]
	public class DIRECT
	{
		public string script2d_name;
		public string cutin_script_name;
		public string playlist_name;
		public string effect_fx_name;
		public BUFF_EFFECT_POS effect_fx_pos;
		public string charge_playlist_name;
		public string movie_name;
	}

	[Serializable]
	public class ROLE
	{
		[Serializable]
		public struct SKILL_TARGET_RULE
		{
			public bool is_ignore_self;
			public int attr_bit;
		};

		public SKILL_ROLE role;
		public SKILL_ROLE_TARGET role_target;
		public SKILL_TARGET_RULE target_rule;
		public int deck_combo_rate_per_card;
		public int hate_limit;
		
		public int pvp_rate;
		public int is_role_value_up_use;
		
		/// <summary>
		/// The array is allocated at SKILL_ROLE_PARAM_MAX entries.
		/// </summary>
		public int[] role_params = new int[Const.SKILL_ROLE_PARAM_MAX];
	}
	
	public int set_cnt;
	public int id;
	public DIRECT direct = new DIRECT();
	/// <summary>
	/// Slots may be null, and isAppendCard skips them.
	/// </summary>
	public ROLE[] roles = new ROLE[Const.SKILL_ROLE_MAX];

	public bool isAppendCard()
	{
		for(var i = 0; i < roles.Length; ++i)
		{
			var role = roles[i];
			if(role == null)
			{
				continue;
			}

			if(role.role == SKILL_ROLE.ENEMY_CURSE ||
				role.role == SKILL_ROLE.BLESS)
			{
				return true;
			}
		}
		return false;
	}
}

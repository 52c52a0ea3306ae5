/*
 * Holds an enemy's level-up data: turn actions, attribute and status rates, called skills, a
 * passive skill and a fixed table of skill slots. No parsing is shown in this file.
 */
using System;

[Serializable]
public class EnemyLevelupCsvData
{
    [System.Serializable]
    public class SKILL
    {
        [System.Serializable]
        public struct TARGET
        {
            public ENEMY_AI_TARGET target_type;
            public long[] target_param;
	    }

        public int id;
        public int lv;
        public int ai_id;
        public int priority;
        public TARGET target;
        public int consume_action_num;
        public int exec_max;
        public int exec_rate;
        public int is_rate_failed_add_flag;

        /// <summary>
        /// The shared default skill is level 1, with a target_param array of
        /// Const.ENEMY_TARGET_PARAM_MAX zeros, so readers need not check it for null.
        /// </summary>
        public static readonly SKILL Empty = new SKILL() { lv = 1, target = new TARGET() { target_param = new long[(int)Const.ENEMY_TARGET_PARAM_MAX] } };
    }

	[System.Serializable]
	public struct CALL_SKILL {
		public int id;
		public int lv;
	}

	[System.Serializable]
	public struct PASSIVE_SKILL {
		public int id;
		public int lv;
	}

		public int id;
		public int hp_bar_num;
		public int default_awake;
		public int turn_action_num;
		public int[] attr_rates = new int[Const.ATTR_BASE_MAX];
		public int[] bad_statuss = new int[15];
		public int[] dot_cut_rates = new int[7];
		public CALL_SKILL[] call_skills = new CALL_SKILL[10];
		public PASSIVE_SKILL passive_skill;
        /// <summary>
        /// Holds 21 slots, and unfilled slots stay null.
        /// </summary>
        public SKILL[] skills = new SKILL[20 + 1];
}

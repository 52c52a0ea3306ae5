/*
 * Value struct for one enemy skill: a SkillData, a priority, a target type with five long params,
 * execution counts and a rate, and a nested Order struct of conditions. Order holds party and
 * trance gauge enums, long hp and parent hp ranges, eleven turn shorts, ten loop turn shorts plus
 * loop_turn_turn, and a trigger with eight long params. Each group is a set of separate fields
 * rather than an array, so the counts are fixed by the declaration.
 */
namespace battle
{
    public struct EnemySkillData
    {
        public struct Order
        {
            public ENEMY_AI_ORDER_PARTY party;
            public ENEMY_AI_ORDER_TRANCE_GAUGE trance_gauge;
            /// <summary>
            /// The hp bounds are long, matching the long hp type in EnemyData.
            /// </summary>
            public long hp_low;
            public long hp_high;
            public long parent_hp_low;
            public long parent_hp_high;
            /// <summary>
            /// The eleven turn fields are numbered 0 to 10, while the loop_turn group starts at 1
            /// and has ten fields.
            /// </summary>
            public short turn0;
            public short turn1;
            public short turn2;
            public short turn3;
            public short turn4;
            public short turn5;
            public short turn6;
            public short turn7;
            public short turn8;
            public short turn9;
            public short turn10;
            public short loop_turn1;
            public short loop_turn2;
            public short loop_turn3;
            public short loop_turn4;
            public short loop_turn5;
            public short loop_turn6;
            public short loop_turn7;
            public short loop_turn8;
            public short loop_turn9;
            public short loop_turn10;
            public int loop_turn_turn;
            /// <summary>
            /// trigger selects a kind, and the eight long params trigger_param0 to trigger_param7
            /// go with it.
            /// </summary>
            public ENEMY_AI_ORDER_TRIGGER trigger;
            public long trigger_param0;
            public long trigger_param1;
            public long trigger_param2;
            public long trigger_param3;
            public long trigger_param4;
            public long trigger_param5;
            public long trigger_param6;
            public long trigger_param7;
        }

        public SkillData skill;
        public int priority;
        public ENEMY_AI_TARGET target_type;
        public long target_param0;
        public long target_param1;
        public long target_param2;
        public long target_param3;
        public long target_param4;
        public int consume_action_num;
        public int exec_max;
        public int exec_rate;
        public int is_rate_failed_add_flag;
        /// <summary>
        /// Order is a nested struct held inline, so each EnemySkillData copy carries its own Order.
        /// </summary>
        public EnemySkillData.Order order;
    }
}

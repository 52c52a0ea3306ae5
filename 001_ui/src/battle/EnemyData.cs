/*
 * Flat value struct with one enemy's numbers: two ids, long hp and stats, per-attribute rates and
 * fixed values, per-status resist rates, per-dot cut rates, gauge and turn settings, and eight
 * drop slots. Stats are long while most rates are short, so hp and stat values can exceed the int
 * range. Drops are eight separate EnemyDropData fields rather than an array, with an int drop_num
 * kept alongside them.
 */
namespace battle
{
    public struct EnemyData
    {
        public int enemyid;
        public int tribalid;
        /// <summary>
        /// hp and hp_max are long, unlike the int hp in CardData, so enemy values may exceed the
        /// int range.
        /// </summary>
        public long hp;
        public long hp_max;
        public int hp_rate;
        public long atkp;
        public long intp;
        public long mndp;
        public long def;
        public long mdef;
        public int damage_down;
        /// <summary>
        /// Nine short attribute rates, one for each attribute name including neutral; the
        /// attr_fixed group below covers only five of these names.
        /// </summary>
        public short attr_rate_fire;
        public short attr_rate_ice;
        public short attr_rate_wind;
        public short attr_rate_light;
        public short attr_rate_dark;
        public short attr_rate_earth;
        public short attr_rate_thunder;
        public short attr_rate_water;
        public short attr_rate_neutral;
        public int attr_fixed_fire;
        public int attr_fixed_ice;
        public int attr_fixed_wind;
        public int attr_fixed_light;
        public int attr_fixed_dark;
        public ATTR attr;
        public int turn_action_num;
        /// <summary>
        /// Eleven short resist rates, one for each bad status named in the field.
        /// </summary>
        public short bad_status_regist_rate_stan;
        public short bad_status_regist_rate_silence;
        public short bad_status_regist_rate_charm;
        public short bad_status_regist_rate_poison;
        public short bad_status_regist_rate_burn;
        public short bad_status_regist_rate_freeze;
        public short bad_status_regist_rate_bleed;
        public short bad_status_regist_rate_under_mine;
        public short bad_status_regist_rate_weakness;
        public short bad_status_regist_rate_electric;
        public short bad_status_regist_rate_card_trap_dot;
        /// <summary>
        /// Five short dot cut rates cover only poison, burn, freeze, bleed and electric.
        /// </summary>
        public short dot_cut_rate_poison;
        public short dot_cut_rate_burn;
        public short dot_cut_rate_freeze;
        public short dot_cut_rate_bleed;
        public short dot_cut_rate_electric;
        public int parent_idx;
        public int default_awake;
        public int trance_gauge_limit;
        public int over_heat_gauge_limit;
        public int over_heat_turn;
        public int over_heat_turn_add_resist_rate;
        public int drop_num;
        /// <summary>
        /// Each drop is an EnemyDropData struct held inline, so copying EnemyData copies all eight.
        /// </summary>
        public EnemyDropData drop1;
        public EnemyDropData drop2;
        public EnemyDropData drop3;
        public EnemyDropData drop4;
        public EnemyDropData drop5;
        public EnemyDropData drop6;
        public EnemyDropData drop7;
        public EnemyDropData drop8;
    }
}

/*
 * Stores four stats, hp, atkp, intp and mndp, each as a base, limit and love-max bonus triple,
 * followed by lv_max and love_max.
 */
namespace battle
{
    public struct CardParamBaseData
    {
        public int hp;
        public int hp_limit;
        public int hp_love_max_bonus;
        public int atkp;
        public int atkp_limit;
        public int atkp_love_max_bonus;
        public int intp;
        public int intp_limit;
        public int intp_love_max_bonus;
        public int mndp;
        public int mndp_limit;
        public int mndp_love_max_bonus;
        public int lv_max;
        public int love_max;
    }
}

/*
 * Holds two SkillData values plus gauge, recharge turn and required level ints.
 */
namespace battle
{
    public struct BurstSkillData
    {
        public SkillData skill;
        public SkillData call_skill;
        public int gauge;
        public int recharge_turn;
        public int required_lv;
    }
}

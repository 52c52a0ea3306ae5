/*
 * Holds a field skill id, one SkillData and two int turn settings.
 */
namespace battle
{
    public struct FieldSkillData
    {
        public int field_skillid;
        public SkillData skill;
        public int exec_turn;
        public int exec_cycle;
    }
}

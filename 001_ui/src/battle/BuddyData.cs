/*
 * Holds a buddy id, a level, three BurstSkillData values and one passive SkillData.
 */
namespace battle
{
    public struct BuddyData
    {
        public int buddyid;
        public int lv;
        public BurstSkillData skill1;
        public BurstSkillData skill2;
        public BurstSkillData skill3;
        public SkillData passive_skill;
    }
}

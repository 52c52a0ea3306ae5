/*
 * Card value struct: id, hp, level, fame and love rate ints, two rarity enums, two SkillData
 * values and a ProfileData.
 */
namespace battle
{
    public struct CardData
    {
        public int cardid;
        public int hp;
        public int lv;
        public int fame;
        public int love_rate;
        public RARITY rarity;
        public RARITYPLUS rarity_plus;
        public SkillData normal_skill;
        public SkillData bonus_skill;
        public ProfileData profile;
    }
}

/*
 * Wraps a CardData value with ten short fields, is_skill_exec_turn1 to is_skill_exec_turn10,
 * numbered from 1 rather than 0. The CardData is embedded inline, so every copy duplicates the
 * card data.
 */
namespace battle
{
    public struct HelpCardData
    {
        public CardData card;
        public short is_skill_exec_turn1;
        public short is_skill_exec_turn2;
        public short is_skill_exec_turn3;
        public short is_skill_exec_turn4;
        public short is_skill_exec_turn5;
        public short is_skill_exec_turn6;
        public short is_skill_exec_turn7;
        public short is_skill_exec_turn8;
        public short is_skill_exec_turn9;
        public short is_skill_exec_turn10;
    }
}

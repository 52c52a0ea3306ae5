/*
 * One NPC AI entry: an id, an ENEMY_TYPE, a situation enum with five long parameters, a
 * skill-select enum, and four int priorities named mercenary, millionaire, thief and singer. All
 * fields are inline values that default to zero.
 */
namespace battle
{
    public struct NpcAIData
    {
        public int npc_aiid;
        public ENEMY_TYPE enemy_type;
        public NPC_AI_SITUATION situation;
        public long situation_param0;
        public long situation_param1;
        public long situation_param2;
        public long situation_param3;
        public long situation_param4;
        public NPC_AI_SELECT_SKILL select_skill;
        public int priority_mercenary;
        public int priority_millionaire;
        public int priority_thief;
        public int priority_singer;
    }
}

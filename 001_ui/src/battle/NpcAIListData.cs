/*
 * Ten NpcAIData entries as separate fields, npc_ai0 to npc_ai9, so the count is fixed at ten and
 * copying this struct copies all ten.
 */
namespace battle
{
    public struct NpcAIListData
    {
        public NpcAIData npc_ai0;

        public NpcAIData npc_ai1;

        public NpcAIData npc_ai2;

        public NpcAIData npc_ai3;

        public NpcAIData npc_ai4;

        public NpcAIData npc_ai5;

        public NpcAIData npc_ai6;

        public NpcAIData npc_ai7;

        public NpcAIData npc_ai8;

        public NpcAIData npc_ai9;
    }
}

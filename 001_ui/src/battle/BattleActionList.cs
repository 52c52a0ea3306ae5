/*
 * Runs the parent list's Init first, then calls OnInitWait to begin execution or keep waiting.
 */
namespace battle
{
    using UnityEngine;

    public class BattleActionList : BattleActionListBase
    {
        public BattleActionList()
        {
        }

        public override void Init()
        {
            base.Init();
            this.OnInitWait();
        }
    }
}

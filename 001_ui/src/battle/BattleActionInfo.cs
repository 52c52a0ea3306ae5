/*
 * Initializes through the parent, then calls OnInitWait to begin execution or hold off.
 */
namespace battle
{
    public class BattleActionInfo : BattleActionInfoBase
    {
        public BattleActionInfo()
        {
        }

        public override void Init()
        {
            base.Init();
            this.OnInitWait();
        }
    }
}

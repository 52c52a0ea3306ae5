/*
 * Two short values and a bool, which are zero and false in a default instance.
 */
namespace battle
{
    public struct BattleEndOrderData
    {
        public short turn;
        public short enemy_hp_per;
        public bool is_user_hp_zero;
    }
}

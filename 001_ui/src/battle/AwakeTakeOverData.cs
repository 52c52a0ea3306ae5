/*
 * Value struct of six int fields; a new default instance has every field at zero.
 */
namespace battle
{
    public struct AwakeTakeOverData
    {
        public int is_turn;
        public int is_cost;
        public int is_buff;
        public int is_sphr_count;
        public int is_deck_trash;
        public int is_deal;
    }
}

/*
 * Five int rate fields in one value struct, one for each cost band name.
 */
namespace battle
{
    public struct BurstGaugeReactionRateData
    {
        public int cost_rate_one_under;
        public int cost_rate_two;
        public int cost_rate_three;
        public int cost_rate_four;
        public int cost_rate_five_over;
    }
}

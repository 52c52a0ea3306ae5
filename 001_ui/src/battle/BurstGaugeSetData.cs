/*
 * Groups four int gauge settings with a BurstGaugeReactionRateData struct held inline, so a copy
 * duplicates it.
 */
namespace battle
{
    public struct BurstGaugeSetData
    {
        public int burst_gauge_normal_max;
        public int burst_gauge_burst_max;
        public int burst_gauge_break_turn;
        public int receive_dmg_down_rate;
        public BurstGaugeReactionRateData reaction;
    }
}

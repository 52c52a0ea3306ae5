/*
 * One int bonus value for each of hp, atkp, intp and mndp.
 */
namespace battle
{
    public struct CardParamBonusData
    {
        public int hp_value;
        public int atkp_value;
        public int intp_value;
        public int mndp_value;
    }
}

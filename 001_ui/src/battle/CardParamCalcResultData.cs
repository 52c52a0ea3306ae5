/*
 * Holds hp, atkp, intp and mndp as plain int results.
 */
namespace battle
{
    public struct CardParamCalcResultData
    {
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
    }
}

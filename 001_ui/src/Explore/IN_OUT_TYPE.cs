/*
 * Four kinds valued 0 to 3; Explore is zero and so the default.
 */
namespace Explore
{
    public enum IN_OUT_TYPE
    {
        Explore,
        Button,
        Talk,
        Treasure
    }
}

/*
 * NONE = 0, which is the default, NEXT = 1 and AWAKE = 2.
 */
namespace battle
{
    public enum NEXTBATTLE_TYPE
    {
        NONE,
        NEXT,
        AWAKE
    }
}

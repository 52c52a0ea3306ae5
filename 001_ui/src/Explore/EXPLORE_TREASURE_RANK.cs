/*
 * Two ranks: NORMAL = 0, which is the default, and RARE = 1.
 */
namespace Explore
{
    public enum EXPLORE_TREASURE_RANK
    {
        NORMAL,
        RARE
    }
}

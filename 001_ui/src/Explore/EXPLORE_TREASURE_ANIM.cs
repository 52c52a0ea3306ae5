/*
 * Four animation states valued 0 to 3; sizeof_ANIM equals 4, their count.
 */
namespace Explore
{
    public enum EXPLORE_TREASURE_ANIM
    {
        Entry,
        Wait,
        Open,
        Close,
        sizeof_ANIM
    }
}

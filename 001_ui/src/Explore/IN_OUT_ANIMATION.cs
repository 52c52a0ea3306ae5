/*
 * In = 0, Out = 1 and None = 2, so the default is In rather than None.
 */
namespace Explore
{
    public enum IN_OUT_ANIMATION
    {
        In,
        Out,
        None
    }
}

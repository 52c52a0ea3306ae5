/*
 * Eight stage steps valued 0 to 7; Tutorial is the zero default and None is 7.
 */
namespace Explore
{
    public enum EXPLORE_STAGE_ACTION
    {
        Tutorial,
        Start,
        Run,
        Dash,
        Treasure,
        End,
        Result,
        None
    }
}

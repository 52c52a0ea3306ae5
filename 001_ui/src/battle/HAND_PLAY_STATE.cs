/*
 * Six states valued 0 to 5; NONE is zero and so the default.
 */
namespace battle
{
    public enum HAND_PLAY_STATE
    {
        NONE,
        PLAN,
        PLAN_SHOW,
        PLAY,
        PLAY_SHOW,
        SELECT_CANCEL
    }
}

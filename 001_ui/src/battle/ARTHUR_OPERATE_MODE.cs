/*
 * Four operate modes valued 0 to 3; ALL_MANUAL is zero and so the default.
 */
namespace battle
{
    public enum ARTHUR_OPERATE_MODE
    {
        ALL_MANUAL,
        ONE_MANUAL,
        ALL_AUTO,
        PLAY_RESCMD_LOG
    }
}

/*
 * Four modes valued 0 to 3; NONE is zero and so the default.
 */
namespace battle
{
    public enum CONTINUE_MODE
    {
        NONE,
        FREE,
        COIN,
        ROOKIE
    }
}

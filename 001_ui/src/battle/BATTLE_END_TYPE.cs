/*
 * Seven end kinds valued 0 to 6; STAY is zero and so the default.
 */
namespace battle
{
    public enum BATTLE_END_TYPE
    {
        STAY,
        USER_WIN,
        ENEMY_WIN,
        EVENT_END,
        DRAW,
        AWAKE,
        ESCAPE
    }
}

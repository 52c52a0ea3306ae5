/*
 * Four speeds valued 0 to 3; SPEED_UP_SV_NUM equals 4, their count.
 */
namespace battle
{
    public enum BATTLE_SPEED_MODE
    {
        SPEED_DEFAULT,
        SPEED_UP1,
        SPEED_UP2,
        SPEED_UP3,
        SPEED_UP_SV_NUM
    }
}

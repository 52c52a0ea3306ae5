/*
 * Root = 0, which is the default, Enemy = 1 and Player = 2.
 */
namespace battle
{
    public enum CAMERA_PARENT
    {
        Root,
        Enemy,
        Player
    }
}

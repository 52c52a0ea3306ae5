/*
 * Three targets: ALL = 0, which is the default, USER = 1 and ENEMY = 2.
 */
namespace animation_event
{
    public enum TARGET_TYPE
    {
        ALL,
        USER,
        ENEMY
    }
}

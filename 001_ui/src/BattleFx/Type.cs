/*
 * Eight battle effect kinds valued 0 to 7; DAMAGE is zero and so the default.
 */
namespace BattleFx
{
    public enum TYPE
    {
        DAMAGE,
        HEAL,
        BUFF,
        BUFF_RELEASE,
        BUFF_EFFECT,
        BUFF_EFFECTCOUNT,
        ACT,
        APPEND_CARD
    }
}

/*
 * Holds three disable choices valued -1, 0 and 1; DoNotDisable is zero and so the default.
 */
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward
    }
}

/*
 * Two enable choices; DoNothing is zero and therefore the default value.
 */
namespace AnimationOrTween
{
    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay
    }
}

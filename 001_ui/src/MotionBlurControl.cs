/// <summary>
/// Motion blur of the battle view. Animation events find it in the scene; StartBlur and EndBlur
/// are not implemented yet, so it does nothing of its own.
/// </summary>
public class MotionBlurControl : INSMonoBehaviour
{
}

/// <summary>
/// Sub steps of a result function's main step (ResultFunctionBase.getSubStep/setSubStep).
/// setMainStep starts every main step at INIT; onNext moves one step on. Plain ints, as the sub
/// step is an int packed under the main step.
/// </summary>
public static class SUB_ANIM
{
	public const int INIT = 0;
	public const int FIRST = 1;
	public const int SECOND = 2;
	public const int THIRD = 3;
}

/// <summary>
/// Battle-side definitions. ArthurParts indexes the parts array handed to the model setter, filled
/// from avatar_parts0..6 in this order; NUM is the slot count.
/// </summary>
public static class BattleDefine
{
	public enum ArthurParts
	{
		BODY,
		FACE,
		HAIR,
		ARM_R,
		ARM_L,
		LEG_R,
		LEG_L,
		NUM,
	}
}

/// <summary>
/// Fixed UI values. SPRITE_NAME_LAST_FRAME_NAME_1 is the length of the two-digit frame suffix
/// at the end of an animated sprite name (e.g. "..._01"), replaced when the frame changes.
/// </summary>
public enum ConstValue
{
	SPRITE_NAME_LAST_FRAME_NAME_1 = 2,
}

/// <summary>
/// Share code states: WAIT is 0, VERIFIED is 1 and CANCEL is 2.
/// </summary>
public enum SHARE_CODE_STATUS
{
	WAIT,
	VERIFIED,
	CANCEL
}

/// <summary>
/// Three states valued 0 to 2; NOT_YET is zero and so the default.
/// </summary>
public enum SYSTEM_POPUP_PERSONAL_STATE
{
	NOT_YET,
	SENT,
	LIMIT_OVER
}

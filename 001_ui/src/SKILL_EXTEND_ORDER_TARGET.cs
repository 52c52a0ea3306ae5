/// <summary>
/// Target values from SELF at 0 to USER_ALL at 6, with no NULL entry.
/// </summary>
public enum SKILL_EXTEND_ORDER_TARGET
{
	SELF,
	MERCENARY,
	MILLIONAIRE,
	THIEF,
	SINGER,
	USER_ANYONE,
	USER_ALL
}

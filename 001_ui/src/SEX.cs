/// <summary>
/// Four values from MALE at 0 to UNKNOWN at 3, with no NULL entry.
/// </summary>
public enum SEX
{
	MALE,
	FEMALE,
	INTERSEX,
	UNKNOWN
}

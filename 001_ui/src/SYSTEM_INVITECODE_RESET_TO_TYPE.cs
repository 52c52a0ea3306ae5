/// <summary>
/// Three targets valued 0 to 2, followed by a sizeof member equal to 3, their count.
/// </summary>
public enum SYSTEM_INVITECODE_RESET_TO_TYPE
{
	ALL,
	ALREADY_USER,
	NEW_USER,
	sizeof_SYSTEM_INVITECODE_RESET_TO_TYPE
}

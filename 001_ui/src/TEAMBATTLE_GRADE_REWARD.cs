/// <summary>
/// Nine grades running from F = 0 up to SSS = 8; sizeof equals 9.
/// </summary>
public enum TEAMBATTLE_GRADE_REWARD
{
	F,
	E,
	D,
	C,
	B,
	A,
	S,
	SS,
	SSS,
	sizeof_TEAMBATTLE_GRADE_REWARD
}

/// <summary>
/// Ratings A = 0, B = 1 and C = 2, with sizeof equal to 3.
/// </summary>
public enum TEAMRACE_RATING
{
	A,
	B,
	C,
	sizeof_TEAMRACE_RATING
}

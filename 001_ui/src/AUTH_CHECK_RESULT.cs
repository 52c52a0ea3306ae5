/// <summary>
/// The auth-check answer (LoginMgr.AuthCheckRecv.check_result); NONE (0) goes on to new game or
/// continue.
/// </summary>
public enum AUTH_CHECK_RESULT
{
	NONE,
	SELECT_PLATFORM,
	REFUND,
}

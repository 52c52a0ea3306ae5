/// <summary>
/// A platform an account can be carried over to (LoginMgr.AuthCheckRecv.platforms); NONE (0) is
/// the cancel entry, and the value picks the option's text.
/// </summary>
public enum AUTH_SELECT_PLATFORM
{
	NONE,
}

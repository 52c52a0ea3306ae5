/// <summary>
/// NONE = -1 sits below the tabs, so STRATEGY = 0 and the sizeof count is 1.
/// </summary>
public enum TEAMBATTLE_CHAT_MSG_TAB
{
	NONE = -1,
	STRATEGY,
	sizeof_TEAMBATTLE_CHAT_MSG_TAB
}

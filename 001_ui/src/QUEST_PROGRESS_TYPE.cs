/// <summary>
/// Two quest progress states: RECEIVE is 0 and CLEAR is 1.
/// </summary>
public enum QUEST_PROGRESS_TYPE
{
	RECEIVE,
	CLEAR
}

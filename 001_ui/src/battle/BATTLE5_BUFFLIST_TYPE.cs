/// <summary>
/// The buff lists a member keeps; the value indexes BuffData.buff_lists (8 lists), so it stays
/// below 8.
/// </summary>
public enum BATTLE5_BUFFLIST_TYPE
{
	NORMAL,
	PASSIVE,
	EVENT,
	FIELD_NORMAL,
	BURST_NORMAL,
	BURST_PASSIVE,
}

/// <summary>
/// Bit numbers of StoryTeamBattleInfo.state_flag, tested with Global.bit_and: DEFAULT is set while
/// the story can still be played (shown as new), CLEARED once it has been cleared.
/// </summary>
public enum StoryTeamBattleStateBit
{
	DEFAULT = 0,
	CLEARED = 1,
}

/// <summary>
/// Reports whether a boss group's stage type equals either of two codes.
/// </summary>
internal static class TeamBattleBossGroupInfoEx
{
	public static bool IsStageQuest(this proto.TeamBattleBossGroupInfo self)
	{
		return self.stage_type == 15 || self.stage_type == 11;
	}
}

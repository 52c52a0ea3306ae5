/*
 * Turns proto.StageQuestObject's integer flags into bool checks, where nonzero means true.
 */
using proto;

public static class StageQuestObjectExtension
{
	public static bool isRelease(this proto.StageQuestObject self)
	{
		return self.is_release_now != 0;
	}

	/// <summary>
	/// Reads only raid_boss[0], so raid_boss needs at least one entry.
	/// </summary>
	public static bool isClear(this proto.StageQuestObject self)
	{
		//Xml側の判定でまだHP0表示をしていない場合にクリア出来てない誤判定がるのでHP判定を追加
		//MLXML-V6想定、V5対応は別途
		return self.raid_boss[0].hp_rate <= 0 || self.is_clear_done != 0;
	}
}

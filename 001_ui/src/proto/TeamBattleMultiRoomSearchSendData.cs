/*
 * Declares only a send type: deck selection, pass, two flags, boss and group ids, a search id, a
 * time value and an auto flag.
 */
namespace proto
{
	public class TeamBattleMultiRoomSearchSendData
	{
		public sbyte deck_arthur_type;

		public sbyte deck_arthur_type_idx;

		public string pass;

		public sbyte is_rookie;

		public int bossid;

		public int boss_groupid;

		public int searchid;

		public int quest_get_time;

		public sbyte is_auto;
	}
}

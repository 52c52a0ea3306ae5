/*
 * Request naming a boss group and solo flag; the reply carries updated boss schedule entries.
 */
namespace proto
{
	public class TeamBattleScheduleUpdateSendData
	{
		public int is_solo;
		public int boss_groupid;
	}

	public class TeamBattleScheduleUpdateReceiveData
	{
		public TeamBattleBossScheduleInfo[] upd_info;
	}
}

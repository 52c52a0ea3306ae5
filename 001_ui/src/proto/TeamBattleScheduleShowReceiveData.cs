/*
 * Request and reply payloads for showing team battle boss schedules, the reply holding schedule
 * entries.
 */
namespace proto
{
	public class TeamBattleScheduleShowSendData
	{
		public int is_solo;
		public sbyte active_arthur_type;
	}

	public class TeamBattleScheduleShowReceiveData
	{
		public TeamBattleBossScheduleInfo[] schedules;
	}
}

/*
 * Empty request; the reply names one room by its long id plus an arthur type.
 */
namespace proto
{
	public class TeamBattleMultiRoomSearchForStressSendData
	{
	}

	public class TeamBattleMultiRoomSearchForStressReceiveData
	{
		public long roomid;
		public sbyte arthur_type;
	}
}

/*
 * Uses the same request fields as the cancel pair; the reply returns one reserve limit time
 * integer.
 */
namespace proto
{
	public class TeamBattleMultiRoomReserveSendData
	{
		public long roomid;
		public sbyte deck_arthur_type;
	}

	public class TeamBattleMultiRoomReserveReceiveData
	{
		public int reserve_limit_time;
	}
}

/*
 * Sends a room id and an arthur type; the reply class is empty.
 */
namespace proto
{
	public class TeamBattleMultiRoomReserveCancelSendData
	{
		public long roomid;
		public sbyte deck_arthur_type;
	}

	public class TeamBattleMultiRoomReserveCancelReceiveData
	{
	}
}

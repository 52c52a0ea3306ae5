/*
 * Empty request; the reply gives an arthur type and a room count, both sbyte, so the count fits in
 * -128 to 127.
 */
namespace proto
{
	public class TeamBattleMultiRoomSearchArthurTypeSendData
	{
	}

	public class TeamBattleMultiRoomSearchArthurTypeReceiveData
	{
		public sbyte arthur_type;
		public sbyte matching_room_num;
	}
}

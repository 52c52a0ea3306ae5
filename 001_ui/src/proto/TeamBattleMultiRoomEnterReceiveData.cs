/*
 * Sends a long room id with an arthur type and a single sbyte index rather than an array; the
 * reply has battle server info, which starts non-null, and free continue values.
 */
namespace proto
{
	public class TeamBattleMultiRoomEnterSendData
	{
		public long roomid;
		public sbyte deck_arthur_type;
		public sbyte deck_arthur_type_idx;
	}

	public class TeamBattleMultiRoomEnterReceiveData
	{
		public BattleSvInfo battlesv = new BattleSvInfo();
		public sbyte is_unlimited_free_continue;
		public int unlimited_free_continue_lv;
		public int free_continue_remain;
	}
}

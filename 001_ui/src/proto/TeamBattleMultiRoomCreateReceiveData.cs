/*
 * Send type carries boss, deck, room type, pass, rank, hp, fame and comment values. The reply
 * holds continue settings and a BattleSvInfo that starts as a new instance.
 */
namespace proto
{
	public class TeamBattleMultiRoomCreateSendData
	{
		public int bossid;

		public sbyte deck_arthur_type;

		public sbyte deck_arthur_type_idx;

		public sbyte room_type;

		public string pass;

		public sbyte deck_rank;

		public int hp;

		/// <summary>
		/// A short, so it is limited to -32768 to 32767.
		/// </summary>
		public short fame;

		public string comment;
	}
	public class TeamBattleMultiRoomCreateReceiveData
	{
		public sbyte is_unlimited_free_continue;

		public int unlimited_free_continue_lv;

		public int free_continue_remain;

		public BattleSvInfo battlesv = new BattleSvInfo();
	}
}

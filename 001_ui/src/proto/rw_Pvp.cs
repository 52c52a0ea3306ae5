/*
 * Request and reply payloads for player-versus-player battles: showing status, starting a battle
 * in two request shapes, plus a debug form that also sends the enemy deck, ending a battle, and
 * entering online rooms and reading their results. Replies report the outcome through an int
 * result field, which PvpStart2ReceiveData documents as 0 to go on and -1 or below for an error.
 * Object-typed fields are created at construction, while arrays start null.
 */
namespace proto
{
	public class PvpShowReceiveData
	{
		public int result;
		public int pvp_point;
		public int challenge;
		public PvpResetInfo pvp_reset = new PvpResetInfo();
	}
	public class PvpStartSendData
	{
		public int type;
		public PvpDeckInfo[] pvp_my_deck;
	}
	public class PvpStartReceiveData
	{
		public int result;
		public int btluid;
		public int fieldid;
		public int gimmickid;
		public int cost_initial;
		public int turn_max;
		public int seed;
		public PvpEnemyDeckInfo[] pvp_enemy_deck;
		public int[] pvp_my_costumeid;
		public int hold_max;
		public PvpEnemyInfo enemy_info = new PvpEnemyInfo();
	}
	public class PvpStart2SendData
	{
		public int type;
		public int select_arthur_type;
		public PvpDeckInfo[] pvp_my_deck;
	}
	public class PvpStart2ReceiveData
	{
		public int btluid;
		public int fieldid;
		public int gimmickid;
		public int cost_initial;
		public int turn_max;
		public int seed;
		public PvpEnemyDeckInfo[] pvp_enemy_deck;
		public int[] pvp_my_costumeid;
		public int hold_max;
		public PvpResultCmdInfo[] result_cmds;
		public int[] deck_honorids;
		public int[] enemy_deck_honorids;
		public int result;		// 0:次はBattleStart、-1以下エラー
		public int bf_pvp_point;
		public int af_pvp_point;
		public int challenge;
		public PvpEnemyInfo enemy_info = new PvpEnemyInfo();
	}
	public class DebugPvpStartSendData
	{
		public int type;
		public PvpDeckInfo[] pvp_my_deck;
		public PvpDeckInfo[] pvp_enemy_deck;
	}
	public class DebugPvpStartReceiveData
	{
		public int result;
		public int btluid;
		public int fieldid;
		public int gimmickid;
		public int cost_initial;
		public int seed;
		public PvpEnemyDeckInfo[] pvp_enemy_deck;
		public int hold_max;
		public PvpEnemyInfo enemy_info = new PvpEnemyInfo();
	}
	public class PvpEndSendData
	{
		public int btluid;
		public sbyte is_win;
		public sbyte is_retire;
		/// <summary>
		/// These commands go with btluid from a start reply, so an end request refers to the battle
		/// that reply opened.
		/// </summary>
		public string[] input_cmd;
	}
	public class PvpEndReceiveData
	{
		public int result;
		public int bf_pvp_point;
		public int af_pvp_point;
		public int challenge;
	}
	public class PvpOnlineEntrySendData
	{
		public sbyte type;
		public string pass;
		public sbyte arthur_type;
		/// <summary>
		/// Deck positions are sent as signed bytes, so each entry holds -128 to 127.
		/// </summary>
		public sbyte[] deck_idx;
	}
	public class PvpOnlineEntryReceiveData
	{
		public int result;
		public int fieldid;
		public int turn_max;
		/// <summary>
		/// This long roomid is the value PvpOnlineResultSendData sends back to fetch the outcome.
		/// </summary>
		public long roomid;
		public BattleSvInfo pvpsv = new BattleSvInfo();
	}
	public class PvpOnlineResultSendData
	{
		public long roomid;
	}
	public class PvpOnlineResultReceiveData
	{
		public int result;
		public int bf_pvp_point;
		public int af_pvp_point;
	}
}

/*
 * Like the PvP pair, but the reply adds a signed-byte disappear_cache flag.
 */
namespace proto
{
	public class LibbattleTeamBattleSendData
	{
		public string cmd;
		public int is_retry;
	}

	public class LibbattleTeamBattleReceiveData
	{
		public sbyte disappear_cache;
		public string result_cmd;
	}
}

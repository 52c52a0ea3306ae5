/*
 * Send type carries one active type value. The reply holds normal, special, key and event boss
 * group arrays plus event_bg_pictid, the same fields as the solo show reply.
 */
namespace proto
{
	public class TeamBattleMultiShowSendData
	{
		public sbyte active_arthur_type;
	}
	public class TeamBattleMultiShowReceiveData
	{
		public TeamBattleBossGroupInfo[] normal_groups;

		public TeamBattleBossGroupInfo[] special_groups;

		public TeamBattleBossGroupInfo[] key_groups;

		public TeamBattleBossGroupInfo[] event_groups;

		public int event_bg_pictid;
	}
}

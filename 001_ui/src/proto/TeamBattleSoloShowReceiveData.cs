/*
 * Send type carries one active type value. The reply holds normal, special, key and event boss
 * group arrays plus event_bg_pictid, matching the multi show reply field for field.
 */
namespace proto
{
	public class TeamBattleSoloShowSendData
	{
		public sbyte active_arthur_type;
	}
	public class TeamBattleSoloShowReceiveData
	{
		public TeamBattleBossGroupInfo[] normal_groups;

		public TeamBattleBossGroupInfo[] special_groups;

		public TeamBattleBossGroupInfo[] key_groups;

		public TeamBattleBossGroupInfo[] event_groups;

		public int event_bg_pictid;
	}
}

/*
 * Only a receive class is declared here; it holds room and search arrays, four boss group arrays
 * split by kind, a long reserved room id, and integers for reserve limit, retry interval and auto
 * search time.
 */
namespace proto
{
	public class TeamBattleMultiRoomSearchReceiveData
	{
		public TeamBattleRoomInfo[] rooms;
		public TeamBattleBossSearchInfo[] search_datas;
		public TeamBattleBossGroupInfo[] normal_groups;
		public TeamBattleBossGroupInfo[] special_groups;
		public TeamBattleBossGroupInfo[] key_groups;
		public TeamBattleBossGroupInfo[] event_groups;
		public long reserve_roomid;
		public int reserve_limit_time;
		public int retry_interval;
		public int auto_search_time;
	}
}

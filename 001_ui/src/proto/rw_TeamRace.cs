/*
 * Payloads for team races: showing the current rating and race, entering with a deck choice and
 * pass, and fetching results for a floor.
 */
namespace proto
{
	public class TeamRaceShowSendData
	{
	}
	public class TeamRaceShowReceiveData
	{
		public sbyte rating;
		public TeamRaceInfo race = new TeamRaceInfo();
	}
	public class TeamRaceEntrySendData
	{
		public sbyte deck_arthur_type;
		public sbyte deck_arthur_type_idx;
		public string pass;
	}
	public class TeamRaceEntryReceiveData
	{
		public sbyte is_create;
		/// <summary>
		/// This floorid is the value TeamRaceResultSendData sends back to fetch the results.
		/// </summary>
		public long floorid;
		public long roomid;
		public BattleSvInfo racesv = new BattleSvInfo();
	}
	public class TeamRaceResultSendData
	{
		public long floorid;
	}
	public class TeamRaceResultReceiveData
	{
		public long my_roomid;
		public sbyte old_rating;
		public sbyte new_rating;
		public FriendUserInfo[] members;
		public TeamRaceRewardInfo[] rewards;
		public UserInfo user = new UserInfo();
	}
}

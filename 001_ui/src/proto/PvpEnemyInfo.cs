/*
 * One opponent summary: user id, name, pvp points, state, last login time and comment.
 */
namespace proto
{
	public class PvpEnemyInfo
	{
		public int userid;

		public string name;

		public int pvp_point;

		public sbyte state;

		public int last_login_time;

		public string comment;
	}
}

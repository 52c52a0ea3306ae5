/*
 * Declares four standalone records: a voted character with its count, a ranked character, and a
 * ranking category that groups ranked characters. The fourth is a side with names, info text,
 * medal count and entry reward text. None of the four holds the fes side type.
 */
namespace proto
{
	public class VoteCharaInfo
	{
		public int chara_id;

		public int icon_id;

		public int vote_count;

		public string name;
	}
	public class VoteRankingCharaInfo
	{
		public int ranking_number;

		public int icon_id;

		public string name;
	}
	public class VoteRankingCategoryInfo
	{
		public int category_id;

		public string name;

		public VoteRankingCharaInfo[] chara_list;
	}
	public class FesSideInfo
	{
		public int side_id;

		public int icon_id;

		public string side_name;

		public string chara_name;

		public string info;

		/// <summary>
		/// Held as a string rather than a number.
		/// </summary>
		public string point_per;

		public int my_medal;

		public string entry_reward_str;
	}
}

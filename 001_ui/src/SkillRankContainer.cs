/*
 * Maps a point total to a DECK_RANK using thresholds from skill_rank.csv, one rank and its minimum
 * points per row, kept in file order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SkillRankCsvData
{
	public DECK_RANK skill_rank;
	public int rank_point;

	public SkillRankCsvData()
	{
	}
}

public class SkillRankContainer : DataContainerBase<SkillRankContainer>
{
	private List<SkillRankCsvData> m_skill_rank_list = new List<SkillRankCsvData>();

	//CSVファイルパス
	private static readonly string SKILL_RANK_CSV_FILE_PATH = "Container/deck/skill_rank.csv";

	public override void clear()
	{
		m_skill_rank_list.Clear();
		base.clear();
	}

	/// <summary>
	/// Rows must be in ascending rank_point order. With thresholds 100, 200, 300: 150 first falls
	/// below 200 and gets the 100 row's rank, 50 falls below every threshold and gets F, and 300 or
	/// more gets the last rank. An empty table also gives F.
	/// </summary>
	public DECK_RANK GetSkillRank(int value)
	{
		if(m_skill_rank_list.Count > 0) {
			if(value >= m_skill_rank_list[m_skill_rank_list.Count - 1].rank_point) {
				return m_skill_rank_list[m_skill_rank_list.Count - 1].skill_rank;
			}

			for(int i = 0; i < m_skill_rank_list.Count; ++i) {
				if(value < m_skill_rank_list[i].rank_point) {
					if(i != 0) {
						return m_skill_rank_list[i - 1].skill_rank;
					}
					else {
						return DECK_RANK.F;
					}
				}
			}
		}
		return DECK_RANK.F;
	}

	protected override void prevLoadCsvData()
	{
		//CSVロードとオリジナルコンテナへの登録処理
		prevLoadCsvData(SKILL_RANK_CSV_FILE_PATH, null);
	}

	protected override bool loadCsvData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		//CSVファイルを読み込む.
		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found gacha csv data!! file_path=" + SKILL_RANK_CSV_FILE_PATH);
			return false;
		}

		while(!csv_data.isLineEnd()) {

			string sId = csv_data.popString();
			if(sId.CompareTo(string.Empty) != 0 && sId[0] != '#') {
				SkillRankCsvData data = new SkillRankCsvData();
				// Unparsable rank names get sizeof_DECK_RANK as the fallback.
				data.skill_rank = Global.parseEnum<DECK_RANK>(sId, DECK_RANK.sizeof_DECK_RANK);
				data.rank_point = csv_data.popInt(0);

				m_skill_rank_list.Add(data);
			}
			csv_data.nextLine();
		}
		return true;
	}
}

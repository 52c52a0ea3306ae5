/*
 * Loads a rank table from a CSV of rank-name and threshold rows, and maps a stats value to the
 * rank whose threshold it has reached. loadCsvData appends rows in file order. GetStatusRank walks
 * that list, so it expects the thresholds in ascending order. clear empties the list before the
 * base reset, so rows from an earlier load are dropped.
 */
using System.Collections.Generic;

/// <summary>
/// ラスタースタイルランク管理テーブル
/// </summary>
public class ArthurStatusRankContainer : DataContainerBase<ArthurStatusRankContainer>
{
    //--------------------------------------------------
	// 定数
    //--------------------------------------------------
    private static readonly string ARTHUR_STATUS_RANK_CSV_FILE_PATH = "Container/deck/param_rank.csv";

    //--------------------------------------------------
    // フィールド
    //--------------------------------------------------
    private List<ArthurStatusRankCsvData> m_arthur_status_rank_list = new List<ArthurStatusRankCsvData>();

	//--------------------------------------------------
	// パブリック関数
	//--------------------------------------------------
    public override void clear()
    {
		m_arthur_status_rank_list.Clear();
		base.clear();
	}

    /// <summary>
    /// Returns the rank of the last row whose threshold is at or below stats_value. With rows F:0,
    /// E:100, D:200, a value of 150 fails the top check because 150 &lt; 200. The loop then stops
    /// at D, where 150 &lt; 200, and returns the row before it, E. A value of 250 returns D at
    /// once. A value below the first threshold gives F, and so does an empty list.
    /// </summary>
    public DECK_RANK GetStatusRank(int stats_value)
    {
        if(m_arthur_status_rank_list.Count > 0)
        {
            // 最高ランク以上か
            if(stats_value >= m_arthur_status_rank_list[m_arthur_status_rank_list.Count - 1].rank_point) {
                return m_arthur_status_rank_list[m_arthur_status_rank_list.Count - 1].status_rank;
            }

            for(int idx = 0; idx < m_arthur_status_rank_list.Count; ++idx)
            {
                if(stats_value < m_arthur_status_rank_list[idx].rank_point)
                {
                    if(idx != 0)
                    {
                        // 1個前の要素が妥当
                        return m_arthur_status_rank_list[idx - 1].status_rank;
                    }
                    else
                    {
                        return DECK_RANK.F;
                    }
                }
            }
        }

        // 異常
        return DECK_RANK.F;
    }

	//--------------------------------------------------
	// プライベート関数
	//--------------------------------------------------
    //--------------------------------------------------
    // override
    //--------------------------------------------------
    protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ARTHUR_STATUS_RANK_CSV_FILE_PATH, null);
	}


	protected override bool loadCsvData(string file_path, string new_update_ex_date)
	{
		CSV csv = new CSV();

		if (!csv.setData(file_path, ',')) 
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + ARTHUR_STATUS_RANK_CSV_FILE_PATH);
			return false;
		}
		Dbg.LogWarning("Load Csv data !! file_path = " + ARTHUR_STATUS_RANK_CSV_FILE_PATH);

		while (!csv.isLineEnd())
		{
			string key_data = csv.popString("");
			// Rows whose first column is empty or starts with '#' are skipped, but nextLine still
			// advances the cursor past them.
			if ( key_data.CompareTo("") != 0 && key_data[0] != '#' )
			{
                ArthurStatusRankCsvData load_data = new ArthurStatusRankCsvData();

                // ランク
                load_data.status_rank = Global.parseEnum<DECK_RANK>(key_data, DECK_RANK.sizeof_DECK_RANK);
                // 規定値
                load_data.rank_point = csv.popInt(0);

				// Duplicate ranks are kept. Rows stay in file order, which GetStatusRank reads as
				// ascending thresholds.
				m_arthur_status_rank_list.Add(load_data);
			}
			csv.nextLine();
		}

		return true;
	}
}

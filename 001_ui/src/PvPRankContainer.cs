/*
 * Holds the ordered PvP rank table and maps points to ranks. Ranks past the last row are
 * extrapolated using the last row's point step. Loading sets each row's cumulative
 * total_rank_point, and the lookups use those totals. Rows beyond the table are fresh clones, and
 * the table rows themselves are never changed.
 */
using System;

[Serializable]
public class PvPRankCsvData
{
	public int rank;
	public int next_rank_point;
	public int total_rank_point;
	public string rank_name;
	public bool is_last_data;

	public PvPRankCsvData Clone()
	{
		return new PvPRankCsvData()
		{
			rank = this.rank,
			next_rank_point = this.next_rank_point,
			total_rank_point = this.total_rank_point,
			rank_name = this.rank_name,
			is_last_data = this.is_last_data
		};
	}
}

public class PvPRankContainer : DataContainerBase<PvPRankContainer>
{
	private System.Collections.Generic.List<PvPRankCsvData> m_pvp_rank_list = new System.Collections.Generic.List<PvPRankCsvData>();
	private static readonly string CSV_FILE_PATH = "Container/pvp/pvp_rank.csv";

	public override void clear()
	{
		m_pvp_rank_list.Clear();
		base.clear();
	}

	/// <summary>
	/// Scans rows while total_rank_point &lt;= total_point, so it relies on ascending totals. It
	/// returns null if total_point is below the first row's total.
	/// </summary>
	public PvPRankCsvData getRankDataByTotalPoint(int total_point)
	{
		PvPRankCsvData rank_data = null;

		for(int i = 0; i < m_pvp_rank_list.Count; ++i)
		{
			if(m_pvp_rank_list[i].total_rank_point <= total_point)
			{
				rank_data = m_pvp_rank_list[i];
				continue;
			}

			break;
		}
		if(rank_data != null)
		{
			if(rank_data.is_last_data)
			{
				// Past the last row, it adds a rank per full step. For example, last row rank 10,
				// total 900, step 100, and 1150 points give rank 12 with total 1100.
				if(rank_data.total_rank_point + rank_data.next_rank_point <= total_point)
				{
					var last_rank_data = rank_data.Clone();
					last_rank_data.rank = ((total_point - rank_data.total_rank_point) / rank_data.next_rank_point) + rank_data.rank;
					last_rank_data.total_rank_point = ((last_rank_data.rank - rank_data.rank) * rank_data.next_rank_point) + rank_data.total_rank_point;
					rank_data = last_rank_data;
				}
			}
		}

		return rank_data;
	}

	/// <summary>
	/// Ranks below 1 are clamped to 1, and row index rank-1 assumes rows run 1, 2, 3 in order.
	/// </summary>
	public PvPRankCsvData getRankData(int rank)
	{
		if(rank <= 0)
		{
			rank = 1;
		}

		if(m_pvp_rank_list.Count > 0)
		{
			var rank_index = rank - 1;
			if(rank_index < m_pvp_rank_list.Count)
			{
				return m_pvp_rank_list[rank_index];
			}
			else
			{
				var last_rank_data = m_pvp_rank_list[m_pvp_rank_list.Count - 1];
				var next_rank_data = last_rank_data.Clone();
				next_rank_data.rank = rank;
				// For example, last row rank 10, total 900, step 100, and rank 13 give total 1200.
				next_rank_data.total_rank_point = ((rank - last_rank_data.rank) * last_rank_data.next_rank_point) + last_rank_data.total_rank_point;
				next_rank_data.is_last_data = false;
				return next_rank_data;
			}
		}

		return null;
	}

	/// <summary>
	/// Adds rank_point to the current rank's total. It then moves one rank up or down until the
	/// total lies in [total_rank_point, total_rank_point + next_rank_point).
	/// </summary>
	public PvPRankCsvData getRankData(int current_rank, int rank_point)
	{
		var rank_data = getRankData(current_rank);
		if(rank_data != null)
		{
			var tmp_rank_data = rank_data;
			var total_point = (rank_data.total_rank_point + rank_point);

			while(true)
			{
				if(rank_data.total_rank_point + rank_data.next_rank_point <= total_point)
				{
					current_rank += 1;
				}
				else if(total_point < rank_data.total_rank_point)
				{
					current_rank -= 1;
				}
				else
				{
					break;
				}
				tmp_rank_data = getRankData(current_rank);
				// This stops at rank 1 going down, where the clamped lookup returns the same
				// object. Extrapolated ranks are new clones each time, so they never stop here.
				if(rank_data == tmp_rank_data)
				{
					break;
				}
				rank_data = tmp_rank_data;
			}

			return rank_data;
		}

		return null;
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CSV_FILE_PATH);
	}

	protected override bool loadCsvData(string csvdata, string more_data)
	{
		CSV _csv = new CSV();
		if(!_csv.setData(csvdata, ','))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
			return false;
		}

		int _ppt = 0;

		while(!_csv.isLineEnd())
		{
			string data = _csv.popString();

			//コメント
			if(data.CompareTo(string.Empty) != 0 && data[0] != '#')
			{
				PvPRankCsvData _data = new PvPRankCsvData();
				// int.Parse throws on a non-numeric rank cell.
				_data.rank                 = int.Parse(data);
				_data.rank_name            = _csv.popString();
				_data.next_rank_point      = _csv.popInt();
				// Totals accumulate earlier steps. Steps of 100 and 150 give totals of 0 and 100.
				_data.total_rank_point     = _ppt;
				_ppt += _data.next_rank_point;
				m_pvp_rank_list.Add(_data);
			}

			_csv.nextLine();
		}

		// Requires at least one data row.
		m_pvp_rank_list[m_pvp_rank_list.Count - 1].is_last_data = true;

		return true;
	}
}

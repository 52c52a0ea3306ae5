using System;

/// <summary>
/// One row of param_rank.csv: a rank and the stat value it starts at. Filled by
/// ArthurStatusRankContainer.
/// </summary>
[Serializable]
public class ArthurStatusRankCsvData
{
	public DECK_RANK status_rank;	// ランク
	public int       rank_point;	// 規定値
}

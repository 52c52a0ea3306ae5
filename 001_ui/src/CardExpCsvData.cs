using System;

/// <summary>
/// One row of card_lvup_exp.csv, filled by CardExpDataContainer.
/// </summary>
[Serializable]
public class CardExpCsvData
{
	public int		id;			//!< 経験値テーブルID
	public int[]	exp_table;	//!< 各レベルの必要経験値
}

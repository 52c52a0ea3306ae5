/*
 * Loads the sphr evolution price CSV, one row per rarity with four price columns, and answers
 * price lookups by rarity and evolution count.
 */
using System;
using UnityEngine;

[Serializable]
public class SphrEvoPriceCsvData
{
	public int rarity ;
	public int evo1_price ;
	public int evo2_price ;
	public int evo3_price ;
	public int evo4_price ;
}

public class SphrEvoPriceContainer : DataContainerBase<SphrEvoPriceContainer, int, SphrEvoPriceCsvData>
{
	private static readonly string CSV_FILE_PATH = "Container/sphr/sphr_evolution_price.csv" ; //!< 読み込むcsvファイル

	/// <summary>
	/// Returns 0 when the rarity has no row or evo_count is outside 1 to 4. For example, a loaded
	/// rarity with evo_count 3 returns that row's evo3_price.
	/// </summary>
	public int getPrice(int rarity, int evo_count)
	{
		if (m_datacontainer.ContainsKey(rarity))
		{
			switch (evo_count)
			{
				case 1: return m_datacontainer[rarity].evo1_price;
				case 2: return m_datacontainer[rarity].evo2_price;
				case 3: return m_datacontainer[rarity].evo3_price;
				case 4: return m_datacontainer[rarity].evo4_price;
			}
		}

		return 0 ;
	}

	protected override void	prevLoadCsvData()
	{
		this.prevLoadCsvData(CSV_FILE_PATH);
	}

	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		CSV csv = new CSV() ;
		if(!csv.setData(a_csv, ',')){
			Dbg.LogWarning("not found sphr csv data!! file_path=" + CSV_FILE_PATH) ;
			return false;
		}

		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				SphrEvoPriceCsvData data = new SphrEvoPriceCsvData();
				// The first column is a RARITY name, converted to its integer value so that it
				// matches the int rarity passed to getPrice.
				int idx = Global.parseEnum2Int<RARITY>(id);
				data.rarity = idx;
				data.evo1_price = csv.popInt();
				data.evo2_price = csv.popInt();
				data.evo3_price = csv.popInt();
				data.evo4_price = csv.popInt();

				m_datacontainer.Add(idx, data) ;
			}
			csv.nextLine() ;
		}

		return true;
	}
}

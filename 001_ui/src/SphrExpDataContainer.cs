/*
 * Loads the sphr level-up experience CSV, where each row is an id followed by a variable number of
 * per-level experience values, and returns the record for an id. The number of levels in each
 * table comes from the row itself, not from a fixed column count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* ***********************************************************
 * @brief Sphrの強化に使うEXPのCSVデータ
 *************************************************************/
[Serializable]
public class SphrExpCsvData
{
	public int		id;			//!< 強化に使うSphrID
	/// <summary>
	/// The array is as long as the number of kept cells on the row, so different ids can have
	/// tables of different lengths.
	/// </summary>
	public int[]	exp_table;	//!< 各レベルの必要経験値
}

/* ***********************************************************
 * @brief Sphrの強化に使うEXPのコンテナ
 *************************************************************/
public class SphrExpDataContainer : DataContainerBase<SphrExpDataContainer, int, SphrExpCsvData>
{
	private static readonly string SPHR_EXP_CSV_FILE_PATH = "Container/sphr/sphr_lvup_exp.csv"; //!< 読み込むcsvファイル

	/* ***********************************************************
	 * @brief CSVデータを取得する(強化に使うEXP)
	 *************************************************************/
	public SphrExpCsvData getSphrExpCsvData(int sphr_id)
	{
		if (m_datacontainer.ContainsKey(sphr_id))
		{
			return m_datacontainer[sphr_id] ;
		}
		return null ;
	}

	/* ***********************************************************
	 * @brief CSVデータを読み込む前に実行される処理
	 *************************************************************/
	protected override void prevLoadCsvData()
	{
		this.prevLoadCsvData(SPHR_EXP_CSV_FILE_PATH) ;
	}

	/* ***********************************************************
	 * @brief CSVファイルの読み込み
	 *************************************************************/
	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		// csvファイルを見てデータを上げていこう
		CSV csv = new CSV();
		if(!csv.setData(a_csv, ',')){
			Dbg.LogWarning("not found card exp csv data!! file_path" + SPHR_EXP_CSV_FILE_PATH) ;
			return false;
		}

		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#') // 空行, #コメント行は無視
			{
				// 必要データを作る
				SphrExpCsvData data = new SphrExpCsvData();
				int idx = Global.parseInt(id) ;
				data.id = idx ;

				// 経験値テーブルの取得
				List<int> exp_table_list = new List<int>() ;
				// Each pass inspects the current cell with getString and consumes it with exactly
				// one pop, so the loop always advances. Empty cells and cells starting with '#'
				// are dropped individually, and reading continues after them. For example, the row
				// "5,10,,#x,20" gives id 5 with the table {10, 20}.
				while (!csv.isParamEnd())
				{
					if (csv.getString().CompareTo(string.Empty) != 0 && csv.getString()[0] != '#') // 空行, #コメント行は無視
					{
						// CSVからパラメーター取得してぶっこむ
						exp_table_list.Add(csv.popInt()) ;
					}
					else
					{
						csv.popString() ; // 空行, #コメント行はスキップさせたいからpopしておく
					}
				}
				data.exp_table = exp_table_list.ToArray() ;

				// データの登録
				m_datacontainer.Add(idx, data);
			}
			// The inner loop has already consumed the whole row, so this only moves on to the next
			// line.
			csv.nextLine();
        }

        return true;
	}
}

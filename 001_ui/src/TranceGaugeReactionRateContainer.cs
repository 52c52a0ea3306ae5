/*
 * Loads trance gauge reaction rates from a CSV: per reaction type, two sets of rates split into
 * five cost buckets. Rows whose type name does not parse are skipped.
 * getTranceGaugeReactionRateCsvData returns the entry for a type or null.
 */
using System;
using UnityEngine;

//! テンションゲージ反応率CSVデータ
[Serializable]
public class TranceGaugeReactionRateCsvData
{
	// 反応率
	[Serializable]
	public struct RATE {
		public int		cost_rate_one_under;	//!< コストが１以下の反応率
		public int		cost_rate_two;			//!< コスト２の反応率
		public int		cost_rate_three;		//!< コスト３の反応率
		public int		cost_rate_four;			//!< コスト４の反応率
		public int		cost_rate_five_over;	//!< コスト５以上の反応率
	}

	public TRANCE_GAUGE_REACTION_TYPE	reaction_type;			//!< 反応タイプ
	/// <summary>
	/// Two rate sets per type. A row holds ten integers after the type name: the first five fill
	/// rates[0] and the next five fill rates[1], each in bucket order from cost 1 or less up to
	/// cost 5 or more.
	/// </summary>
	public RATE[]						rates = new RATE[2];	//!< 反応率
}

//! テンションゲージ反応率データコンテナ
public class TranceGaugeReactionRateDataContainer
	: DataContainerBase<TranceGaugeReactionRateDataContainer, TRANCE_GAUGE_REACTION_TYPE, TranceGaugeReactionRateCsvData>
{
	private static readonly string TRANCE_GAUGE_REACTION_RATE_DATA_CSV_FILE_PATH = "Container/skill/trance_gauge_reaction_rate.csv";	//!< 読み込むcsvファイル

	/* ***********************************************************
	 * @brief CSVデータを取得する
	 *************************************************************/
	public TranceGaugeReactionRateCsvData getTranceGaugeReactionRateCsvData(TRANCE_GAUGE_REACTION_TYPE type)
	{
		if (m_datacontainer.ContainsKey(type))
		{
			return m_datacontainer[type] ;
		}
		return null ;
	}

	/* ***********************************************************
	 * @brief CSVデータを読み込む前に実行される処理
	 *************************************************************/
	protected override void	prevLoadCsvData()
	{
		//データコンテナではCSVファイル読み込みが終わっていなければ、ここで読み込むか、
		//読み込みフェーズが終わってからデータをパースするように設定できます。今回ここに書かれているのは、ファイル読み込みだけです。
		this.prevLoadCsvData(TRANCE_GAUGE_REACTION_RATE_DATA_CSV_FILE_PATH);
	}

	/* ***********************************************************
	 * @brief CSVファイルの読み込み
	 *************************************************************/
	protected override bool	loadCsvData(string a_csv, string a_filename)
	{
		// csvファイルを見てデータを上げていこう
		CSV csv = new CSV();
		if(!csv.setData(a_csv, ','))
		{
			Dbg.LogWarning("not found trance_gauge_reaction_rate csv data!! file_path=" + TRANCE_GAUGE_REACTION_RATE_DATA_CSV_FILE_PATH);
			return false;
		}

		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				TranceGaugeReactionRateCsvData data = new TranceGaugeReactionRateCsvData();
				// A name that does not parse yields the sizeof sentinel, which marks the row for
				// skipping.
				TRANCE_GAUGE_REACTION_TYPE idx = Global.parseEnum<TRANCE_GAUGE_REACTION_TYPE>( id, TRANCE_GAUGE_REACTION_TYPE.sizeof_TRANCE_GAUGE_REACTION_TYPE );
				data.reaction_type = idx;
				if(data.reaction_type == TRANCE_GAUGE_REACTION_TYPE.sizeof_TRANCE_GAUGE_REACTION_TYPE){
					// continue would bypass the nextLine at the bottom of the loop, so the line is
					// advanced here; otherwise the next pass would read the rest of this row as a
					// new row.
					csv.nextLine();
					continue;
				}

				for(int i=0; i < data.rates.Length; i++){
					data.rates[i].cost_rate_one_under = csv.popInt();
					data.rates[i].cost_rate_two = csv.popInt();
					data.rates[i].cost_rate_three = csv.popInt();
					data.rates[i].cost_rate_four = csv.popInt();
					data.rates[i].cost_rate_five_over = csv.popInt();
				}

				m_datacontainer.Add(idx, data);
			}
			csv.nextLine();
		}

		return true;
	}
}
//EOF

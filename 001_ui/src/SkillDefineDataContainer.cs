/*
 * Loads the burst gauge settings from two CSV files into one BurstGaugeSetData object. The first
 * file fills the gauge limits, the break turn count and the received damage rate, and the second
 * fills the reaction cost rates. Both paths are requested in prevLoadCsvData, and loadCsvData
 * compares the path to decide which fields a buffer fills; callers read the result through the
 * 烈火ゲージの定義 property.
 */
using UnityEngine;

/// <summary>
/// convert_server.rbの#define値を別途定義するデータコンテナクラス
/// </summary>
public class SkillDefineDataContainer : DataContainerBase<SkillDefineDataContainer>
{
	//CSVファイルパス
	private static readonly string BURST_GAUGE_DATA_CSV_FILE_PATH = "Container/skill/burst_gauge.csv";
	private static readonly string BURST_GAUGE_REACTION_RATE_DATA_CSV_FILE_PATH = "Container/skill/burst_gauge_reaction_rate.csv";

	/// <summary>
	/// Both CSV files write into this one object, each into its own fields, so neither load
	/// overwrites the other.
	/// </summary>
	private battle.BurstGaugeSetData		_burstGaugeSetData = new battle.BurstGaugeSetData();		//App/Models/SkillDefine.rb(烈火ゲージの定義)

	public SkillDefineDataContainer() {}

	public override void clear()
	{
		// A new object is made instead of resetting this one, so a reference taken from the
		// property before clear keeps the old values.
		_burstGaugeSetData = new battle.BurstGaugeSetData();
		base.clear();
	}

	public battle.BurstGaugeSetData 烈火ゲージの定義 { get { return _burstGaugeSetData; } }


	protected override void prevLoadCsvData()
	{
		//CSVロードとオリジナルコンテナへの登録処理
		prevLoadCsvData(BURST_GAUGE_DATA_CSV_FILE_PATH, null);
		prevLoadCsvData(BURST_GAUGE_REACTION_RATE_DATA_CSV_FILE_PATH, null);
	}

	protected override bool loadCsvData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();
		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found skill_type csv data!! file_path=" + file_path);
			return false;
		}

		while(!csv_data.isLineEnd()) {
			string sValue = csv_data.popString();
			if(sValue.CompareTo(string.Empty) == 0 || sValue[0] == '#') {
				csv_data.nextLine();
				continue;
			}

			if(file_path.CompareTo(BURST_GAUGE_DATA_CSV_FILE_PATH) == 0) {
				_burstGaugeSetData.burst_gauge_normal_max = Global.parseInt(sValue, 0);
				_burstGaugeSetData.burst_gauge_burst_max = csv_data.popInt(0);
				_burstGaugeSetData.burst_gauge_break_turn = csv_data.popInt(0);
				_burstGaugeSetData.receive_dmg_down_rate = csv_data.popInt(0);
			}
			else if(file_path.CompareTo(BURST_GAUGE_REACTION_RATE_DATA_CSV_FILE_PATH) == 0) {
				_burstGaugeSetData.reaction.cost_rate_one_under = Global.parseInt(sValue, 0);
				_burstGaugeSetData.reaction.cost_rate_two = csv_data.popInt(0);
				_burstGaugeSetData.reaction.cost_rate_three = csv_data.popInt(0);
				_burstGaugeSetData.reaction.cost_rate_four = csv_data.popInt(0);
				_burstGaugeSetData.reaction.cost_rate_five_over = csv_data.popInt(0);
			}

			// Returning inside the loop means only the first row that is not blank and not a # row
			// is read; any later rows in the file are ignored.
			return true;
		}

		return true;
	}
}

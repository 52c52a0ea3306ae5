/*
 * Loads support skill level thresholds, one row per level with the love rate it needs. The rows
 * are kept in file order in a list. That list drives level calculation from a love value and
 * builds the partition table for levels 1 to 3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using battle ;




/* ***********************************************************
 * @brief サポートスキルレベルアップのCSVデータ
 *************************************************************/
[Serializable]
public class SupportSkillLvupCsvData
{
	public int lv;
	public int love_rate;
}

/* ***********************************************************
 * @brief サポートスキルレベルアップのコンテナ
 *************************************************************/
public class SupportSkillLvupDataContainer : DataContainerBase<SupportSkillLvupDataContainer>
{
	private static readonly string SUPPORT_SKILL_LVUP_DATA_CSV_FILE_PATH = "Container/skill/support_skill_lvup.csv";	//!< 読み込むcsvファイル

	public List<SupportSkillLvupCsvData> lvup_datacontainer
	{
		get { return m_lvup_datacontainer; }
	}

	/* ***********************************************************
	 * @brief CSVデータを取得する
	 *************************************************************/
	public SupportSkillLvupCsvData getSupportSkillLvupCsvData(int lv)
	{
		// Returns the first row whose lv matches. When there is none, it returns a new object with
		// lv and love_rate at 0 instead of null.
		SupportSkillLvupCsvData lvup_data = m_lvup_datacontainer.Find(delegate (SupportSkillLvupCsvData data) { return data.lv == lv; });
		if( null != lvup_data ) {
			return lvup_data;
		}
		return new SupportSkillLvupCsvData();
	}

	/* ***********************************************************
	 * @brief LVUP区分データを生成して返却
	 *************************************************************/
	public bool createSupportSkillLvupPartitionData(out SupportSkillLvupPartitionData partition)
	{
		partition = new SupportSkillLvupPartitionData();

		// 各lvUPに必要な好感度を取得して
		// lvUP区分テーブルを生成する
		for( int lv = 1; lv <= 3; ++lv )
		{
			SupportSkillLvupCsvData csv_data = getSupportSkillLvupCsvData(lv);
			if( null == csv_data ) {
				continue;
			}
			switch(lv) {
				case 1:
					partition.lv_one_need_love_rate = csv_data.love_rate;
					break;
				case 2:
					partition.lv_two_need_love_rate = csv_data.love_rate;
					break;
				case 3:
					partition.lv_three_need_love_rate = csv_data.love_rate;
					break;
			}
		}
		return true;
	}

	//! サポートスキルレベル取得
	public int	GetSupportSkillLV( int love_value )
	{
		int ret_lv = 0;
		for( int i = 0; i < this.lvup_datacontainer.Count; ++i ) {
			if( this.lvup_datacontainer[i].love_rate > love_value ) {
				break;
			}
			++ret_lv;
		}
		return ret_lv;
	}


	/// <summary>
	/// Holds rows in file order. They are not stored in the base container, and clear empties this
	/// list as well.
	/// </summary>
	private List<SupportSkillLvupCsvData> m_lvup_datacontainer = new List<SupportSkillLvupCsvData>();

	public override void clear()
	{
		this.m_lvup_datacontainer.Clear();

		base.clear();
	}

	/* ***********************************************************
	 * @brief CSVデータを読み込む前に実行される処理
	 *************************************************************/
	protected override void	prevLoadCsvData()
	{
		//データコンテナではCSVファイル読み込みが終わっていなければ、ここで読み込むか、
		//読み込みフェーズが終わってからデータをパースするように設定できます。今回ここに書かれているのは、ファイル読み込みだけです。
		this.prevLoadCsvData(SUPPORT_SKILL_LVUP_DATA_CSV_FILE_PATH);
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
			Dbg.LogWarning("not found support_skill_lvup csv data!! file_path=" + SUPPORT_SKILL_LVUP_DATA_CSV_FILE_PATH);
			return false;
		}

		while(!csv.isLineEnd()) {
			string id = csv.popString();
			if (id.CompareTo(string.Empty) != 0 && id[0] != '#')
			{
				SupportSkillLvupCsvData data = new SupportSkillLvupCsvData();
				// A level cell that fails to parse is read with -1 passed to parseInt.
				int idx = Global.parseInt(id, -1);
				data.lv = idx;
				data.love_rate = csv.popInt();

				m_lvup_datacontainer.Add(data);
			}
			csv.nextLine();
        }

        return true;
	}
}
//EOF

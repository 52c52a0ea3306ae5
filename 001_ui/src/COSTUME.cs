/*
 * Loads the costume table from CSV into a list and looks costumes up by numeric id. Each row
 * becomes one CostumeCsvData, appended in file order. clear empties the list before the base class
 * resets its initialized flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



[Serializable]
public class CostumeCsvData
{
	public string name;
	public int id;
	public int pict_id;
	public int item_pict_id;
	public int model_id;
	public int voice_id;
}

/**
* @brief コスチューム管理クラス 
*/
public class CostumeContainer : DataContainerBase<CostumeContainer>
{
	/// <summary>CSVファイルのパス</summary>
	private static readonly string CSV_FILE_PATH = "Container/avatar/costume.csv";

	/// <summary>コスチューム情報を保持するリスト</summary>
	private List<CostumeCsvData> m_costume_datacontainer = new List<CostumeCsvData>();

	/// <summary>コスチューム情報のリスト</summary>
	public List<CostumeCsvData> costume_list {
		// Returns the container's own list, so any change a caller makes alters the loaded data.
		get{ return m_costume_datacontainer; }
	}

	/// <summary> 
	///コスチューム情報を取得
	/// @param ID
	/// @return data
	/// </summary>
	public CostumeCsvData getData( int ID )
	{
		int t_id = ID;
		// Linear search. When ids repeat, the first row in file order wins, and a missing id gives
		// null.
		return m_costume_datacontainer.Find((o) => { return o.id == t_id; });
	}

	/**
	* @brief 破棄.
	*/
	public override void clear()
	{
		m_costume_datacontainer.Clear();

		base.clear();
	}

	/**
	* @brief CSVロード直前.
	*/
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData( CSV_FILE_PATH );
	}

	/**
	* @brief CSVロード処理.
	*/
	protected override bool loadCsvData(string p_text, string p_file_path)
	{


		// コスチュームのCSVをロード
		CSV csv = new CSV();
		if( csv.setData( p_text , ',' ) == false ){
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH );
			return false;
		}

		// 全行.
		while( csv.isLineEnd() == false ){

			// 未追加.
			string parse_name = csv.popString(string.Empty);
			// Rows with an empty first column, or one starting with '#', are skipped, but nextLine
			// below still runs for them so the loop keeps moving.
			if( parse_name.CompareTo(string.Empty) != 0 && parse_name[0] != '#') {

				// リストに追加.
				CostumeCsvData charc = new CostumeCsvData();

				// Column order is id, name, picture id, item picture id, model id, voice id. An id
				// that does not parse becomes 0.
				charc.id = Global.parseInt(parse_name, 0);
				charc.name = csv.popString(string.Empty);
				charc.pict_id = csv.popInt(0);
				charc.item_pict_id = csv.popInt(0);
				charc.model_id = csv.popInt(0);
				charc.voice_id = csv.popInt(0);


				m_costume_datacontainer.Add(charc);

			}
			csv.nextLine();
		}


		return true;
	}

}

/*
 * Reads the PvP field table into records keyed by field id, each pairing a field with a map id and
 * a BGM id. The lookup returns null for unknown ids.
 */
using UnityEngine;

[System.Serializable]
public class PvPFieldCsvData
{
	public int id;
	public int map_id;
	public int bgm_id;
};

public class PvPFieldContainer : DataContainerBase<PvPFieldContainer, int, PvPFieldCsvData>
{
	private static readonly string CSV_FILE_PATH = "Container/pvp/pvp_field.csv";

	public PvPFieldCsvData getData(int field_id)
	{
		if(m_datacontainer.ContainsKey(field_id))return m_datacontainer[field_id];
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

		while(!_csv.isLineEnd())
		{
			string data = _csv.popString();

			//コメント
			if(data.CompareTo(string.Empty) != 0 && data[0] != '#')
			{
				PvPFieldCsvData _data = new PvPFieldCsvData();
				// The first cell is the id. Blank rows and rows starting with '#' are skipped
				// before this point.
				int id = Global.parseInt(data);
				_data.id      = id;
				// The map id and BGM id follow in that fixed column order.
				_data.map_id = _csv.popInt();
				_data.bgm_id = _csv.popInt();
				m_datacontainer.Add(id, _data);
			}

			_csv.nextLine();
		}

		return true;
	}
}

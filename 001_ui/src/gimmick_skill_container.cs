/*
 * Groups team-battle gimmick icon rows by a rank id: every CSV row with the same first column
 * appends one GimmickCsvData to the same GimmickSkillCsvData. Each group starts with a default
 * entry added by its constructor. GimmickSkillCsvData.getData returns the first entry of a
 * requested gimmick type. GimmickSkillContainer.getData returns null for an unknown rank id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GimmickCsvData
{
	public int  uniq_id;
	public int	gimmick_type;
	public int	pict_id;
	public string name = string.Empty;
	public string description = string.Empty;
}

[Serializable]
public class GimmickSkillCsvData
{
	public int id;
	public List<GimmickCsvData> icon_data_list = new List<GimmickCsvData>();

	/// <summary>
	/// Every new group already holds one entry (uniq_id 0, type 6, empty texts, pict 0) before any
	/// CSV row is appended.
	/// </summary>
	public GimmickSkillCsvData()
	{
		//最初はギミック無し
		addIconData(0, 6, string.Empty, string.Empty, 0);
	}

	public void addIconData(int uniqID, int type, string name, string desc, int pictID)
	{
		GimmickCsvData container = new GimmickCsvData
		{
			uniq_id = uniqID,
			gimmick_type = type,
			name = name,
			description = desc,
			pict_id = pictID
		};
		icon_data_list.Add(container);
	}

	public GimmickCsvData getData(int gimmickType)
    {
		// List.Find returns the first match in insertion order, so the constructor's type-6 entry
		// wins over any later row of type 6. A type that is absent yields null.
		return icon_data_list.Find(x => x.gimmick_type == gimmickType);
	}
}

public class GimmickSkillContainer : DataContainerBase<GimmickSkillContainer, int, GimmickSkillCsvData>
{

	//======================================================================
	// Constants
	//======================================================================
	private static readonly string CSV_FILE_PATH = "Container/race/teambattle_gimmick.csv";

	//======================================================================
	// Access
	//======================================================================
	public GimmickSkillCsvData
		getData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
			return m_datacontainer[id];
		return null;
	}

	//----------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CSV_FILE_PATH);
	}

	//----------------------------------------------------------------------
	protected override bool loadCsvData(string fileName, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(fileName, ','))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
			return false;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();
			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				int rank_id              = int.Parse(sz_row);
				// Looks the rank up first, so repeated rank ids extend one group instead of adding
				// a second key.
				GimmickSkillCsvData data = getData(rank_id);
				if(data == null)
                {
					data    = new GimmickSkillCsvData();
					data.id = rank_id;
					m_datacontainer.Add(rank_id, data);
				}

				int uniqID         = csv.popInt();
				// The type column holds a TEAMBATTLE_GIMMICK_TYPE name, and Enum.Parse throws on a
				// name it does not know.
				int gimmickType    = (int)Enum.Parse(typeof(TEAMBATTLE_GIMMICK_TYPE), csv.popString());
				string name        = csv.popString();
				string desc        = csv.popString();
				int pictID         = csv.popInt();
				data.addIconData(uniqID, gimmickType, name, desc, pictID);
			}
			csv.nextLine();
		} // while

		return true;
	}
}

/*
 * Loads field_gimmick.csv into a table keyed by the first column, and getData looks an entry up by
 * that id, returning null when it is absent. The base class drives loading: prevLoadCsvData names
 * the file, and loadCsvData parses it row by row.
 */
using System;

public class FieldGimmickContainer : DataContainerBase<FieldGimmickContainer, int, FieldGimmickCsvData>
{

	//======================================================================
	// Constants
	//======================================================================
	private static readonly string CSV_FILE_PATH = "Container/skill/field_gimmick.csv";

	//======================================================================
	// Access
	//======================================================================
	public FieldGimmickCsvData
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
		// A file that cannot be read stops the load with false before any row is added.
		if (!csv.setData(fileName, ','))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
			return false;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();
			// Rows whose first cell is empty or starts with '#' are skipped as blanks or comments.
			// int.Parse below throws on a non-numeric id.
			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				FieldGimmickCsvData container = new FieldGimmickCsvData();

				int uid = int.Parse(sz_row);

				container.id = uid;
				container.skill_id = csv.popInt();
				container.skill_lv = csv.popInt();
				container.turn = csv.popInt();
				container.period = csv.popInt();
				m_datacontainer.Add(uid, container);
			}
			csv.nextLine();
		} // while

		return true;
	}
}

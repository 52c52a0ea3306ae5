/*
 * Loads navi.csv into a table of NaviCsvData keyed by navi id. Each row gives a name, picture ids,
 * a folder name and a background id in a fixed column order. initialize flags the container for
 * download before the base class initializes, and getNaviCsvData logs a warning and returns null
 * for an unknown id.
 */
using System;

public class NaviDataContainer : DataContainerBase<NaviDataContainer, int, NaviCsvData>
{
	//======================================================================
	// Constants
	//======================================================================
	private static readonly string NAVI_CSV_FILE_PATH = "Container/navi/navi.csv";

	//======================================================================
	public override bool initialize(Action<bool> onInitialize = null)
	{
		m_need_download = true;
		return base.initialize(onInitialize);
	}

	//======================================================================
	// Access
	//======================================================================
	public NaviCsvData
		getNaviCsvData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
			return m_datacontainer[id];
		Dbg.LogWarning("Not Found NaviID!! " + id);
		return null;
	}

	//----------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NAVI_CSV_FILE_PATH);
	}

	//----------------------------------------------------------------------
	protected override bool loadCsvData(string file_path, string path)
	{
		CSV csv = new CSV();
		// A missing file ends loading with false before any row is added.
		if (!csv.setData(file_path, ','))
		{
			Dbg.LogWarning("not found navi csv data!! file_path" + NAVI_CSV_FILE_PATH);
			return false;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			// Blank first cells and '#' comment rows are skipped. Every other row must supply all
			// five columns after the id, read strictly in the order below.
			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{

				NaviCsvData container = new NaviCsvData();
				int id = Global.parseInt(sz_row);
				container.id = id;
				container.name = csv.popString();
				container.pict_id = csv.popInt();
				container.item_pict_id = csv.popInt();
				container.folder_name = csv.popString();
				container.background_id = csv.popInt();

				m_datacontainer.Add(id, container);
			}
			csv.nextLine();
		} // while

		return true;
	}
};

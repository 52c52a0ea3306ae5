/*
 * Reads navi_time_message.csv into a flat list of time windows, each with a motion name and
 * number, exposed through navi_time_message_list. Times are stored as minutes since midnight.
 * clear empties the list before the base class clears its own state.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NaviTimeMessageCsvData
{
	public int start_time;
	public int end_time;
	public string motion_name;
	public int motion_number;
}

public class NaviTimeMessageDataContainer : DataContainerBase<NaviTimeMessageDataContainer>
{
	//======================================================================
	// Constants
	//======================================================================
	private static readonly string CSV_FILE_PATH = "Container/navi/navi_time_message.csv";

	//======================================================================
	// Fields
	//======================================================================
	private List<NaviTimeMessageCsvData> m_navi_time_message_list = new List<NaviTimeMessageCsvData>();
	/// <summary>
	/// Returns the live list, so callers see rows added by a later load and the emptying done by
	/// clear.
	/// </summary>
	public List<NaviTimeMessageCsvData> navi_time_message_list { get { return m_navi_time_message_list; } }

	//----------------------------------------------------------------------
	public override void clear()
	{
		m_navi_time_message_list.Clear();
		base.clear();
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
			Dbg.LogWarning("not found navi time message csv data!! file_path" + CSV_FILE_PATH);
			return false;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();
			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				DateTime start_time = new DateTime();
				DateTime end_time = new DateTime();
				// If the start time fails to parse, the row is skipped without reading the end
				// column. If the end time fails, the row is skipped too. Only hour and minute are
				// kept, so any date part is dropped.
				if (DateTime.TryParse(sz_row, out start_time) && DateTime.TryParse(csv.popString(), out end_time))
				{
					NaviTimeMessageCsvData container = new NaviTimeMessageCsvData();
					// For example, 09:30 becomes 9*60+30 = 570, and 23:59 becomes 1439.
					container.start_time = start_time.Hour * 60 + start_time.Minute;
					container.end_time = end_time.Hour * 60 + end_time.Minute;
					container.motion_name = csv.popString();
					container.motion_number = csv.popInt();
					m_navi_time_message_list.Add(container);
				}
			}
			csv.nextLine();
		} // while

		return true;
	}
}

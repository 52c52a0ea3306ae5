/*
 * Loads navi_window_motion.csv into one NaviWindowMotionData per navi id, each holding one motion
 * group and index per MotionType. The loader sizes motion_infos from the number of MotionType
 * values, and GetMotionInfo indexes it by the enum's integer value. The CSV column pairs must
 * therefore follow the enum's declaration order.
 */
using System;
using System.Linq;

[Serializable]
public class NaviWindowMotionData
{
	public enum MotionType
	{
		BeginnerLoginBonus,
		DailyLoginBonus,
		TotalLoginBonus,
		OrderQuest,
		ClearQuest,
	}

	[Serializable]
	public class MotionInfo
	{
		public string motion_group;
		public int motion_idx;
	}

	public int navi_id;
	public MotionInfo[] motion_infos;

	/// <summary>
	/// Indexes by enum value: OrderQuest (3) reads motion_infos[3]. This relies on the enum values
	/// running from 0 upward with no gaps.
	/// </summary>
	public MotionInfo GetMotionInfo(MotionType type) => motion_infos[(int)type];
}

public class NaviWindowMotionContainer : DataContainerBase<NaviWindowMotionContainer, int, NaviWindowMotionData>
{
	//======================================================================
	// Constants
	//======================================================================
	private static readonly string NAVI_WINDOW_MOTION_CSV_FILE_PATH = "Container/navi/navi_window_motion.csv";

	//======================================================================
	public override bool initialize(Action<bool> onInitialize = null)
	{
		// The download flag is set before base initialization runs.
		m_need_download = true;
		return base.initialize(onInitialize);
	}

	//======================================================================
	// Access
	//======================================================================
	public NaviWindowMotionData
		getNaviWindowMotionData(int id)
	{
		// Unknown ids return null without a warning.
		if (m_datacontainer.ContainsKey(id))
			return m_datacontainer[id];
		return null;
	}

	//----------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NAVI_WINDOW_MOTION_CSV_FILE_PATH);
	}

	//----------------------------------------------------------------------
	protected override bool loadCsvData(string file_path, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(file_path, ','))
		{
			Dbg.LogWarning("not found navi window motion csv data!! file_path" + NAVI_WINDOW_MOTION_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{

				NaviWindowMotionData container = new NaviWindowMotionData();
				int id = Global.parseInt(sz_row);
				container.navi_id = id;
				// Five MotionType values give five (group, index) pairs, so a row has ten cells
				// after the id, read as a string then an int for each pair.
				container.motion_infos = new NaviWindowMotionData.MotionInfo[Enum.GetValues(typeof(NaviWindowMotionData.MotionType)).Length];
				foreach (var i in Enumerable.Range(0, container.motion_infos.Length))
				{
					container.motion_infos[i] = new NaviWindowMotionData.MotionInfo();
					container.motion_infos[i].motion_group = csv.popString();
					container.motion_infos[i].motion_idx = csv.popInt();
				}

				m_datacontainer.Add(id, container);
			}
			csv.nextLine();
		} // while

		return true;
	}
}

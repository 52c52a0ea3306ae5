/*
 * Holds navi comment rows keyed by comment id. Each row carries a variable number of (text, voice
 * id, script name) triples, one per navi. The three accessors look a row up by comment id and then
 * pick the triple at position naviID, so naviID 2 reads the third triple. initialize sets
 * m_need_download before handing off to the base class, and loading goes through prevLoadCsvData
 * and loadCsvData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NaviCommentDataContainer : DataContainerBase<NaviCommentDataContainer, int, NaviCommentCsvData>
{
	//======================================================================
	// Constants
	//======================================================================
	private static readonly string NAVI_COMMENT_CSV_FILE_PATH = "Container/navi/navi_comment_cl.csv";
	//======================================================================
	public override bool initialize(Action<bool> onInitialize = null)
	{
		// Set before base.initialize, so the flag is already in place when the base initialization
		// runs.
		m_need_download = true;
		return base.initialize(onInitialize);
	}

	//======================================================================
	// Access
	//======================================================================
	public NaviCommentCsvData
		getNaviCommentCsvData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
			return m_datacontainer[id];
		Dbg.LogWarning("Not Found NaviCommentID!! " + id);
		return null;
	}
	//----------------------------------------------------------------------
	public string
		getCommentText(int naviID, int comment_id)
	{
		// A missing comment id logs a warning here and another inside getNaviCommentCsvData, then
		// yields null. In the same cases getCommentVoiceID yields 0 and getScriptName yields null.
		NaviCommentCsvData comment_datum = getNaviCommentCsvData(comment_id);
		if (comment_datum == null)
		{
			Dbg.LogWarning("Not Found NaviCommentID!! " + comment_id);
			return null;
		}
		// naviID counts triples in the row. A row with 3 triples accepts naviID 0 to 2, and any
		// value of 3 or above returns null.
		if (naviID >= comment_datum.comments.Length)
		{
			Dbg.LogWarning("Not Found NaviID!! " + naviID);
			return null;
		}
		return comment_datum.comments[naviID].text;
	}
	//----------------------------------------------------------------------
	public int
		getCommentVoiceID(int naviID, int comment_id)
	{
		NaviCommentCsvData comment_datum = getNaviCommentCsvData(comment_id);
		if (comment_datum == null)
		{
			Dbg.LogWarning("Not Found NaviCommentID!! " + comment_id);
			return 0;
		}
		if (naviID >= comment_datum.comments.Length)
		{
			Dbg.LogWarning("Not Found NaviID!! " + naviID);
			return 0;
		}
		return comment_datum.comments[naviID].voice_id;
	}
	//----------------------------------------------------------------------
	public string
		getScriptName(int naviID, int comment_id)
	{
		NaviCommentCsvData comment_datum = getNaviCommentCsvData(comment_id);
		if (comment_datum == null)
		{
			Dbg.LogWarning("Not Found NaviCommentID!! " + comment_id);
			return null;
		}
		if (naviID >= comment_datum.comments.Length)
		{
			Dbg.LogWarning("Not Found NaviID!! " + naviID);
			return null;
		}
		return comment_datum.comments[naviID].script_name;
	}
	//----------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NAVI_COMMENT_CSV_FILE_PATH);
	}
	//----------------------------------------------------------------------
	protected override bool loadCsvData(string file_path, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(file_path, ','))
		{
			Dbg.LogWarning("not found navi csv data!! file_path" + NAVI_COMMENT_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{ 

				NaviCommentCsvData container = new NaviCommentCsvData();
				int id = Global.parseInt(sz_row);
				container.id = id;
				List<NaviCommentCsvData.COMMENT> comment_list = new List<NaviCommentCsvData.COMMENT>();
				// Reads triples until the row runs out of cells, so rows may differ in how many
				// navis they cover. Each triple consumes exactly three cells, in text, voice,
				// script order.
				while (!csv.isParamEnd())
				{
					NaviCommentCsvData.COMMENT comment = new NaviCommentCsvData.COMMENT();
					comment.text = csv.popString();
					comment.voice_id = csv.popInt();
					comment.script_name = csv.popString();
					comment_list.Add(comment);
				}
				container.comments = comment_list.ToArray();
				m_datacontainer.Add(id, container);
			}
			csv.nextLine();
		} // while

		return true;
	}
};

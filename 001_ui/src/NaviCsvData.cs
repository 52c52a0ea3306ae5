using System;

/// <summary>
/// One row of navi.csv, filled by NaviDataContainer.
/// </summary>
[Serializable]
public class NaviCsvData
{
	public int    id;
	public string name;
	public int    pict_id;
	public int    item_pict_id;
	public string folder_name;
	public int    background_id;

	/// <summary>
	/// This navi's text for the comment; null when the comment or the navi is not in the table.
	/// </summary>
	public string GetCommentText( NaviCommentCsvData.COMMENT_TYPE type )
	{
		return TSingleton<NaviCommentDataContainer>.instance.getCommentText( id, (int)type );
	}

	/// <summary>
	/// This navi's voice id for the comment; 0 when the comment or the navi is not in the table.
	/// </summary>
	public int GetCommentVoiceID( NaviCommentCsvData.COMMENT_TYPE type )
	{
		return TSingleton<NaviCommentDataContainer>.instance.getCommentVoiceID( id, (int)type );
	}
}

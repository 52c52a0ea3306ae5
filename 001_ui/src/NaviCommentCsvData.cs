using System;

/// <summary>
/// One row of navi_comment_cl.csv: for one comment id, the comment of every navi, indexed by navi
/// id. Filled by NaviCommentDataContainer.
/// </summary>
[Serializable]
public class NaviCommentCsvData
{
	/// <summary>
	/// Comment ids (the first column of navi_comment_cl.csv) that the screens ask for by name.
	/// </summary>
	public enum COMMENT_TYPE
	{
		LV_UP = 1,
		STORY_WAIT,
		AP_ITEM_USE,
		BP_ITEM_USE,
		AP_WAIT,
		BP_CRYSTAL_USE,
		BP_CRYSTAL_BUY,
	}

	/// <summary>
	/// One navi's comment: the text, the voice id and the script run with it.
	/// </summary>
	[Serializable]
	public class COMMENT
	{
		public string text;
		public int    voice_id;
		public string script_name;
	}

	public int       id;
	public COMMENT[] comments;
}

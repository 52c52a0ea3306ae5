//=============================================================================
// 告知ポップアップの出現位置
//-----------------------------------------------------------------------------
public enum POPUP_LOCATION_TYPE
{
	/// <summary>
	/// NULL takes 0, so the real locations run from 1 to 5.
	/// </summary>
	NULL,
	HOME,
	GACHA,
	MISSION,
	WORLDMAP,
	WORLDMAP_STAGE_SELECT,

	/// <summary>
	/// Equals 6, the number of entries above, counting NULL.
	/// </summary>
	sizeof_POPUP_LOCATION_TYPE
}


//=============================================================================
// 告知ポップアップのトリガータイプ
//-----------------------------------------------------------------------------
public enum POPUP_TRIGGER_TYPE
{
	/// <summary>
	/// Unlike the location enum, this one has no NULL entry, so HOME is 0.
	/// </summary>
	HOME,
	TEAMBATTLE_CLEAR,
	TEAMBATTLE_FAIL,
	GACHA_PLAY,
	MISSION_REWARD,
	WORLDMAP,
	WORLDMAP_STAGE_SELECT,

	/// <summary>
	/// Equals 7, the count of trigger entries above.
	/// </summary>
	sizeof_POPUP_TRIGGER_TYPE
}


//=============================================================================
// ポップアップの種類
//-----------------------------------------------------------------------------
public enum POPUP_TYPE
{
	ITEM_SHOP,
	CRYSTAL_SHOP,
	GACHA,
	WEB_VIEW,
	MISSION,
	QUEST,
	PRESENT,
	INFOMATION,

	/// <summary>
	/// Equals 8, the count of popup kinds above.
	/// </summary>
	sizeof_POPUP_TYPE
}

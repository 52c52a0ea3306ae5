/// <summary>
/// Sub ids (second argument of StrTable.getString) and item ids (third) of string table rows the game names.
/// </summary>
public static class Definitions
{
	public const int MAIN_STR_INDEX_ARTHUR_NAME = 0;	// アーサー名 (StrTable.MAIN_ID.ARTHUR)
}

public static class STR_GROUP
{
	public const int SYSTEM_ORB = 1;	// StrTable.MAIN_ID.SYSTEM
}

public static class STR_INDEX
{
	public const int SYSTEM_ORB_GACHA_2 = 2;	// STR_GROUP.SYSTEM_ORB
}

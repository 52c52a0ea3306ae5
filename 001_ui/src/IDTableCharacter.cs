/// <summary>
/// ID table of the character pictures: the topic numbers (second part of a character picture's
/// path, "chr{size}/{topic}/...") that TextureMgr.loadCharIconAsync and ArthurImage take.
/// </summary>
public static class IDTableCharacter
{
	public static class INDEXES
	{
		// 大アイコン (the topic every arthur picture is loaded with).
		public const int ICON_L = 30;
	}
}

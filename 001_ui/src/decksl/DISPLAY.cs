namespace decksl {
/*
 * DISPLAY
 */
public enum DISPLAY : int
{
	/** デッキ表示 */
	Deck,
	/** サポートデッキ表示 */
	Support,
	/** 輝晶器表示 */
	Sphere,
	/** 相棒デッキ表示 */
	Buddy,
	/// <summary>
	/// Count of display kinds (4) because it is declared last.
	/// </summary>
	sizeof_DISPLAY,
};
}

/// <summary>
/// Battle constants. DECK_PRM_IDX indexes the deck parameter array from DeckUtility.GetDeckParam
/// (HP, ATK, INT, MND in that order).
/// </summary>
public static class BATTLE_CONST
{
	public static class DECK_PRM_IDX
	{
		public const int HP = 0;
		public const int ATK = 1;
		public const int INT = 2;
		public const int MND = 3;
	}
}

public enum PAY_TYPE
{
	/// <summary>
	/// Numbers are explicit, so a new kind needs an unused one, such as 8.
	/// </summary>
	NULL = 0,		// なし
	GOLD = 1,		// ゴールド
	FP = 2,			// FP
	COIN = 3,		// コイン
	ITEM = 4,		// アイテム
	FREE = 5,		// 無償
	SECURE_COIN = 6,// 無償コイン
	CARD = 7,		// カード
}

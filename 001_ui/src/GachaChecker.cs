/// <summary>
/// ガチャを実行できるかの判定.
/// </summary>
public static class GachaChecker
{
	/// <summary>
	/// What is missing to play: a crystal shortage can be bought off, the others close the check
	/// window.
	/// </summary>
	public enum ErrorType
	{
		None,			// 実行可能.
		Crystal,		// クリスタル不足.
		FriendPoint,	// FP不足.
		Item,			// アイテム不足.
	}

	/// <summary>
	/// Whether the player holds the price of one play in the gacha's currency. Free plays always
	/// pass.
	/// </summary>
	public static ErrorType IsGachaPlayPossible(proto.GachaInfo gachaInfo)
	{
		if (gachaInfo == null || gachaInfo.price <= 0)
		{
			return ErrorType.None;
		}

		if (GachaCalculator.GetPossessionNumFromPayType(gachaInfo) >= gachaInfo.price)
		{
			return ErrorType.None;
		}

		switch (gachaInfo.pay_type)
		{
			case PAY_TYPE.COIN:
			case PAY_TYPE.SECURE_COIN:
				return ErrorType.Crystal;
			case PAY_TYPE.FP:
				return ErrorType.FriendPoint;
			case PAY_TYPE.ITEM:
				return ErrorType.Item;
			default:
				return ErrorType.None;
		}
	}
}

/// <summary>
/// ガチャに関する計算をまとめたクラス
/// </summary>
public static class GachaCalculator
{
	//何セットまで実行可能か(プレイ回数制限、通貨がオーバーフローしない範囲での計算)
	public static int PossibleExecutionNum(proto.GachaInfo gachaInfo, int possessionNum)
	{
		// Starts from the bound set by held currency and remaining plays, then applies caps that
		// depend on the gacha type.
		int possible_num = NoLimitPossibleExecutionNum(gachaInfo, possessionNum);
		GACHA_TYPE gacha_type = (GACHA_TYPE)gachaInfo.gacha_type;
		switch (gacha_type)
		{
			case GACHA_TYPE.PICKUP:
				// Only PICKUP gachas are further capped at card_num_max; every other type keeps
				// the bound from NoLimitPossibleExecutionNum.
				if (possible_num > gachaInfo.card_num_max)
				{
					possible_num = gachaInfo.card_num_max;
				}
				break;
		}
		// When card_num equals card_num_max the result is forced to 1, replacing any earlier
		// value, including a 0 caused by too little currency.
		if (gachaInfo.card_num == gachaInfo.card_num_max)
		{
			possible_num = 1;
		}
		return possible_num;
	}


	//何セットまで実行可能か(プレイ回数制限、通貨がオーバーフローしない範囲での計算)
	public static int PossibleExecutionNum(proto.GachaInfo gachaInfo)
	{
		// Reads how much the player holds of the currency this gacha is paid with.
		int possessionNum = GetPossessionNumFromPayType(gachaInfo);
		return PossibleExecutionNum(gachaInfo, possessionNum);
	}

	//何セットまで実行可能か(プレイ回数制限の範囲内での計算)
	public static int NoLimitPossibleExecutionNum(proto.GachaInfo gachaInfo, int possessionNum)
	{
		// A non-positive holding gives 0 sets, and the zero-price check keeps the division below
		// from dividing by zero.
		if (possessionNum <= 0)
		{
			return 0;
		}

		if (gachaInfo.price == 0)
		{
			return 0;
		}

		// Integer division rounds down: holding 250 at a price of 100 gives 2 sets.
		int result = possessionNum / gachaInfo.price;

		// A play_count_max of 0 means no play limit; otherwise, with a max of 5 and 3 plays used,
		// 2 remain and the result is capped at 2.
		if (gachaInfo.play_count_max != 0)
		{
			int playCountLeft = gachaInfo.play_count_max - gachaInfo.play_count;

			if (playCountLeft < result)
			{
				result = playCountLeft;
			}
		}

		return result;
	}

	//何セットまで実行可能か(プレイ回数制限の範囲内での計算)
	public static int NoLimitPossibleExecutionNum(proto.GachaInfo gachaInfo)
	{
		return NoLimitPossibleExecutionNum(gachaInfo, GetPossessionNumFromPayType(gachaInfo));
	}

	public static int GetPossessionNumFromPayType(proto.GachaInfo gachaInfo)
	{
		// An unknown pay type counts as 0 held, so callers report 0 sets. COIN reads TotalCoin,
		// while SECURE_COIN reads only user_info.coin.
		switch (gachaInfo.pay_type)
		{
			case PAY_TYPE.FP:
				return TSingleton<GameMgr>.Instance.user_info.fp;
			case PAY_TYPE.COIN:
				return TSingleton<GameMgr>.Instance.TotalCoin;
			case PAY_TYPE.ITEM:
				return TSingleton<ItemCache>.Instance.GetHaveItemNumFromID(gachaInfo.pay_typeid);
			case PAY_TYPE.SECURE_COIN:
				return TSingleton<GameMgr>.Instance.user_info.coin;
			default:
				return 0;
		}
	}
}

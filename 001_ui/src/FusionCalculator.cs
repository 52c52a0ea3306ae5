/// <summary>
/// Computes the figures shown during fusion. These are the summed material experience, the
/// experience fusion price as the base card's per-material price times the material count, the
/// evolution price read from the evolution CSV, and the growth between two card states as a
/// percentage of a level. Card IDs are resolved through CardMgr.
/// </summary>
public static class FusionCalculator
{
    /// <summary>
    /// 加算経験値を計算して返す.
    /// </summary>
    /// <param name="materialUniqIDs">素材カードのuniqID配列.</param>
    /// <returns>素材カードから得られる加算経験値の合計.</returns>
    public static int CalcAddExp(long[] materialUniqIDs)
    {
        // A null array gives 0. Every ID in a non-null array is looked up and its add_exp is
        // added.
        if (materialUniqIDs == null) {
            return 0;
        }

        CardMgr cardMgr = TSingleton<CardMgr>.Instance;
        int ret = 0;
        foreach (long uniqID in materialUniqIDs) {
            proto.CardInfo material_card = cardMgr.GetCardInfoFromUniqID(uniqID);
			ret += material_card.add_exp;
        }

        return ret;
    }

    /// <summary>
    /// 加算経験値を計算して返す.
    /// </summary>
    /// <param name="cardInfos">素材カード情報の配列.</param>
    /// <returns>素材カードから得られる加算経験値の合計.</returns>
    public static int CalcAddExp(proto.CardInfo[] cardInfos)
    {
        if (cardInfos == null) {
            return 0;
        }

        int ret = 0;
        foreach (proto.CardInfo cardInfo in cardInfos) {
            ret += cardInfo.add_exp;
        }

        return ret;
    }

    /// <summary>
    /// 経験値強化で必要になる金額を計算して返す.
    /// </summary>
    /// <param name="baseUniqID">強化元カードのuniqID.</param>
    /// <param name="materialUniqIDs">素材カードのuniqID配列.</param>
    /// <returns>経験値強化で必要になる金額.</returns>
    public static int CalcExpPrice(long baseUniqID, long[] materialUniqIDs)
    {
        // A base ID of 0 or a null material array gives a price of 0.
        if (baseUniqID == 0) {
            return 0;
        }

        if (materialUniqIDs == null) {
            return 0;
        }

        CardMgr cardMgr = TSingleton<CardMgr>.Instance;
        proto.CardInfo base_card = cardMgr.GetCardInfoFromUniqID(baseUniqID);

        // Only the material count matters. For example, base_add_price 100 with 3 materials gives
        // 300.
        return base_card.base_add_price*materialUniqIDs.Length;
    }

    /// <summary>
    /// 進化素材選択時に必要になる金額を計算する.
    /// </summary>
    /// <param name="baseUniqID">強化元となるカードのuniqID.</param>
    /// <param name="select_number">選んだ進化先の番号.</param>
    /// <returns>必要な金額.</returns>
    public static int CalcEvoPrice(long baseUniqID, int select_number)
    {
        if (baseUniqID == 0) {
            return 0;
        }
        proto.CardInfo base_card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(baseUniqID);
        CardEvoCsvData csv = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(base_card.cardid);
        // select_number indexes evo_infos directly from 0.
        return csv.evo_infos[select_number].price;
    }

    /// <summary>
    /// カードの成長率を計算する
    /// </summary>
    /// <param name="before">強化前のカードデータ</param>
    /// <param name="after">強化後のカードデータ</param>
    /// <returns>成長率(0~100)</returns>
    public static int CalcGrowthRate(proto.CardInfo before, proto.CardInfo after)
    {
        // Levels gained plus the change in progress through the current level. Example: before is
        // lv 5 with 20 of 100 exp (0.2), after is lv 6 with 50 of 100 (0.5), so (1 + 0.5 - 0.2) *
        // 100 = 130.
        float rate = (
            (after.lv - before.lv) + 
            ((float)after.now_lv_exp / (float)(after.now_lv_exp + after.next_lv_exp)) - 
            ((float)before.now_lv_exp / (float)(before.now_lv_exp + before.next_lv_exp))
            ) * 100;

        // The cast truncates toward zero, so 129.9 becomes 129.
        return (int)rate;
    }
}

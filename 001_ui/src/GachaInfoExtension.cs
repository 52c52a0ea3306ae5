/// <summary>
/// ガチャの情報の拡張クラス
/// </summary>
public static class GachaInfoExtension
{
    /// <summary>
    /// サービス対象タイプか調べる
    /// </summary>
    /// <param name="info">チェック対象</param>
    /// <returns>trueならサービス対象タイプ(複数あるかもしれない)</returns>
    public static bool IsInService(this proto.GachaInfo info)
    {
        // Either flag being nonzero marks the lottery as having a bonus; both may apply at once.
        if (info.is_stepup_price != 0) return true;
        if (info.is_daily_first != 0) return true;

        return false;
    }
}

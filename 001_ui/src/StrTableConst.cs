/// <summary>
/// マルチ言語対応テーブルに使われる定数など
/// </summary>
public class StrTableConst
{
    /// <summary>
    /// STBキー値 
    /// 内訳 
    /// 上位22bit（２２bitだとMaxが4,194,303）：メインID
    /// 中央21bit（２１bitだとMaxが2,097,151）：サブID
    /// 下位21bit（２１bitだとMaxが2,097,151）：セルID
    /// </summary>
    public static ulong genKey(int main_id, int sub_id, int cell_id)
    {
        // Main ID takes bits 42 to 63, sub ID bits 21 to 41, cell ID bits 0 to 20. Example:
        // genKey(1, 2, 3) = 0x0000040000400003. Negative or oversized values are not masked and
        // spill into other fields.
        return ((ulong)main_id << (64 - 22)) | ((ulong)sub_id << (64 - 43)) | ((ulong)cell_id);
    }
}

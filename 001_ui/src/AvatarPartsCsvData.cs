/*
 * Holds one avatar part row as read by AvatarPartsContainer, plus a lazy link to the
 * series-complete entry that AvatarSeriesContainer finds for this part's id.
 */
using chr;
using System;

//--------------------------------------------------
// アバターパーツのCSVデータ
//--------------------------------------------------
[Serializable]
public class AvatarPartsCsvData
{
	//--------------------------------------------------
	// フィールド
	//--------------------------------------------------
	public int						id;					// ユニークID
	public string					name;				// パーツ名
	public ArthurTypeMask			arthur_mask;		// 装着可能なアーサーのタイプ
	public SlotMask					slot_mask;			// 装着可能スロットのマスク
    public int                      icon_pict_id;       // タブの切り替え用アイコン画像のID
	public bool						is_new_list;			// 新着アイテムか
	public int						series_id;			// 属するシリーズのID
	public string					attr;				// アトリビュートのファイル名

    /// <summary>
    /// Cached complete id. It is null until series_complete is first read, then 0 when no entry was
    /// found.
    /// </summary>
    private int? completeId;

    public AvatarSeriesCompleteCsvData series_complete
    {
        get
        {
            if(!completeId.HasValue)
            {
                var seriesComplete = TSingleton<AvatarSeriesContainer>.hasInstance().getSeriesCompleteByPartId(id);
                completeId = seriesComplete != null ? seriesComplete.id : 0;
            }

            // Only the id is cached; the entry itself is fetched from AvatarSeriesContainer on
            // every read.
            return TSingleton<AvatarSeriesContainer>.hasInstance().getData(completeId.Value);
        }
    }
}

/*
 * Sizes the material icon list to fit the selected materials plus the main card, then refreshes
 * the items and shows the experience the selection would add. Up to eight entries the list stays
 * at eight slots. Beyond that it grows to whole rows. ChangeViewMode sets the same view mode on
 * every card and sphere icon that is currently shown in the list.
 */
using System.Linq;
using fusion;
using ui.common;
using UnityEngine;

/// メインカード画面をアップデートするクラス
public class MaterialCardUpdater : INSMonoBehaviour
{
    /// リストの最低登録数
    private const int LIST_COUNT_MIN = 8;

    /// 経験値レベル表示ラベル
    [SerializeField] private UILabel addExpLabel;

    /// 素材カードリスト
    [SerializeField] private DynamicList materialIconList;

    /// <summary>
    /// 素材カードリストを更新する
    /// </summary>
    /// <param name="mainCardUniqId">メインカードのユニークID</param>
    /// <param name="materialUniqId">選択中の素材のユニークIDの配列</param>
    /// <param name="mainLv">メインのレベル</param>
    /// <param name="materialLv">素材のレベル</param>
    /// <param name="materialSphereLv">素材スフィアのレベル</param>
    public void UpdateMaterial(long mainCardUniqId, long[] materialUniqId, int[] mainLv,  int[] materialLv, int[] materialSphereLv)
    {
        // Mainの分も足しておきます
		var selected_list_length = materialUniqId.Length + 1;
        // With seven materials or fewer, the length is at most 8 and the list keeps eight slots,
        // leaving empty trailing slots.
        var list_count = LIST_COUNT_MIN; // 最低登録数で初期化

        // 最低登録数より目一杯選択されてるなら目一杯にする
        if (selected_list_length > LIST_COUNT_MIN)
        {
            // 何行目までリストがあるか
            var max_num = materialIconList.item_count_x;
            // Rounds up to whole rows. For example, 10 materials give a length of 11, and with
            // item_count_x 4, Ceiling(11 / 4.0) is 3 rows, so list_count is 12.
            var current_lane = (int)System.Math.Ceiling(selected_list_length / (double)max_num);

            list_count = max_num * current_lane;
        }

        materialIconList.setItemCount(list_count);
        // The index passed is the selection count, which includes the main card.
        materialIconList.setItemIndex(selected_list_length, false);
        materialIconList.updateItems();

        // 追加経験値を算出する
        addExpLabel.text = FusionCalculator.CalcAddExp(materialUniqId, mainLv, materialLv, materialSphereLv).ToString();
    }

    /// <summary>
    /// 素材アイコンの表示モードを切り替える
    /// </summary>
    public void ChangeViewMode(CardIcon20_00.ViewMode mode)
    {
        // Only active icons are changed, so an icon that is hidden now keeps its old mode until
        // this is called again.
        var cardIcons = materialIconList.GetComponentsInChildren<CardIcon20_00>()
            .Where(a => a != null && a.gameObject.activeSelf);
        // 表示されているもののみ表示を切り替える
        foreach (var cardIcon in cardIcons)
        {
            cardIcon.viewMode = mode;
        }

        // 表示されているもののみ表示を切り替える
        var sphereIcons = materialIconList.GetComponentsInChildren<Sphere20_00>()
            .Where(a => a != null && a.gameObject.activeSelf);
        foreach (var cardIcon in sphereIcons)
        {
            cardIcon.viewMode = mode;
        }
    }
}

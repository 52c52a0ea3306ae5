/*
 * Shows a card's current fame and the fame it will have after adding a given number of pieces, or
 * a max-level string in place of the result. Start resets the labels through the null path, and
 * callers then call UpdateFameDisplay as the selection changes.
 */
using proto;
using UnityEngine;

public class FameDisplayUpdater : INSMonoBehaviour
{
    [SerializeField]
    UILabel beforeFameLabel;

    [SerializeField]
    UILabel afterFameLabel;

    [SerializeField]
    UILabel arrowLabel;

    void Start()
    {
        // Passing null routes into the reset branch, so the labels show the common placeholder
        // string until a real card is given.
        UpdateFameDisplay(null, 0);
    }

    /// <summary>
    /// 表示を付与
    /// </summary>
    /// <param name="pieces">付与予定のお皿の枚数(＋ボーナス値の計算済み)</param>
    public void UpdateFameDisplay(CardInfo card, int pieces)
    {
        if (card == null)   // 基底の引数なので、無かったら(バグだけど) それぞれ基底にする
        {
            beforeFameLabel.gameObject.SetActive(true);
            arrowLabel.gameObject.SetActive(true);
            beforeFameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
            afterFameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

            return;
        }

        // fame_max comes from the card's CSV row, not from CardInfo.
        CardCsvData csv = TSingleton<CardDataContainer>.instance.getCardCsvData(card.cardid);

        // MAXに達しているか？
        if (card.fame >= csv.fame_max)
        {
            beforeFameLabel.gameObject.SetActive(false);
            arrowLabel.gameObject.SetActive(false);

            afterFameLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 4);

            return;
        }


        beforeFameLabel.gameObject.SetActive(true);
        arrowLabel.gameObject.SetActive(true);

        beforeFameLabel.text = card.fame.ToString();

        // For example, fame 3 plus 2 pieces against a fame_max of 5 gives 5, so the max string is
        // shown instead of the number 5.
        int after = card.fame + pieces;

        // プレゼント編成で限界突破すると、MAXフレーバーテキストを演出が終わる前に表示せねばならない
        if (after >= csv.fame_max)
        {
            afterFameLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 4);
        }
        else
        {
            afterFameLabel.text = after.ToString();
        }
    }
}

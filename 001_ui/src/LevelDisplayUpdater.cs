/*
 * Shows a level before and after adding experience for a card, a sphere or a buddy, or a max-level
 * string when the cap is or will be reached. Each UpdateLevelDisplay overload resets to
 * placeholders on a null object or a missing CSV row. An object already at its cap hides the
 * 'before' label and the arrow. Otherwise each overload writes the current level and passes the
 * summed experience to SetAfterLevelFromTotalExp.
 */
using proto;
using UnityEngine;

public class LevelDisplayUpdater : INSMonoBehaviour
{
    [SerializeField]
    UILabel beforeLevelLabel;

    [SerializeField]
    UILabel afterLevelLabel;

    [SerializeField]
    UILabel arrowLabel;

    void Start()
    {
        this.clear();
    }

    /// <summary>
    /// Shows the 'before' label and the arrow again, because the max branches hide them. Both level
    /// labels get the common placeholder string.
    /// </summary>
    void clear()
    {
        beforeLevelLabel.gameObject.SetActive(true);
        arrowLabel.gameObject.SetActive(true);
        beforeLevelLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
        afterLevelLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

        return;
    }

    public void UpdateLevelDisplay(CardInfo card, int totalExp)
    {
        if (card == null)   // 基底の引数なので、無かったら(バグだけど) それぞれ基底にする
        {
            this.clear();
            return;
        }

        // A missing CSV row is treated like a missing object, since exp_table_id comes from that
        // row.
        CardCsvData csv = TSingleton<CardDataContainer>.instance.getCardCsvData(card.cardid);

        if (csv == null)
        {
            this.clear();
            return;
        }

        // 「レベルMAXに達しているか？
        if (card.lv >= card.lv_max)
        {
            this.beforeLevelLabel.gameObject.SetActive(false);
            this.arrowLabel.gameObject.SetActive(false);

            this.afterLevelLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 4);

            return;
        }


        this.beforeLevelLabel.gameObject.SetActive(true);
        this.arrowLabel.gameObject.SetActive(true);

        this.beforeLevelLabel.text = card.lv.ToString();

        // The card overload takes its cap from card.lv_max and uses the default flags. The sphere
        // and buddy overloads use their CSV caps instead.
        this.SetAfterLevelFromTotalExp(csv.exp_table_id, card.exp + totalExp, card.lv_max);
    }

    public void UpdateLevelDisplay(SphrInfo sphere, int totalExp)
    {
        if (sphere == null)   // 基底の引数なので、無かったら(バグだけど) それぞれ基底にする
        {
            this.clear();
            return;
        }

        SphrCsvData csv = TSingleton<SphrContainer>.instance.getData(sphere.sphrid);

        if (csv == null)
        {
            this.clear();
            return;
        }

        // 「レベルMAXに達しているか？
        if (sphere.lv >= csv.max_level)
        {
            this.beforeLevelLabel.gameObject.SetActive(false);
            this.arrowLabel.gameObject.SetActive(false);

            this.afterLevelLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 4);

            return;
        }


        this.beforeLevelLabel.gameObject.SetActive(true);
        this.arrowLabel.gameObject.SetActive(true);

        this.beforeLevelLabel.text = sphere.lv.ToString();

        // The sphere overload passes limit as true, unlike the card and buddy overloads.
        this.SetAfterLevelFromTotalExp(csv.exp_table_id, sphere.exp + totalExp, csv.max_level, true);
    }

    public void UpdateLevelDisplay(BuddyInfo buddy, int totalExp)
    {
        if (buddy == null)   // 基底の引数なので、無かったら(バグだけど) それぞれ基底にする
        {
            this.clear();
            return;
        }

        BuddyCsvData csv = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddy.buddyid);

        if (csv == null)
        {
            this.clear();
            return;
        }

        // 「レベルMAXに達しているか？
        if (buddy.lv >= csv.lv_max)
        {
            this.beforeLevelLabel.gameObject.SetActive(false);
            this.arrowLabel.gameObject.SetActive(false);

            this.afterLevelLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 4);

            return;
        }


        this.beforeLevelLabel.gameObject.SetActive(true);
        this.arrowLabel.gameObject.SetActive(true);

        this.beforeLevelLabel.text = buddy.lv.ToString();

        // The buddy overload passes MaxExpReturns as true and limit as false.
        this.SetAfterLevelFromTotalExp(csv.exp_table_id, buddy.exp + totalExp, csv.lv_max, false, true);
    }

    /// <summary>
    /// CardUtility converts the total experience to a level using the given experience table and
    /// cap, with the two flags passed through unchanged. Any result at or above csvMaxLevel shows
    /// the max string. For example, a cap of 50 and a computed level of 50 give the max string,
    /// while 49 is shown as '49'.
    /// </summary>
    private void SetAfterLevelFromTotalExp(int csvExpIndex, int afterExp, int csvMaxLevel, bool limit = false, bool MaxExpReturns = false)
    {
        // 付与される経験値から、レベルアップを計算
        int afterLevel = CardUtility.GetLevelFromTotalExp(csvExpIndex, afterExp, csvMaxLevel, limit, MaxExpReturns);

        if (afterLevel >= csvMaxLevel)
        {
            this.afterLevelLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 1, 4);
        }
        else
        {
            this.afterLevelLabel.text = afterLevel.ToString();
        }
    }
}

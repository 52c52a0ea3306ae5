/*
 * Fills the fusion screen's level and experience display for a card, a sphere or a buddy target.
 * Each UpdateDisp overload resets the level widgets and handles a null target with hyphens and
 * empty gauges. Otherwise it adds up the experience from the materials through FusionCalculator
 * and looks up the maximum level and experience table in the matching master data. It then calls
 * UpdateLevelDisplay to predict the level after fusion and UpdateExpDisplay to fill the current
 * and added gauges.
 */
using UnityEngine;
using ui.common;
using ui.fusion;

/// <summary>
/// 経験値表示の更新クラス
/// </summary>
public class ExpDisplayUpdater : INSMonoBehaviour
{
    // 表示用レベル
    [SerializeField]
    private NumberTipSpriteLong nowLevelNumber;
    /// <summary>
    /// Shown when the predicted level is the same as the current level.
    /// </summary>
    [SerializeField]
    private NumberTipSpriteLong afterLevelNumber;
    /// <summary>
    /// Shown instead of afterLevelNumber when the predicted level is higher than the current level.
    /// </summary>
    [SerializeField]
    private NumberTipSpriteLong afterLevelUpNumber;

    // 切り替えスクリプト
    [SerializeField]
    private SwitchHyphenOrMax currentLevelDispSwitch;
    [SerializeField]
    private SwitchHyphenOrMax afterLevelDispSwitch;

    // 次のレベルまでの値
    [SerializeField]
    private UILabel nextLevelExpLabel;

    // ゲージ
    [SerializeField]
    private BarBase expBar;

    // 増加分ゲージ
    [SerializeField]
    private BarBase expAddBar;

    // アニメーション
    [SerializeField]
    private Animation arrowAnimation;

    /// <summary>
    /// 表示を更新する
    /// </summary>
    public void UpdateDisp(proto.CardInfo target, proto.CardInfo[] materialCards)
    {
        // All number widgets start hidden, so that only the one the later steps pick remains
        // visible.
        nowLevelNumber.gameObject.SetActive(false);
        afterLevelNumber.gameObject.SetActive(false);
        afterLevelUpNumber.gameObject.SetActive(false);
        currentLevelDispSwitch.gameObject.SetActive(false);
        afterLevelDispSwitch.gameObject.SetActive(false);

        // With no target, the hyphens, a zero label, empty gauges and the idle arrow animation are
        // shown.
        if (target == null)
        {
            currentLevelDispSwitch.ActiveHyphenIcon();
            afterLevelDispSwitch.ActiveHyphenIcon();
            nextLevelExpLabel.text = "0";
            expBar.setValue(0);
            expAddBar.setValue(0);
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else
        {
            // A card target has no sphere materials, so an empty sphere array is passed.
            var addExp = fusion.FusionCalculator.CalcAddExp(materialCards, new proto.SphrInfo[0]);
            var cardData = TSingleton<CardDataContainer>.Instance.getCardCsvData(target.cardid);
            // Lvの表示更新
            UpdateLevelDisplay(target.lv, target.lv_max, target.exp, cardData.exp_table_id, addExp, fusion.CardFusionDataPool.BASE_TYPE.CARD);
            // 経験値ゲージとテキストの表示更新
            UpdateExpDisplay(target.lv, target.lv_max, target.now_lv_exp, target.next_lv_exp, addExp);
        }
    }

    /// <summary>
    /// 表示を更新する
    /// </summary>
    public void UpdateDisp(proto.SphrInfo target, proto.CardInfo[] materialCards, proto.SphrInfo[] materialSphere)
    {
        nowLevelNumber.gameObject.SetActive(false);
        afterLevelNumber.gameObject.SetActive(false);
        afterLevelUpNumber.gameObject.SetActive(false);
        currentLevelDispSwitch.gameObject.SetActive(false);
        afterLevelDispSwitch.gameObject.SetActive(false);

        if (target == null)
        {
            currentLevelDispSwitch.ActiveHyphenIcon();
            afterLevelDispSwitch.ActiveHyphenIcon();
            nextLevelExpLabel.text = "0";
            expBar.setValue(0);
            expAddBar.setValue(0);
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else
        {
            // The maximum level and experience table come from the sphere master data, not from
            // the sphere instance.
            var addExp = fusion.FusionCalculator.CalcAddExp(materialCards, materialSphere);
            var sphereData = TSingleton<SphrContainer>.Instance.getData(target.sphrid);
            // Lvの表示更新
            UpdateLevelDisplay(target.lv, sphereData.max_level, target.exp, sphereData.exp_table_id, addExp, fusion.CardFusionDataPool.BASE_TYPE.SPHERE);
            // 経験値ゲージとテキストの表示更新
            UpdateExpDisplay(target.lv, sphereData.max_level, target.now_lv_exp, target.next_lv_exp, addExp);
        }
    }

    /// <summary>
    /// 表示を更新する
    /// </summary>
    public void UpdateDisp(proto.BuddyInfo target, proto.CardInfo[] materialCards, proto.BuddyInfo[] materialBuddy)
    {
        nowLevelNumber.gameObject.SetActive(false);
        afterLevelNumber.gameObject.SetActive(false);
        afterLevelUpNumber.gameObject.SetActive(false);
        currentLevelDispSwitch.gameObject.SetActive(false);
        afterLevelDispSwitch.gameObject.SetActive(false);

        if (target == null)
        {
            currentLevelDispSwitch.ActiveHyphenIcon();
            afterLevelDispSwitch.ActiveHyphenIcon();
            nextLevelExpLabel.text = "0";
            expBar.setValue(0);
            expAddBar.setValue(0);
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else
        {
            // For a buddy, the limit and experience table come from the buddy master data.
            var addExp = fusion.FusionCalculator.CalcAddExp(materialCards, materialBuddy);
            var buddyData = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(target.buddyid);
            // Lvの表示更新
            UpdateLevelDisplay(target.lv, buddyData.lv_max, target.exp, buddyData.exp_table_id, addExp, fusion.CardFusionDataPool.BASE_TYPE.BUDDY);
            // 経験値ゲージとテキストの表示更新
            UpdateExpDisplay(target.lv, buddyData.lv_max, target.now_lv_exp, target.next_lv_exp, addExp);
        }
    }

    // レベルの上昇幅を決定する
    void UpdateLevelDisplay(int currentLevel, int maxLevel, int currentExp, int expTableID, int addExp, fusion.CardFusionDataPool.BASE_TYPE type)
    {
        // A target already at its maximum level shows MAX on both sides and is not given a
        // predicted level.
        if (currentLevel >= maxLevel)
        {
            currentLevelDispSwitch.ActiveMaxIcon();
            afterLevelDispSwitch.ActiveMaxIcon();
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
            return;
        }

        nowLevelNumber.gameObject.SetActive(true);
        nowLevelNumber.number = currentLevel;
        // Predicts the level from total experience plus the gain; the flags select sphere or buddy
        // tables.
        var nextLevel = CardUtility.GetLevelFromTotalExp(expTableID, currentExp + addExp, maxLevel, type == fusion.CardFusionDataPool.BASE_TYPE.SPHERE, type == fusion.CardFusionDataPool.BASE_TYPE.BUDDY);

        // Reaching the cap shows MAX, a change uses the level-up number, and no change repeats the
        // current level, e.g. level 10 with a predicted 12 shows 12 in afterLevelUpNumber.
        if (nextLevel >= maxLevel)
        {
            afterLevelDispSwitch.ActiveMaxIcon();
        }
        else if (currentLevel != nextLevel)
        {
            afterLevelUpNumber.gameObject.SetActive(true);
            afterLevelUpNumber.number = nextLevel;
        }
        else
        {
            afterLevelNumber.gameObject.SetActive(true);
            afterLevelNumber.number = nextLevel;
        }
    }

    // 経験値のゲージを更新する
    void UpdateExpDisplay(int currentLevel, int maxLevel, int currentExp, int nextLevelExp, int addExp)
    {
        // At the maximum level the main gauge is shown full and the label shows a fixed string in
        // place of a number.
        if (currentLevel >= maxLevel)
        {
            expBar.setValue(1.0);
            nextLevelExpLabel.text = StrTable.getString(210, 1, 4);
            return;
        }

        // The label shows the experience still needed for the next level.
        nextLevelExpLabel.text = nextLevelExp.ToString();
        // Progress within the level plus the remainder gives the level's full span: with 30 gained
        // and 70 left, the span is 100.
        float expMax = currentExp + nextLevelExp;

        // The added gauge is capped at full when the gain reaches the next level, e.g. 30 + 100 ≥
        // 100 gives 1.0, while a gain of 20 gives (30 + 20) / 100 = 0.5.
        if (currentExp + addExp >= expMax)
        {
            expAddBar.setValue(1.0);
        }
        else
        {
            expAddBar.setValue((currentExp + addExp) / (float)(currentExp + nextLevelExp));
        }

        // The main gauge shows progress before fusion, e.g. 30 / 100 = 0.3.
        expBar.setValue(currentExp / (float)(currentExp + nextLevelExp));

        // The arrow animation changes to its second clip only when the materials add some
        // experience.
        if (addExp == 0)
        {
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else
        {
            arrowAnimation.Play("Fusion_Arrow_Disp_01");
        }
    }
}

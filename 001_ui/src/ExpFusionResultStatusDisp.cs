/*
 * Shows a card's state after fusion: growth rate, experience bar, the level change with max
 * markers and arrow animation, and the normal and bonus skill descriptions with changed numbers
 * tinted green. SetCardInfo runs SetupGrowth, SetupLevel and SetupSkill in that order, and each
 * step writes only its own serialized widgets. Unlike the buddy and sphere versions, level caps
 * are read from the CardInfo objects themselves. The skills come from the card CSV row of the
 * before card.
 */
using fusion;
using proto;
using System.Collections.Generic;
using System.Text;
using ui.common;
using UnityEngine;

public class ExpFusionResultStatusDisp : INSMonoBehaviour
{
    // 初期化は基本外部に依頼() 初期化済みチェックも無し

    [SerializeField]
    private NumberTipSpriteLong growthRateNumber;

    [SerializeField]
    private BarBase expBarSprite;

    [SerializeField]
    private NumberTipSpriteLong oldLevelNumber;

    [SerializeField]
    private NumberTipSpriteLong newLevelNumber;

    [SerializeField]
    private NumberTipSpriteLong notUpLevelNumber;

    [SerializeField]
    private GameObject oldMaxLevelObject;

    [SerializeField]
    private GameObject newMaxLevelObject;

    [SerializeField]
    private Animation levelArrowAnimation;

    [SerializeField]
    private UILabel normalSkillDescriptLabel;

    [SerializeField]
    private UILabel bonusSkillDescriptLabel;

    /**
     * 強化後としているが、今後合成は味方入れ替え時にも使用するので強化に特定する表現を避ける
     * スキルの強化後のステータスが無いため強化後リストより取得
     */

    public void SetCardInfo(CardInfo before, CardInfo after)
    {
        this.SetupGrowth(before, after);
        this.SetupLevel(before, after);
        this.SetupSkill(before, after);
    }

    private void SetupGrowth(CardInfo before, CardInfo after)
    {
        this.growthRateNumber.number = FusionCalculator.CalcGrowthRate(before, after);

        {
            this.expBarSprite.initialize();
            this.expBarSprite.setRange(0.0, 1.0);
            // The fill is now_lv_exp over the whole span of the current level; for example 45
            // earned with 15 to go gives 45 / 60 = 0.75.
            this.expBarSprite.setValue((float)after.now_lv_exp / (float)(after.now_lv_exp + after.next_lv_exp));
        }
    }

    private void SetupLevel(CardInfo before, CardInfo after)
    {
        // All level widgets are reset to hidden, so exactly the set enabled by the chosen branch
        // below stays visible.
        this.oldLevelNumber.gameObject.SetActive(false);
        this.newLevelNumber.gameObject.SetActive(false);
        this.notUpLevelNumber.gameObject.SetActive(false);
        this.oldMaxLevelObject.SetActive(false);
        this.newMaxLevelObject.SetActive(false);

        this.oldLevelNumber.number = before.lv;
        this.newLevelNumber.number = after.lv;
        this.notUpLevelNumber.number = after.lv;

        {

            // The caps come from lv_max on each CardInfo rather than from a CSV row. A card
            // already capped before fusion wins over every other case, and the equal-level case
            // applies only when neither cap is met.
            if (before.lv >= before.lv_max)
            {
                this.oldMaxLevelObject.SetActive(true);
                this.newMaxLevelObject.SetActive(true);
                levelArrowAnimation.Play("Fusion_Arrow_Disp_00");
            }
            else if (after.lv >= after.lv_max)
            {
                this.oldLevelNumber.gameObject.SetActive(true);
                this.newMaxLevelObject.SetActive(true);
                levelArrowAnimation.Play("Fusion_Arrow_Disp_01");
            }
            else if (after.lv == before.lv)
            {
                this.oldLevelNumber.gameObject.SetActive(true);
                this.notUpLevelNumber.gameObject.SetActive(true);
                levelArrowAnimation.Play("Fusion_Arrow_Disp_00");
            }
            else
            {

                this.oldLevelNumber.gameObject.SetActive(true);
                this.newLevelNumber.gameObject.SetActive(true);
                levelArrowAnimation.Play("Fusion_Arrow_Disp_01");
            }
        }
    }

    private void SetupSkill(CardInfo before, CardInfo after)
    {
        // The card row is taken from before.cardid, and that one row supplies both skills for both
        // levels.
        CardCsvData csvCard = TSingleton<CardDataContainer>.instance.getCardCsvData(before.cardid);
        SkillCsvData skillNormal = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(csvCard.skill_id.normal_skillid);
        battle.BattlePluginMgr mgr = TSingleton<battle.BattlePluginMgr>.instance;


        // 強化前のスキル説明を作る
        string strExplOld = mgr.GetSkillInfo2Explan(skillNormal.explan, skillNormal, before.lv);
        // The normal skill is rendered once at before.lv and once at after.lv, so the extracted
        // number lists pair up by position for the comparison.
        List<TextProcessor.ExtractInfo> listInfoOld = TextProcessor.NumbersExtraction(strExplOld);
        // 強化後のスキル説明を作る
        string strExplNew = mgr.GetSkillInfo2Explan(skillNormal.explan, skillNormal, after.lv);
        List<TextProcessor.ExtractInfo> listInfoNew = TextProcessor.NumbersExtraction(strExplNew);

        this.normalSkillDescriptLabel.text = this.ParamUpColorChange(listInfoOld, listInfoNew, strExplNew);


        // The bonus skill ID comes from GetBonusSkillID on the card row. A null row sends the
        // label to the fixed string.
        SkillCsvData skillBonus = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(csvCard.GetBonusSkillID());

        if (skillBonus == null)
        {
            // スキルを所持していないので専用文言を設定
            this.bonusSkillDescriptLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);   // ［なし］
            // The early return skips the bonus rendering below; the normal skill label has already
            // been set by this point.
            return;
        }

        // 強化前のスキル説明を作る
        string strExplOldBonus = mgr.GetSkillInfo2Explan(skillBonus.explan, skillBonus, before.lv);
        List<TextProcessor.ExtractInfo> listInfoOldBonus = TextProcessor.NumbersExtraction(strExplOldBonus);
        // 強化後のスキル説明を作る
        string strExplNewBonus = mgr.GetSkillInfo2Explan(skillBonus.explan, skillBonus, after.lv);
        List<TextProcessor.ExtractInfo> listInfoNewBonus = TextProcessor.NumbersExtraction(strExplNewBonus);

        this.bonusSkillDescriptLabel.text = this.ParamUpColorChange(listInfoOldBonus, listInfoNewBonus, strExplNewBonus);
    }

    /// <summary>
    /// Copies newExpl and surrounds each number that changed since the old text with [00ff00] and
    /// [-]. Going from the last entry to the first keeps the begin_index of earlier entries valid.
    /// Inserting the closing tag before the opening one keeps the current entry's begin_index valid
    /// as well.
    /// </summary>
    private string ParamUpColorChange(List<TextProcessor.ExtractInfo> listOldExpl, List<TextProcessor.ExtractInfo> listNewExpl, string newExpl)
    {
        StringBuilder sb = new StringBuilder(newExpl);

        // 末尾から変更を加えて行くことで、前の場所が影響を受けないように
        for (int i = listOldExpl.Count - 1; i >= 0; i--)
        {
            if (listOldExpl[i].extract_text == listNewExpl[i].extract_text)
                continue;   // 変化無し

            TextProcessor.ExtractInfo TargetNewInfo = listNewExpl[i];

            // 緑指定解除文字列を挿入(挿入位置変更で置換可能だが、後に使い回せるように2つに分割)
            sb.Insert(TargetNewInfo.begin_index + TargetNewInfo.extract_text.Length, "[-]"); // 対象文字列の終了後
            // 緑指定を挿入
            sb.Insert(TargetNewInfo.begin_index, "[00ff00]");   // 対象文字列の前に色指定挿入
        }

        return sb.ToString();
    }
}

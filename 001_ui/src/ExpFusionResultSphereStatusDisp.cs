/*
 * Shows a sphere's state after fusion: growth rate, experience bar, level change with max markers
 * and arrow animation, and three text slots for the normal skill, the bonus skill and the play
 * condition. SetSphereInfo runs SetupGrowth, SetupLevel and SetupSkill in that order, and each
 * writes only its own serialized widgets. Level caps and skill IDs come from the SphrContainer row
 * for each sphrid. Skill wording is rendered by BattlePluginMgr at the before and after levels,
 * and raised numbers are tinted green.
 */
using fusion;
using System.Collections.Generic;
using System.Text;
using ui.common;
using UnityEngine;

public class ExpFusionResultSphereStatusDisp : INSMonoBehaviour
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


    [SerializeField]
    private UILabel conditionSkillDescriptLabel;


    /**
     * 強化後としているが、今後合成は味方入れ替え時にも使用するので強化に特定する表現を避ける
     * スキルの強化後のステータスが無いため強化後リストより取得
     */

    public void SetSphereInfo(proto.SphrInfo before, proto.SphrInfo after)
    {

        this.SetupGrowth(before, after);
        this.SetupLevel(before, after);
        this.SetupSkill(before, after);
    }


    private void SetupGrowth(proto.SphrInfo before, proto.SphrInfo after)
    {
        this.growthRateNumber.number = FusionCalculator.CalcGrowthRate(before, after);

        {
            this.expBarSprite.initialize();
            this.expBarSprite.setRange(0.0, 1.0);
            // The bar shows progress within the current level: now_lv_exp 30 and next_lv_exp 70
            // give a fill of 0.3 of the 0..1 range.
            this.expBarSprite.setValue((float)after.now_lv_exp / (float)(after.now_lv_exp + after.next_lv_exp));
        }
    }

    private void SetupLevel(proto.SphrInfo before, proto.SphrInfo after)
    {
        // Everything starts hidden, so each call shows only what its chosen branch enables.
        this.oldLevelNumber.gameObject.SetActive(false);
        this.newLevelNumber.gameObject.SetActive(false);
        this.notUpLevelNumber.gameObject.SetActive(false);
        this.oldMaxLevelObject.SetActive(false);
        this.newMaxLevelObject.SetActive(false);

        this.oldLevelNumber.number = before.lv;
        this.newLevelNumber.number = after.lv;
        this.notUpLevelNumber.number = after.lv;

        {
            // The before and after rows are fetched separately by their own sphrid, so each side
            // is compared against its own max_level.
            SphrCsvData afterCSV = TSingleton<SphrContainer>.instance.getData(after.sphrid);
            SphrCsvData beforeCSV = TSingleton<SphrContainer>.instance.getData(before.sphrid);

            // A sphere capped before fusion takes this branch first, even if the after level is
            // capped too. The 'reached max now' and 'no change' cases are tested only after that.
            if (before.lv >= beforeCSV.max_level)
            {
                this.oldMaxLevelObject.SetActive(true);
                this.newMaxLevelObject.SetActive(true);
                levelArrowAnimation.Play("Fusion_Arrow_Disp_00");
            }
            else if (after.lv >= afterCSV.max_level)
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

    private void SetupSkill(proto.SphrInfo before, proto.SphrInfo after)
    {
        SphrCsvData sphAfter = TSingleton<SphrContainer>.instance.getData(after.sphrid);
        // The skill rows are resolved from the after sphere's CSV row and reused for the before
        // level, so both descriptions come from the same template.
        SkillCsvData skillAfter = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphAfter.skill_id);
        battle.BattlePluginMgr mgr = TSingleton<battle.BattlePluginMgr>.instance;

        // スペリオルお皿では通常スキル枠には"なし"以外が入る事は無いと思うのだが念の為……
        if (skillAfter == null)
        {
            // スキルを所持していないので専用文言を設定
            this.normalSkillDescriptLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);   // ［なし］
        }
        else
        {

            // 強化前のスキル説明を作る
            string strExplOld = mgr.GetSkillInfo2Explan(skillAfter.explan, skillAfter, before.lv);
            List<TextProcessor.ExtractInfo> listInfoOld = TextProcessor.NumbersExtraction(strExplOld);
            // 強化後のスキル説明を作る
            string strExplNew = mgr.GetSkillInfo2Explan(skillAfter.explan, skillAfter, after.lv);
            // The before and after numbers are extracted separately, and ParamUpColorChange pairs
            // them by position to find which values changed.
            List<TextProcessor.ExtractInfo> listInfoNew = TextProcessor.NumbersExtraction(strExplNew);

            this.normalSkillDescriptLabel.text = this.ParamUpColorChange(listInfoOld, listInfoNew, strExplNew);
        }

        // The bonus slot is looked up independently from passive_skill_id, so an empty normal slot
        // does not affect it, and the reverse also holds.
        SkillCsvData skill2After = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphAfter.passive_skill_id);

        if (skill2After == null)
        {
            // スキルを所持していないので専用文言を設定
            this.bonusSkillDescriptLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);   // ［なし］
        }
        else
        {

            // 強化前のスキル説明を作る
            string strExplOld = mgr.GetSkillInfo2Explan(skill2After.explan, skill2After, before.lv);
            List<TextProcessor.ExtractInfo> listInfoOld = TextProcessor.NumbersExtraction(strExplOld);
            // 強化後のスキル説明を作る
            string strExplNew = mgr.GetSkillInfo2Explan(skill2After.explan, skill2After, after.lv);
            List<TextProcessor.ExtractInfo> listInfoNew = TextProcessor.NumbersExtraction(strExplNew);

            this.bonusSkillDescriptLabel.text = this.ParamUpColorChange(listInfoOld, listInfoNew, strExplNew);
        }

        // The play condition text is written on every call, even when both skill slots show the
        // fixed string.
        this.conditionSkillDescriptLabel.text = sphAfter.getPlayCondText(SphrCsvData.PLAY_CONDITION_TEXT_TYPE.NORMAL);
    }

    /// <summary>
    /// Wraps each number whose extracted text differs from the old text at the same position in
    /// [00ff00] and [-]. It works back to front so insertions do not shift the begin_index of
    /// entries still to be processed. Within one entry the closing tag goes in before the opening
    /// tag for the same reason.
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

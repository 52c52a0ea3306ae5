/*
 * Shows a buddy's state after fusion: the growth rate and experience bar, the level change with
 * max-level markers and an arrow animation, and the passive skill text with changed numbers tinted
 * green. SetBuddyInfo is the entry point and runs SetupGrowth, SetupLevel and SetupSkill in that
 * order. Each step reads the before and after BuddyInfo and writes only its own serialized
 * widgets. Level caps and the skill come from buddy CSV rows looked up by buddyid, and the skill
 * wording comes from BattlePluginMgr rendered at each level.
 */
using fusion;
using proto;
using System.Collections.Generic;
using System.Text;
using ui.common;
using UnityEngine;

public class ExpFusionResultBuddyStatusDisp : INSMonoBehaviour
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

    /// <summary>
    /// Holds the same after.lv as newLevelNumber; SetupLevel shows it instead when the level did
    /// not rise.
    /// </summary>
    [SerializeField]
    private NumberTipSpriteLong notUpLevelNumber;

    [SerializeField]
    private GameObject oldMaxLevelObject;

    [SerializeField]
    private GameObject newMaxLevelObject;

    [SerializeField]
    private Animation levelArrowAnimation;

    [SerializeField]
    private UILabel skillExplanationLabel;

    /**
     * 強化後としているが、今後合成は味方入れ替え時にも使用するので強化に特定する表現を避ける
     * スキルの強化後のステータスが無いため強化後リストより取得
     */

    public void SetBuddyInfo(BuddyInfo before, BuddyInfo after)
    {
        this.SetupGrowth(before, after);
        this.SetupLevel(before, after);
        this.SetupSkill(before, after);
    }

    private void SetupGrowth(BuddyInfo before, BuddyInfo after)
    {
        this.growthRateNumber.number = FusionCalculator.CalcGrowthRate(before, after);

        {
            this.expBarSprite.initialize();
            this.expBarSprite.setRange(0.0, 1.0);
            // Fill is the share of the current level already earned: with now_lv_exp 30 and
            // next_lv_exp 70 the bar sits at 30 / (30 + 70) = 0.3 within the 0..1 range set above.
            this.expBarSprite.setValue((float)after.now_lv_exp / (float)(after.now_lv_exp + after.next_lv_exp));
        }
    }

    private void SetupLevel(BuddyInfo before, BuddyInfo after)
    {
        // Every level widget is hidden first, so only the branch taken below decides what is
        // visible, whatever an earlier call left active.
        this.oldLevelNumber.gameObject.SetActive(false);
        this.newLevelNumber.gameObject.SetActive(false);
        this.notUpLevelNumber.gameObject.SetActive(false);
        this.oldMaxLevelObject.SetActive(false);
        this.newMaxLevelObject.SetActive(false);

        this.oldLevelNumber.number = before.lv;
        this.newLevelNumber.number = after.lv;
        this.notUpLevelNumber.number = after.lv;

        {
            BuddyCsvData beforeBuddyCSV = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(before.buddyid);
            BuddyCsvData afterBuddyCSV = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(after.buddyid);

            // The order of tests matters. A buddy already capped before fusion takes this branch
            // even if after.lv is also capped, and equal levels are compared only once both cap
            // checks have failed.
            if (before.lv >= beforeBuddyCSV.lv_max)
            {
                this.oldMaxLevelObject.SetActive(true);
                this.newMaxLevelObject.SetActive(true);
                levelArrowAnimation.Play("Fusion_Arrow_Disp_00");
            }
            else if (after.lv >= afterBuddyCSV.lv_max)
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

    private void SetupSkill(BuddyInfo before, BuddyInfo after)
    {
        BuddyCsvData buddyCSV = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(after.buddyid);
        SkillCsvData skillCSV = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddyCSV.skill_id.passive_skillid);
        battle.BattlePluginMgr mgr = TSingleton<battle.BattlePluginMgr>.instance;

        // A null result means no skill row exists for the after buddy's passive_skillid, so the
        // label gets the fixed string instead of a description.
        if (skillCSV == null)
        {
            // スキルを所持していないので専用文言を設定
            this.skillExplanationLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);   // ［なし］
        }
        else
        {
            // 強化前のスキル説明を作る
            string strExplOld = mgr.GetSkillInfo2Explan(skillCSV.explan, skillCSV, before.lv);
            // One skill template is rendered at before.lv and at after.lv, so the two texts differ
            // only in level-dependent values and their extracted numbers pair up by position.
            List<TextProcessor.ExtractInfo> listInfoOld = TextProcessor.NumbersExtraction(strExplOld);
            // 強化後のスキル説明を作る
            string strExplNew = mgr.GetSkillInfo2Explan(skillCSV.explan, skillCSV, after.lv);
            List<TextProcessor.ExtractInfo> listInfoNew = TextProcessor.NumbersExtraction(strExplNew);

            this.skillExplanationLabel.text = this.ParamUpColorChange(listInfoOld, listInfoNew, strExplNew);
        }
    }

    /// <summary>
    /// Returns newExpl with each number that differs from its positional counterpart wrapped in an
    /// NGUI color tag. For example, in 'Heal 15%' an entry '15' at begin_index 5 whose old entry
    /// was '10' becomes 'Heal [00ff00]15[-]%'. The closing tag goes in first at index 7, so index 5
    /// still points at the number when the opening tag is inserted. Entries must be in ascending
    /// begin_index order for the back-to-front loop to keep earlier indices valid.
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

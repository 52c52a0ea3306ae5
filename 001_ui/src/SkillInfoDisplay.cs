/*
 * Shows a card's skill name, type and description with two tab sprites, one for the normal skill
 * and one for the bonus skill. SetSkill saves the card and level so the two button handlers can
 * redraw either tab; a null card blanks the text through ErrorDisplay.
 */
using UnityEngine;
using battle;


public class SkillInfoDisplay : INSMonoBehaviour {
    public enum DispSkillType : int {
        Normal = 0,
        Bonus,
    }

    [SerializeField]
    private UILabel     skillName;
    [SerializeField]
    private UILabel     skillType;
    [SerializeField]
    private UILabel     skillDesc;
    [SerializeField]
    private UISprite    normalSprite;
    [SerializeField]
    private UISprite    bonusSprite;

    private CardCsvData     setCardCsvData = null;  //保存しておいてスキルの切り替え時に使用する.
    private int             setCardLevel = 1;   //保存しておいてスキルの切り替え時に使用する.
    
    public void SetSkill(CardCsvData _cardCsvData, int _level, DispSkillType _dispSkillType)
    {
        setCardCsvData = _cardCsvData;
        setCardLevel = _level;

        // The card and level are saved before this check, so tab buttons pressed later also land
        // here.
        if (_cardCsvData == null) {
            ErrorDisplay();
            return;
        }

        SkillCsvData csvData = TSingleton<SkillDataContainer>.Instance.getSkillCsvData( _cardCsvData.skill_id.normal_skillid );
        SkillCsvData csvDataB = TSingleton<SkillDataContainer>.Instance.getSkillCsvData( _cardCsvData.skill_id.arthur_skillid );
        // Name and type always come from the normal skill, even on the bonus tab; only the
        // description switches.
        skillName.text = csvData != null ? csvData.name : string.Empty;
        skillType.text = csvData != null ? csvData.sub_name : string.Empty;

        SkillCsvData dispSkillCsv = null;

        if (_dispSkillType == DispSkillType.Normal) {
            dispSkillCsv = csvData;
        }
        else {
            dispSkillCsv = csvDataB;
        }

        ARTHUR_TYPE cardArthurType = CardUtility.GetArthurType(_cardCsvData);
        
        // The shown tab gets 01 and the other 00, so Normal gives CardInfo_SkillNR_01_00 and a
        // bonus sprite starting with 00; the bonus sprite's second number is the card's arthur
        // type, or ALL when it has none.
        normalSprite.spriteName = string.Format( "CardInfo_SkillNR_{0:d2}_00", _dispSkillType == DispSkillType.Normal ? 1 : 0 );
        bonusSprite.spriteName = string.Format( "CardInfo_SkillAR_{0:d2}_{1:d2}", _dispSkillType == DispSkillType.Bonus ? 1 : 0, (int)(cardArthurType != ARTHUR_TYPE.NONE ? cardArthurType : ARTHUR_TYPE.ALL) );

        if (dispSkillCsv == null) {
            // A skill missing from the table shows a fixed string table text instead.
            skillDesc.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
        }
        else {
            if (_dispSkillType == DispSkillType.Normal) {
                skillDesc.text = TSingleton<BattlePluginMgr>.Instance.GetSkillInfo2Explan(dispSkillCsv.explan, dispSkillCsv, _level);
            }
            else {
                skillDesc.text = StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, 1, TSingleton<BattlePluginMgr>.Instance.GetSkillInfo2Explan(dispSkillCsv.explan, dispSkillCsv, _level));
            }
        }
    }

    /// <summary>
    /// The clicked GameObject is ignored; the saved card and level are redrawn on the chosen tab.
    /// </summary>
    private void OnNormalSkillButton(GameObject _go) {
        SetSkill(setCardCsvData, setCardLevel, DispSkillType.Normal);
    }

    private void OnBonusSkillButton(GameObject _go) {
        SetSkill(setCardCsvData, setCardLevel, DispSkillType.Bonus);
    }

    private void ErrorDisplay()
    {
        normalSprite.spriteName = string.Format( "CardInfo_SkillNR_{0:d2}_00", 1 );
        bonusSprite.spriteName = string.Format( "CardInfo_SkillAR_{0:d2}_{1:d2}", 0, (int)ARTHUR_TYPE.ALL );
        
        skillName.text = string.Empty;
        skillType.text = string.Empty;
        skillDesc.text = string.Empty;
    }
}

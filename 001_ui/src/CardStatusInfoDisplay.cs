/*
 * Feeds a card's skill panel and bonus status panel, either from a player's card record plus the
 * arthur type in use, or from a card ID with a level and exp. Each path decides whether the skill
 * panel shows the bonus skill or the normal one.
 */
using UnityEngine;


public class CardStatusInfoDisplay : INSMonoBehaviour {
    [SerializeField]
    private SkillInfoDisplay    skillInfoDisplay;
    
    [SerializeField]
    private BonusStatusDisplay  bonusStatusDisplay;

    //==============================
    // 外部からアクセスする処理.
    //==============================
    public void SetCardStatus(proto.CardInfo _cardInfo, ARTHUR_TYPE _useArthurType, JOB_TYPE _useJobType)
    {
        if (TSingleton<CardDataContainer>.Instance == null) {
            return;
        }

        CardCsvData     cardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData( _cardInfo.cardid );
        
        int             level = _cardInfo.lv;

        ARTHUR_TYPE   jobArthurType = (cardCsvData != null) ? cardCsvData.GetArthurType() : ARTHUR_TYPE.NONE;

        // Bonus tab when the card has a bonus skill and either no arthur type is given or it
        // equals the card's; a card whose type differs from the one in use gets Normal.
        if (cardCsvData != null && cardCsvData.IsExistBonusSkill()) {
            if (_useArthurType == ARTHUR_TYPE.NONE)
            {
                skillInfoDisplay.SetSkill( cardCsvData, level, SkillInfoDisplay.DispSkillType.Bonus );
            }
            else {
                skillInfoDisplay.SetSkill( cardCsvData, level, ((_useArthurType == jobArthurType) ? SkillInfoDisplay.DispSkillType.Bonus : SkillInfoDisplay.DispSkillType.Normal) );
            }
        }
        else {
            skillInfoDisplay.SetSkill( cardCsvData, level, SkillInfoDisplay.DispSkillType.Normal );
        }

        bonusStatusDisplay.SetBonusStatus( _cardInfo );
    }

    public void SetCardStatus(int _cardID)
    {
        // Shorthand for level 1 and exp 0.
        SetCardStatus(_cardID, 1, 0);
    }

    public void SetCardStatus(int _cardID, int _level, int _exp)
    {
        if (TSingleton<CardDataContainer>.Instance == null) {
            return;
        }

        CardCsvData     cardCsvData = null;
        
        // An ID of 0 or below skips the lookup, so the skill panel gets null and shows its blank
        // state.
        if (_cardID > 0) {
            cardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(_cardID);
        }

        if (cardCsvData != null && cardCsvData.IsExistBonusSkill()) {
            skillInfoDisplay.SetSkill(cardCsvData, _level, SkillInfoDisplay.DispSkillType.Bonus);
        } else {
            skillInfoDisplay.SetSkill(cardCsvData, _level, SkillInfoDisplay.DispSkillType.Normal);
        }

        bonusStatusDisplay.SetBonusStatus( cardCsvData, _level, _exp );
    }
}

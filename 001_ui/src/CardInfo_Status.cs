/*
 * Fills the card status panel, either from a player's card record or from a card ID alone with
 * starting values. Both paths read the card's CSV row and the skill table. The card image loads
 * asynchronously and appears later through a callback.
 */
using UnityEngine;

public class CardInfo_Status : INSMonoBehaviour {
	[SerializeField] private UITexture cardImage;
	[SerializeField] private UISprite cardTypeIcon;
	[SerializeField] private ui.common.NumberTipSpriteLong level;
	[SerializeField] private UILabel levelMax;
	[SerializeField] private ui.common.BarBase levelUpBar;
	[SerializeField] private UILabel fame;
	[SerializeField] private UILabel cost;

	public bool setStatusData(proto.CardInfo cardInfo, ARTHUR_TYPE arthurType) {
        // Without the card table nothing is filled and false is returned.
        if (TSingleton<CardDataContainer>.Instance == null) {
            return false;
        }

		// カード画像.
        TextureMgr.loadCardIconAsync(cardInfo.cardid, 20, false,
            delegate(Texture2D tex2d)
	        {
			    cardImage.mainTexture = tex2d;
			},
            this
        );		

		// レベル.
		level.number = cardInfo.lv;

		// レベルアイコンの位置.
		Vector3 vec = cardTypeIcon.transform.localPosition;
		// Puts the type icon left of the level number, its centre half its scale away: a left edge
		// at x -40 with icon scale 24 gives x -52.
		vec.x = level.getLocalPositionFromPivot(UIWidget.Pivot.Left).x - cardTypeIcon.transform.localScale.x * 0.5f;
		cardTypeIcon.transform.localPosition = vec;

        //最大Lv.
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardInfo.cardid);
		// The max level text comes from the CSV row, while the bar below compares against lv_max
		// on the card record.
		levelMax.text = cardCsvData.lv_max.ToString();

		// レベルアップバー.
		if(cardInfo.lv < cardInfo.lv_max) {
			// Fraction of the current level done: now_lv_exp 30 and next_lv_exp 70 give 0.3.
			levelUpBar.setValue( (float)cardInfo.now_lv_exp / (float)(cardInfo.now_lv_exp + cardInfo.next_lv_exp) );
		} else {
			levelUpBar.setValue( 1.0f );
		}

		// フェイム.
		fame.text = cardInfo.fame.ToString();
		
		// コスト.
		ARTHUR_TYPE at = cardCsvData.GetArthurType();
        // The bonus skill cost applies only when a type is given and equals the card's own; NONE
        // or a mismatch shows the normal skill cost.
        if ((arthurType != ARTHUR_TYPE.NONE) && (at == arthurType))
        {
            SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.Instance.getSkillCsvData(CardUtility.GetBonusSkillID(cardCsvData));
            cost.text = skillCsvData.cost.ToString();
        }
        else
        {
            SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.Instance.getSkillCsvData(CardUtility.GetNormalSkillID(cardCsvData));
            cost.text = skillCsvData.cost.ToString();
        }

		return true;
	}

    public bool setStatusDataFromCardID(int cardID) {
        if (TSingleton<CardDataContainer>.Instance == null) {
            return false;
        }

        CardCsvData cardCsvData = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardID);

		// カード画像.
		TextureMgr.loadCardIconAsync(cardID, 20, false,
			delegate(Texture2D tex2d)
			{
				cardImage.mainTexture = tex2d;
			},
            this
		);		
		
		// レベル.
		level.number = 1;
        
        //最大Lv.
        levelMax.text = cardCsvData.lv_max.ToString();
		
		// レベルアップバー.
		levelUpBar.setValue( 0 );
		
		// フェイム.
		fame.text = "1";
		
		// コスト.
        SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.Instance.getSkillCsvData(CardUtility.GetNormalSkillID(cardCsvData));
        cost.text = skillCsvData.cost.ToString();

		return true;
	}
}

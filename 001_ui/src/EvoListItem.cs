/*
 * A list row showing one evolution option for the selected base card: the resulting card icon, its
 * status, a background bar by evolution type, the skill cost and whether level carries over. Awake
 * reuses a CardIcon20_00 found among the children, or loads one, and the load callback calls
 * updateItem so the row fills once the icon exists. updateItem reads the base unique id from
 * EvoFusion and, for card bases only, shows the index-th entry of the base card's evolution data.
 * Sphere and buddy bases return true without touching the row. A missing icon, scene or base
 * resets the row through ErrorDisplay. Later failed lookups return false and leave the row as it
 * was.
 */
using UnityEngine;
using ui.cardinfo;
using ui.common;
using Utility;
using fusion;

public class EvoListItem : DynamicPickerItem
{
	// ステータス
	[SerializeField]
	private CardInfoStatus status;

	// 背景
	[SerializeField]
	private UISprite bgSprite;
	
	// カードアイコンリンクポジション
	[SerializeField]
	private Transform cardIconLink;

	// カードが指定されていないとき
	[SerializeField]
	private GameObject noBaseCardIconObj;

	// カードが指定しているとき
	// 警告オブジェクト
	[SerializeField]
	private GameObject cautionObj;
	[SerializeField]
	private UILabel cautionLabel;

	// 使用コスト
	[SerializeField]
	private GameObject costIcon;
	[SerializeField]
	private NumberTipSpriteLong costNum;

	// カードアイコン
	private CardIcon20_00 cardIcon = null;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		CardIcon20_00[] cardIcons = base.GetComponentsInChildren<CardIcon20_00>(true);
		cardIcon = ArrayUtility.isNullOrEmpty(cardIcons) ? null : cardIcons[0];
		if (cardIcon == null)
		{
			UIMgr.create2DAsync("Card/Card20_00", cardIconLink, delegate(GameObject go)
			{
				if (go == null) return;
				
				bool isActive = true;
				// The link is made active long enough for GetComponentInChildren, which skips
				// inactive objects, to find the icon. It is switched off again below.
				if(cardIconLink.gameObject.activeSelf == false)
				{
					cardIconLink.gameObject.SetActive(true);
					isActive = false;
				}
				
				// UIMgrでnewしたオブジェクトをゲットする
				cardIcon = go.GetComponentInChildren<CardIcon20_00>();
				
				Collider[] colliders = cardIconLink.gameObject.GetComponentsInChildren<Collider>();
				foreach (Collider item in colliders)
				{
					item.enabled = false;
				}

				// ボックスコライダーだけ有効にする
				m_boxcolider.enabled = true;
				
				cardIcon.viewMode = CardIcon20_00.ViewMode.None;
				
				// setActiveをfalseにしている場合は外しておく
				// これをくっつけた後にビューモードなどを変更したいから先にくっつけない
				if (isActive == false)
				{
					cardIconLink.gameObject.SetActive(false);
				}
				
				// 初期化
				updateItem();
				
			}, this);
		}
		else
		{
			cardIcon.viewMode = CardIcon20_00.ViewMode.None;
		}
	}
	
	/// <summary>
	/// アイテム更新
	/// </summary>
	protected override bool updateItem()
	{
		// 初期化済みか
		if (cardIcon == null)
		{
			ErrorDisplay();
			return false;
		}
		
		// 現在のベースを取得する
		EvoFusion inst = TSceneBaseBehaviourSingleton<EvoFusion>.Inst;
		if (inst == null)
		{
			ErrorDisplay();
			return false;
		}
		
		long baseUniqueID = inst.GetBaseUniqueID();
		if (baseUniqueID <= 0)
		{
			// ベースが指定されていない
			ErrorDisplay();
			return false;
		}

		CardFusionDataPool poolinst = CardFusionDataPool.Inst;

		switch(poolinst.BaseType)
		{
		case CardFusionDataPool.BASE_TYPE.SPHERE:
			break;
		case CardFusionDataPool.BASE_TYPE.BUDDY:
			break;
		default:

			proto.CardInfo cardInfo = CardMgr.Inst.GetCardInfoFromUniqID(baseUniqueID);

			if (cardInfo == null)
			{
				return false;
			}
			
			CardEvoCsvData evoDatas = CardEvoDataContainer.Inst.getCardEvoCsvData(cardInfo.cardid);
			if (evoDatas == null)
			{
				return false;
			}
			
			// index comes from the picker row. Example: with two entries, the row at index 2 stops
			// here unchanged.
			if (index >= evoDatas.evo_infos.Length)
			{
				return false;
			}
			
			CardEvoCsvData.EvoInfo info = evoDatas.evo_infos[index];
			CardCsvData evoCsv = CardDataContainer.Inst.getCardCsvData(info.cardid);
			
			// 表示する
			noBaseCardIconObj.SetActive(false);
			
			// カードを表示
			cardIconLink.gameObject.SetActive(true);
			cardIcon.setData(evoCsv);

			// 警告表示
			cautionObj.SetActive(true);
			
			// NEW表示
			bool isNew = inst.isNewCardID(evoCsv.base_cardid);
			cardIcon.setNewIconVisible(isNew);
			
			// 背景表示
			SetBGDisp(info.type);
			
			// コスト表示
			SetCostDisp(evoCsv);
			
			
			// ステータス表示
			if (info.is_lv_takeover == true)
			{
				// 「○○から引継ぐ」
				cautionLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 20, 1));
				
				// The level carries over only when is_lv_takeover is set. Fame and love always
				// carry over.
				status.set(evoCsv.id, cardInfo.lv, cardInfo.fame, cardInfo.love);
			}
			else
			{
				// 「○○以外からは引継げない」
				cautionLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 20, 0));
				
				// 引き継がない場合レベルは1
				status.set(evoCsv.id, 1, cardInfo.fame, cardInfo.love);
			}

			break;
		}
		return true;
	}
	
	/// <summary>背景表示</summary>
	private void SetBGDisp(EVOLUTION_TYPE type)
	{
		// バー部分の定義
		//	1：ゴッド
		//	2：ノーマル
		//	3：ナイツ
		//	4：リミテッド
		int wk = 0;
		// Any type outside these four leaves wk at 0, giving suffix 00.
		switch (type)
		{
		case EVOLUTION_TYPE.NORMAL:	// 2：ノーマル
			wk = 2;
			break;
		case EVOLUTION_TYPE.GOD:	// 1：ゴッド
			wk = 1;
			break;
		case EVOLUTION_TYPE.KNIGHTS:	// 3：ナイツ
			wk = 3;
			break;
		case EVOLUTION_TYPE.LIMIT:	// 4：リミテッド
			wk = 4;
			break;
		}
		
		// This replaces the last two characters of the current sprite name with wk as two digits.
		// For example, a name ending in 02 becomes one ending in 01 for GOD. The name must be at
		// least two characters long.
		bgSprite.spriteName = string.Format("{0}{1:d2}",
		                                    bgSprite.spriteName.Substring(0, bgSprite.spriteName.Length - 2),
		                                    wk);
	}
	
	/// <summary>使用コスト表示</summary>
	private void SetCostDisp(CardCsvData cardCsv)
	{
		// The bonus skill's cost is used when present, otherwise the normal skill's. If the skill
		// lookup returns null, the cost display is hidden.
		int skillID;
		
		// カード単体のボーナススキルがあったら、それのコストをみる
		// ツインは見ないとおもわれます
		if (cardCsv.IsExistBonusSkill() == true)
		{
			skillID = cardCsv.GetBonusSkillID();
		}
		else
		{
			skillID = cardCsv.GetNormalSkillID();
		}
		
		// カードのスペルコストを表示する
		SkillCsvData skillCsv = SkillDataContainer.Inst.getPlayerSkillCsvData(skillID);
		if (skillCsv != null)
		{
			costIcon.SetActive(true);
			costNum.gameObject.SetActive(true);
			costNum.Value = skillCsv.cost;
		}
		else
		{
			costIcon.SetActive(false);
			costNum.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// エラー時の表示
	/// </summary>
	private void ErrorDisplay()
	{
		// Resets the row to its no-base look, with the background at the NORMAL bar.
		noBaseCardIconObj.SetActive(true);
		cardIconLink.gameObject.SetActive(false);
		status.clear();
		SetBGDisp(EVOLUTION_TYPE.NORMAL);
		cautionObj.SetActive(false);
		costIcon.SetActive(false);
		costNum.gameObject.SetActive(false);
	}
}

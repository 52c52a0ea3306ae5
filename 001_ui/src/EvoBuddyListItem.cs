/*
 * Shows, for the buddy chosen as evolution base, what evolving it yields. That is either the
 * evolved buddy, with each burst skill's turn and gauge cost before and after, or the over-limit
 * item it turns into. Awake reuses buddy and item icons already among the children, or loads them
 * asynchronously. Each load callback calls updateItem again, so the view fills once both icons
 * exist. updateItem reads the base unique id from the EvoFusion scene singleton and the buddy
 * records from BuddyDataContainer. It draws nothing unless CardFusionDataPool.IsBuddy is set.
 */
using UnityEngine;
using Utility;
using ui.common;
using fusion;

public class EvoBuddyListItem : DynamicPickerItem
{
	// 左側表示
	// 進化前バディアイコン
	[SerializeField]
	private Transform buddyIconLink;

	// 説明ラベル
	[SerializeField]
	private UILabel infoLabel;

	// スキル使用ターン
	[SerializeField]
	private UILabel[] beforeTurnLabel;
	[SerializeField]
	private UILabel[] afterTurnLabel;
	[SerializeField]
	private UnityEngine.Animation[] changeTurnEffectObj;

	// スキル必要ゲージ
	[SerializeField]
	private UILabel[] beforeGaugeLabel;
	[SerializeField]
	private UILabel[] afterGaugeLabel;
	[SerializeField]
	private UnityEngine.Animation[] changeGaugeEffectObj;

	// スキルアイコン
	[SerializeField]
	private BurstSkillImage[] skillIconImage;

	// アイテムアイコン
	[SerializeField]
	private Transform itemIconLink;

	// アイテム情報
	[SerializeField]
	private UILabel itemNameLabel;
	[SerializeField]
	private UILabel itemExpositionLabel;

	// バディアイコンオブジェ
	[SerializeField]
	private GameObject evoBuddyObj;

	// アイテムオブジェ
	[SerializeField]
	private GameObject evoItemObj;

	// NEWアイコン
	[SerializeField]
	private GameObject[] newImage;

	private BuddyIcon20_00 buddyIcon = null;
	private ItemIcon10_00 itemIcon = null;

	private int evoBuddyID = 0;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// バディアイコン生成
		BuddyIcon20_00[] buddyIcons = base.GetComponentsInChildren<BuddyIcon20_00>(true);
		// The search includes inactive children, so a prefab that already holds an icon needs no
		// load.
		buddyIcon = ArrayUtility.isNullOrEmpty(buddyIcons) ? null : buddyIcons[0];
		if (buddyIcon == null)
		{
			UIMgr.create2DAsync("Buddy/Buddy20_00", buddyIconLink, delegate(GameObject go)
			{
				if (go == null) return;

				// The link is switched on temporarily because GetComponentInChildren without
				// includeInactive skips objects that are inactive in the hierarchy.
				bool isActive = true;
				if(buddyIconLink.gameObject.activeSelf == false)
				{
					buddyIconLink.gameObject.SetActive(true);
					isActive = false;
				}

				// UIMgrでnewしたオブジェクトをゲットする
				buddyIcon = go.GetComponentInChildren<BuddyIcon20_00>();

				// This disables every collider under the link, the new icon's included, then
				// re-enables this item's own box collider so taps land on the list item.
				Collider[] colliders = buddyIconLink.gameObject.GetComponentsInChildren<Collider>();
				foreach (Collider item in colliders)
				{
					item.enabled = false;
				}

				// ボックスコライダーだけ有効にする
				m_boxcolider.enabled = true;

				buddyIcon.viewMode = CardIcon20_00.ViewMode.None;

				// setActiveをfalseにしている場合は外しておく
				// これをくっつけた後にビューモードなどを変更したいから先にくっつけない
				if (isActive == false)
				{
					buddyIcon.gameObject.SetActive(false);
				}
				
				// 初期化
				updateItem();

			}, this);
		}
		else
		{
			buddyIcon.viewMode = CardIcon20_00.ViewMode.None;
		}

		// アイテムアイコン生成
		ItemIcon10_00[] itemIcons = base.GetComponentsInChildren<ItemIcon10_00>(true);
		itemIcon = ArrayUtility.isNullOrEmpty(itemIcons) ? null : itemIcons[0];
		if (itemIcon == null)
		{
			UIMgr.create2DAsync("Item/Item10_00", itemIconLink, delegate(GameObject go)
			{
				if (go == null) return;

				bool isActive = true;
				if(itemIconLink.gameObject.activeSelf == false)
				{
					itemIconLink.gameObject.SetActive(true);
					isActive = false;
				}

				// UIMgrでnewしたオブジェクトをゲットする
				itemIcon = go.GetComponentInChildren<ItemIcon10_00>();

				Collider[] colliders = itemIconLink.gameObject.GetComponentsInChildren<Collider>();
				foreach (Collider item in colliders)
				{
					item.enabled = false;
				}

				// ボックスコライダーだけ有効にする
				m_boxcolider.enabled = true;

				// setActiveをfalseにしている場合は外しておく
				// これをくっつけた後にビューモードなどを変更したいから先にくっつけない
				if (isActive == false)
				{
					itemIcon.gameObject.SetActive(false);
				}
				
				// 初期化
				updateItem();

			}, this);
		}
	}

	protected override bool updateItem()
	{
		// updateItem returns false until both async loads have finished. ErrorDisplay leaves the
		// view unchanged.
		if (buddyIcon == null || itemIcon == null)
		{
			ErrorDisplay();
			return false;
		}

		EvoFusion inst = TSceneBaseBehaviourSingleton<EvoFusion>.Inst;
		if (inst == null)
		{
			ErrorDisplay();
			return false;
		}

		long baseUniqueID = inst.GetBaseUniqueID();
		// A base id of 0 or below means no base is chosen.
		if (baseUniqueID <= 0)
		{
			ErrorDisplay();
			return false;
		}

		// 現状一段のみの進化
		CardFusionDataPool poolinst = CardFusionDataPool.Inst;

		// For a non-buddy base nothing is drawn, yet the method still returns true.
		if(poolinst.IsBuddy == true)
		{
			// 選択されているバディ情報から取得
			proto.BuddyInfo buddyInfo = CardMgr.Inst.GetBuddyInfo(baseUniqueID);
			
			BuddyCsvData buddyCsvData = BuddyDataContainer.Inst.getBuddyCsvData(buddyInfo.buddyid);
			BuddyCsvData.SKILL[] skillCsvData = BuddyDataContainer.Inst.GetSkills(buddyCsvData);

			// evo_id takes priority over overlimit_item. With neither set, both panels and both
			// icons are hidden.
			if( buddyCsvData.evo_id != 0 )
			{
				// 進化体（バディ）
				BuddyCsvData evoBuddyData = BuddyDataContainer.Inst.getBuddyCsvData(buddyCsvData.evo_id);
				BuddyCsvData.SKILL[] evoSkillCsvData = BuddyDataContainer.Inst.GetSkills(evoBuddyData);

				infoLabel.text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 30, 14 );

				evoBuddyObj.SetActive(true);
				evoItemObj.SetActive(false);

				buddyIcon.gameObject.SetActive(true);
				buddyIcon.setData(evoBuddyData);

				// A slot shows NEW only if the buddy's level reaches the evolved skill's release
				// level and the limit count that slot needs is above the base's limit_count but
				// within the evolved form's. Example: need 3, base 2, evolved 4 shows NEW, while
				// base 3 hides it.
				for ( int i = 0; i < newImage.Length; ++i )
				{
					int evoLevel = evoSkillCsvData[i].release_lv;
					int newLimitCount = BuddyDataContainer.Inst.GetMissingLimitCount(buddyCsvData, i); 
					if( buddyInfo.lv >= evoLevel )
					{
						if( evoBuddyData.limit_count >= newLimitCount && buddyCsvData.limit_count < newLimitCount )
						{
							newImage[i].SetActive(true);
						}
						else
						{
							newImage[i].SetActive(false);
						}
					}
					else
					{
						newImage[i].SetActive(false);
					}
				}

				// Before-values are written only for slots the base buddy has, and after-values
				// only for slots the evolved form has. Other slots keep their earlier text.
				for (int i = 0; i < skillIconImage.Length; ++i)
				{
					// 発動前ターン | ゲージリンク
					if( i < skillCsvData.Length )
					{
						beforeTurnLabel[i].text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 150, 1, skillCsvData[i].charge_turn );
						beforeGaugeLabel[i].text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 150, 0, skillCsvData[i].gauge_cost );

						// The label is white when the evolved form has a skill in this slot and
						// the buddy's level reaches its release level, and gray otherwise. The
						// after side uses the same test.
						if( evoBuddyData.skill_id.skills[i].skillid != 0 && buddyInfo.lv >= evoSkillCsvData[i].release_lv )
						{
							beforeTurnLabel[i].color = Color.white;
							beforeGaugeLabel[i].color = Color.white;
						}
						else
						{
							beforeTurnLabel[i].color = Color.gray;
							beforeGaugeLabel[i].color = Color.gray;
						}
					}

					// 発動後ターン | ゲージリンク
					if( i < evoSkillCsvData.Length )
					{
						changeTurnEffectObj[i].gameObject.SetActive(true);
						changeGaugeEffectObj[i].gameObject.SetActive(true);

						afterTurnLabel[i].text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 150, 1, evoSkillCsvData[i].charge_turn );
						afterGaugeLabel[i].text = StrTable.format( StrTable.MAIN_ID.CARD_INFO, 150, 0, evoSkillCsvData[i].gauge_cost );

						if( evoBuddyData.skill_id.skills[i].skillid != 0 && buddyInfo.lv >= evoSkillCsvData[i].release_lv )
						{
							skillIconImage[i].setColor(Color.white);
							afterTurnLabel[i].color = Color.green;
							afterGaugeLabel[i].color = Color.green;

							changeTurnEffectObj[i].Play();
							changeGaugeEffectObj[i].Play();
						}
						else
						{
							skillIconImage[i].setColor(Color.gray);
							afterTurnLabel[i].color = Color.gray;
							afterGaugeLabel[i].color = Color.gray;

							// エフェクトストップしなきゃだめー
							// コルーチンで回してると非常駐なのでストップしていると次回の時に進まないので
							// 途中で変わったらストップする
							changeTurnEffectObj[i].Stop();
							changeGaugeEffectObj[i].Stop();
						}

						skillIconImage[i].setImage(evoSkillCsvData[i].genre);
					}
				}
			}
			else if( buddyCsvData.overlimit_item != 0 )
			{
				// 進化体（アイテム）
				ItemCsvData itemCsvData = ItemDataContainer.Inst.getItemCsvData(buddyCsvData.overlimit_item);

				// アイテム
				evoItemObj.SetActive(true);
				evoBuddyObj.SetActive(false);

				itemIcon.gameObject.SetActive(true);
				itemIcon._setDataFromID( buddyCsvData.overlimit_item );
				itemIcon.setNum(buddyCsvData.overlimit_item_num);
				// The count is shown only above 1, so 1 hides it and 2 shows "2".
				itemIcon.setNumVisible( buddyCsvData.overlimit_item_num > 1 );

				itemNameLabel.text = itemCsvData.name;
				itemExpositionLabel.text = itemCsvData.description;
			}
			else
			{
				evoBuddyObj.SetActive(false);
				evoItemObj.SetActive(false);

				buddyIcon.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(false);
			}
		}

		return true;
	}

	private void ErrorDisplay()
	{
		// 本来は何もでないのだが…
	}
}

/*
 * Renders one row of the buddy skill list using state held by the BuddySkillListWindow singleton.
 * Awake records default scales and positions, then loads a buddy icon prefab asynchronously under
 * cardLinkObj. When the icon arrives, its colliders are disabled and updateItem runs. updateItem
 * chooses content by the window's Mode: in ABILITY mode it shows the skill at item_index of the
 * first buddy, and in BURST mode it shows the passive skill of the buddy at item_index. It then
 * stretches the backgrounds and the row size to fit the line count of the explanation text.
 */
using UnityEngine;
using ui.common;

namespace ui.decksl
{
	//! サポートスキルの行項目.
	public class BuddySkillListItem : VariableListItem
	{
		[SerializeField] UISprite baseImg;
		[SerializeField] UISprite base1Img;
		[SerializeField] GameObject cardLinkObj;
		[SerializeField] SkillListCardControl cardctrl;
		[SerializeField] SKILL_GROUP skillGrp;
		[SerializeField] VariableList parentList;
		[SerializeField] Color offColor;

		BuddyIcon20_00 buddyIcon;
		/// <summary>
		/// Captured in Awake so each updateItem grows the background from the original scale
		/// instead of compounding the previous stretch.
		/// </summary>
		Vector3 defBaseImgScale = Vector3.zero;
		Vector3 defBase1ImgScale = Vector3.zero;

		//! 一個のスキル情報のグループ情報.
		[System.Serializable]
		struct SKILL_GROUP
		{
			public GameObject obj;
			public BurstSkillImage skillIcon;
			public UILabel explanLbl;
			public int explanLblLineH;
			public Vector3 defClassIconPos;
			public Vector3 defExplanLblPos;
		}

		protected override void Awake()
		{
			base.Awake();

			defBaseImgScale = baseImg.transform.localScale;
			defBase1ImgScale = base1Img.transform.localScale;

			// Default positions are saved so the vertical offset in updateItem is applied to the
			// original layout, not accumulated across updates.
			skillGrp.defClassIconPos = skillGrp.skillIcon.transform.localPosition;
			skillGrp.defExplanLblPos = skillGrp.explanLbl.transform.localPosition;

			// The load is asynchronous, so buddyIcon stays null until the callback runs, and
			// updateItem returns false until then.
			UIMgr.create2DAsync
			(
			 "Buddy/Buddy20_00",
			 cardLinkObj.transform,
			 (GameObject obj) =>
			 {
				 if(obj == null)
				 {
					 return;
				 }

				 buddyIcon = obj.GetComponent<BuddyIcon20_00>();

				 //ボタンとか無効
				 var collider = obj.GetComponents<Collider>();
				 // Turns off every collider on the icon object so it takes no input inside the
				 // list row.
				 foreach(var col in collider)
				 {
					 col.enabled = false;
				 }

				 // Refreshes the row now that the icon exists, because earlier updates returned
				 // early on the null icon.
				 updateItem();
			 },
			 this
			);

			// Hands the parent list to the card control, which notifyScroll then forwards scroll
			// events to.
			cardctrl.vl = parentList;
		}

		protected override void OnDestroy()
		{
			// The icon was created by this item's async load, so it is destroyed together with the
			// item.
			if (buddyIcon != null)
			{
				Destroy(buddyIcon.gameObject);
			}

			base.OnDestroy();
		}

		//! スクロールされた時にコールされる.
		public override void notifyScroll()
		{
			base.notifyScroll();

			cardctrl.notifyScroll();
		}

		//! 行アイテムの更新処理.
		protected override bool updateItem()
		{
			if (buddyIcon == null)
			{
				return false;
			}

			if (BuddySkillListWindow.Instance == null)
			{
				return false;
			}

			switch (BuddySkillListWindow.Instance.Mode)
			{
				case BuddySkillListWindow.MODE.ABILITY:
				{
					buddyIcon.gameObject.SetActive(false);
					skillGrp.skillIcon.gameObject.SetActive(true);

					// In ability mode every row belongs to the first buddy, and item_index selects
					// which of its skills to show.
					var buddyInfo = BuddySkillListWindow.Instance.GetBuddyInfo(0);
					if (buddyInfo == null)
					{
						return false;
					}
					var buddyCsv = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyInfo.buddyid);
					var skill = TSingleton<BuddyDataContainer>.instance.GetSkill(buddyCsv, item_index);
					var csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skill.skillid);


					skillGrp.skillIcon.setImage(skill.genre);
					// A skill shows as unlocked only when its slot has a nonzero skill id and the
					// buddy's level has reached release_lv. Otherwise the text is built at
					// release_lv and drawn in offColor with a gray icon.
					if (buddyCsv.skill_id.skills[item_index].skillid != 0 && buddyInfo.lv >= skill.release_lv)
					{
						skillGrp.explanLbl.text = TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(csv.explan, csv, buddyInfo.lv);
						skillGrp.explanLbl.color = Color.black;
						skillGrp.skillIcon.setColor(Color.white);
					}
					else
					{
						skillGrp.explanLbl.text = TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(csv.explan, csv, skill.release_lv);
						skillGrp.explanLbl.color = offColor;
						skillGrp.skillIcon.setColor(Color.gray);
					}
				}
					break;

				case BuddySkillListWindow.MODE.BURST:
				{
					buddyIcon.gameObject.SetActive(true);
					skillGrp.skillIcon.gameObject.SetActive(false);

					// In burst mode each row is a different buddy, chosen by item_index.
					var buddyInfo = BuddySkillListWindow.Instance.GetBuddyInfo(item_index);
					if (buddyInfo == null)
					{
						return false;
					}
					var buddyCsv = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyInfo.buddyid);
					var csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddyCsv.skill_id.passive_skillid);

					skillGrp.explanLbl.text = TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(csv.explan, csv, buddyInfo.lv);
					buddyIcon.setDataFromBuddyInfo(buddyInfo);
					buddyIcon.SetVisibleLockIcon(false);
				}
					break;
				default:
					break;
			}


			// 部品ごとのアップデート.
			Vector3 classIconPos = skillGrp.defClassIconPos;
			Vector3 explanLblPos = skillGrp.defExplanLblPos;
			// Layout depends on the line count: up to four lines fit the default height, and each
			// extra line adds explanLblLineH. Example: 6 lines with explanLblLineH 20 give upperH
			// = 20 × 2 = 40.
			string[] splits = skillGrp.explanLbl.text.Split('\n');

			float upperH;
			if (splits.Length > 4)
			{
				upperH = (float)skillGrp.explanLblLineH * (float)(splits.Length - 4);
			}
			else
			{
				upperH = 0;
			}

			float h = upperH;
			float baseImgH = defBaseImgScale.y + h;
			float base1ImgH = defBase1ImgScale.y + h;

			// Moving down by half the added height keeps the icon and label centred in the taller
			// background. With the 40 above, both move down by 20.
			classIconPos.y -= h / 2.0f;
			explanLblPos.y -= h / 2.0f;

			skillGrp.skillIcon.transform.localPosition = classIconPos;
			skillGrp.explanLbl.transform.localPosition = explanLblPos;

			// 折り返し行で行の高さが低く見える対策.
			size = new Vector3(size.x, baseImgH, 0);
			// hitsize copies the stretched size so the parent list spaces and hit-tests the row at
			// its new height.
			hitsize = size;

			baseImg.transform.localScale = new Vector3(baseImg.transform.localScale.x, baseImgH, 1.0f);
			base1Img.transform.localScale = new Vector3(base1Img.transform.localScale.x, base1ImgH, 1.0f);

			return true;
		}
	}
}

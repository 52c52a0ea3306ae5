/*
 * Shows one gacha result in a picker row, picking a card, sphere, buddy or item layout by reward
 * type. Start removes any card or sphere icon already under the row and loads card, sphere and
 * buddy icon prefabs asynchronously. A shared counter tracks those loads so the row refreshes once
 * all three have answered. updateItem fetches the result for the row's index from the GachaResult
 * scene singleton and hides every group. It then shows the matching group and fills it from master
 * data and the player's owned objects. Owned results enable a detail button, whose handler reports
 * the row's index back to GachaResult.
 */
using System;
using UnityEngine;


namespace ui.gacha {
	/// <summary>
	/// ダイナミックピッカー.
	/// </summary>
	public class GachaRe_RewardPickerItem : ui.common.DynamicPickerItem {
#region 定義：引用用
		/// <summary>
		/// カードグループ.
		/// </summary>
		[Serializable]
		struct CARD_GROUP {
			/// <summary>
			/// These references make up the card layout; updateItem shows at most one of the card,
			/// sphere, buddy and item groups, sometimes together with the material group.
			/// </summary>
			public GameObject obj;								//! ルートオブジェクト.
			public Transform link_icon;                         //! 紐づけアイコン.
			public ui.common.CardIcon20_00 icon;				//! アイコン.
			public UILabel name_lbl;							//! 名前ラベル.
			public GameObject status_set_obj;					//! ステータス達親オブジェクト.
			public UILabel hp_lbl;								//! 体力ラベル.
			public UILabel atk_lbl;                             //! 物攻ラベル.
			public UILabel int_lbl;                             //! 命攻ラベル.
			public UILabel mnd_lbl;                             //! 防御ラベル.
			public common.SlashSegmentNumber2 lv;               //! レベル.
			public UISprite rarity_spr;                         //! レアリティスプライト.
		}

		/// <summary>
		/// スフィアグループ.
		/// </summary>
		[Serializable]
		struct SPHERE_GROUP {
			public GameObject obj;								//! ルートオブジェクト.
			public Transform link_icon;                         //! 紐づけアイコン.
			public ui.common.Sphere20_00 icon;					//! アイコン.
			public UILabel name_lbl;							//! 名前ラベル.
			public UILabel info_lbl;							//! スフィア情報.
			public common.SlashSegmentNumber2 lv;				//! レベル.
			public UISprite rarity_spr;                         //! レアリティスプライト.
			public sphrinfo.SphrInfoOverPower over_power;		//! オーバーパワー.
		}

		/// <summary>
		/// バディーグループ.
		/// </summary>
		[Serializable]
		struct BUDDY_GROUP {
			public GameObject obj;								//! ルートオブジェクト.
			public Transform link_icon;                         //! 紐づけアイコン.
			public ui.common.BuddyIcon20_00 icon;				//! アイコン.
			public UILabel name_lbl;							//! 名前ラベル.
			public common.SlashSegmentNumber2 lv;				//! レベル.
			public sphrinfo.SphrInfoOverPower over_power;		//! オーバーパワー.
		}

		/// <summary>
		/// アイテムグループ.
		/// </summary>
		[Serializable]
		struct ITEM_GROUP {
			public GameObject obj;								//! ルートオブジェクト.
			public ui.common.RewardIcon icon;					//! アイコン.
			public UILabel name_lbl;							//! 名前ラベル.
			public UILabel info_lbl;							//! 説明ラベル.
			public UILabel num_lbl;								//! 数ラベル.
		}

		/// <summary>
		/// 進化素材グループ.
		/// </summary>
		[Serializable]
		struct MATERIAL_GROUP {
			/// <summary>
			/// Shown with the card or item group when auto fusion or auto love-up consumed the
			/// result; num_obj holds the consumed count.
			/// </summary>
			public GameObject obj;								//! ルートオブジェクト.
			public GameObject num_obj;							//! 数オブジェクト.
			public UILabel num_lbl;								//! 数ラベル.
		}
#endregion
#region メンバ変数
		/// <summary>
		/// カードグループ.
		/// </summary>
		[SerializeField]
		CARD_GROUP m_card_grp;
		/// <summary>
		/// スフィアグループ.
		/// </summary>
		[SerializeField]
		SPHERE_GROUP m_sphere_grp;
		/// <summary>
		/// バディーグループ.
		/// </summary>
		[SerializeField]
		BUDDY_GROUP m_buddy_grp;
		/// <summary>
		/// アイテムグループ.
		/// </summary>
		[SerializeField]
		ITEM_GROUP m_item_grp;
		/// <summary>
		/// 進化素材グループ.
		/// </summary>
		[SerializeField]
		MATERIAL_GROUP m_material_grp;
		/// <summary>
		/// 情報ラベル.
		/// </summary>
		[SerializeField]
		UILabel m_text_lbl;
		/// <summary>
		/// 詳細ボタン.
		/// </summary>
		[SerializeField]
		GameObject m_detail_btn;
#endregion
#region 関数：Unity
		/// <summary>
		/// "初期化"を行います.
		/// </summary>
		void Start() {
			// One count per async load below; each callback decrements it even when the load
			// returned no object, so a failed load still lets the last callback refresh the row.
			int load_icon_count = 3;
			m_card_grp.icon = this.gameObject.GetComponentInChildren<ui.common.CardIcon20_00>();
			if(m_card_grp.icon != null) {
				// A pre-placed icon is removed so the loaded prefab becomes the only card icon.
				GameObject.Destroy(m_card_grp.icon.gameObject);
				m_card_grp.icon = null;
			}
			UIMgr.create2DAsync("Card/Card20_00", m_card_grp.link_icon, (ob) => {
				--load_icon_count;
				if(ob != null) {
					// If an icon is already set, the newly loaded object is destroyed, so the
					// group keeps a single icon.
					if(m_card_grp.icon == null) {
						m_card_grp.icon = ob.GetComponent<ui.common.CardIcon20_00>();
						if(m_card_grp.icon != null) {
							m_card_grp.icon.viewMode = ui.common.CardIcon20_00.ViewMode.None; //カードの詳細を開かない
						}
					}
					else {
						GameObject.Destroy(ob);
					}
				}
				if(load_icon_count <= 0) {
					// Any updateItem call made before the icons arrived skipped their setup
					// through the null checks; this call fills them in.
					this.updateItem();
				}
			}, this);

			m_sphere_grp.icon = this.gameObject.GetComponentInChildren<ui.common.Sphere20_00>();
			if(m_sphere_grp.icon != null) {
				GameObject.Destroy(m_sphere_grp.icon.gameObject);
				m_sphere_grp.icon = null;
			}
			UIMgr.create2DAsync("Sphere/Sphere20_00", m_sphere_grp.link_icon, (ob) => {
				--load_icon_count;
				if(ob != null) {
					if(m_sphere_grp.icon == null) {
						m_sphere_grp.icon = ob.GetComponent<ui.common.Sphere20_00>();
						if(m_sphere_grp.icon != null) {
							m_sphere_grp.icon.viewMode = ui.common.CardIcon20_00.ViewMode.None; //カードの詳細を開かない
						}
					}
					else {
						GameObject.Destroy(ob);
					}
				}
				if(load_icon_count <= 0) {
					this.updateItem();
				}
			}, this);

			UIMgr.create2DAsync("Buddy/Buddy20_00", m_buddy_grp.link_icon, (ob) => {
				--load_icon_count;
				if(ob != null) {
					if(m_buddy_grp.icon == null) {
						m_buddy_grp.icon = ob.GetComponent<ui.common.BuddyIcon20_00>();
						if(m_buddy_grp.icon != null) {
							m_buddy_grp.icon.viewMode = ui.common.CardIcon20_00.ViewMode.None; //カードの詳細を開かない
						}
					}
					else {
						GameObject.Destroy(ob);
					}
				}
				if(load_icon_count <= 0) {
					this.updateItem();
				}
			}, this);
		}

		/// <summary>
		/// 破棄処理.
		/// </summary>
		protected override void OnDestroy() {
			// Each loaded icon is destroyed and its reference cleared before the base class tears
			// down.
			if(m_card_grp.icon != null) {
				GameObject.Destroy(m_card_grp.icon.gameObject);
				m_card_grp.icon = null;
			}
			if(m_sphere_grp.icon != null) {
				GameObject.Destroy(m_sphere_grp.icon.gameObject);
				m_sphere_grp.icon = null;
			}
			if(m_buddy_grp.icon != null) {
				GameObject.Destroy(m_buddy_grp.icon.gameObject);
				m_buddy_grp.icon = null;
			}

			base.OnDestroy();
		}
#endregion
#region 関数
		/// <summary>
		/// アイテム更新.
		/// </summary>
		protected override bool updateItem() {
			// A null result makes the row report failure and leaves its display untouched.
			GachaResult.ResultData data = TSceneBaseBehaviourSingleton<GachaResult>.Instance.GetResultData(index);
			if(data == null) {
				return false;
			}

			// Every group starts hidden so that only the branch below decides what shows; the
			// branches also set each toggle they use, since an earlier call on this row may have
			// left it in another state.
			m_card_grp.obj.SetActive(false);
			m_sphere_grp.obj.SetActive(false);
			m_buddy_grp.obj.SetActive(false);
			m_item_grp.obj.SetActive(false);
			m_material_grp.obj.SetActive(false);
			switch((REWARD_TYPE)data.reward_info.type) {
			// カード.
			case REWARD_TYPE.CARD_STACK:
			case REWARD_TYPE.CARD: {
					// A missing icon is skipped, but the name, rarity and status below are still
					// filled.
					m_card_grp.obj.SetActive(true);
					int card_id = data.reward_info.reward_typeid;
					if(m_card_grp.icon != null) {
						m_card_grp.icon.gameObject.SetActive(true);
						m_card_grp.icon.setDataFromID(card_id);
						m_card_grp.icon.viewMode = ui.common.CardIcon20_00.ViewMode.None; //カードの詳細を開かない
						m_card_grp.icon.setNewIconVisible(data.is_new);
						m_card_grp.icon.setCardNum(data.num);
					}
					CardCsvData csv = TSingleton<CardDataContainer>.Instance.getCardCsvData(card_id);
					m_card_grp.name_lbl.text = csv.name;
					int limit = csv.limit_count;

					// レアリティ.
					m_card_grp.rarity_spr.spriteName = string.Format("GachaRe_Rarity_{0:d2}", csv.rarity);
					// Limit adds a suffix: rarity 4 with limit 2 gives "GachaRe_Rarity_04_02", and
					// with limit 0 just "GachaRe_Rarity_04".
					if(limit > 0) {
						m_card_grp.rarity_spr.spriteName += string.Format("_{0:d2}", limit);
					}

					CardMgr card_mgr = TSingleton<CardMgr>.Instance;
					// Auto fusion takes precedence over owned data: the card shows no stats, level
					// or detail button, only the material group and a message.
					if(data.auto_fusion_used_num >= 1) {
						m_text_lbl.text = StrTable.format(StrTable.MAIN_ID.AUTO_FUSION, 20);		// カードの融合経験値になりました
						m_card_grp.status_set_obj.SetActive(false);
						m_card_grp.lv.gameObject.SetActive(false);
						m_material_grp.obj.SetActive(true);
						// The consumed count appears only for CARD_STACK rewards; a plain CARD
						// hides it.
						if(data.reward_info.type == (int)REWARD_TYPE.CARD_STACK) {
							m_material_grp.num_lbl.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 0, data.auto_fusion_used_num);
							m_material_grp.num_obj.SetActive(true);
						}
						else {
							m_material_grp.num_obj.SetActive(false);
						}
						m_text_lbl.gameObject.SetActive(true);
						m_detail_btn.SetActive(false);
					}
					else if(data.uniqid != 0 || card_mgr.isStackCard(card_id)) {
						// Reached when the result has a unique id or the card is a stack card, so
						// the unique id may be 0 here; stats come from CardUtility for that id
						// pair.
						proto.CardInfo info = CardUtility.GetCardInfoFromID(data.uniqid, card_id);
						m_card_grp.hp_lbl.text = info.hp.ToString();
						m_card_grp.atk_lbl.text = info.atkp.ToString();
						m_card_grp.int_lbl.text = info.intp.ToString();
						m_card_grp.mnd_lbl.text = info.mndp.ToString();
						m_card_grp.lv.SetNumbers(info.lv, info.lv_max);
						m_card_grp.status_set_obj.SetActive(true);
						m_card_grp.lv.gameObject.SetActive(true);
						m_detail_btn.SetActive(true);
						m_text_lbl.gameObject.SetActive(false);
					}
					else {
						// Neither owned nor stackable, so a text message replaces the stats and
						// the detail button stays hidden.
						m_text_lbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 11);		// 戦闘データがありません。
						m_card_grp.status_set_obj.SetActive(false);
						m_card_grp.lv.gameObject.SetActive(false);
						m_detail_btn.SetActive(false);
						m_text_lbl.gameObject.SetActive(true);
					}
					break;
				}
			// スフィア.
			case REWARD_TYPE.SPHR: {
					m_sphere_grp.obj.SetActive(true);
					int sphr_id = data.reward_info.reward_typeid;
					if(m_sphere_grp.icon != null) {
						m_sphere_grp.icon.gameObject.SetActive(true);
						m_sphere_grp.icon.setDataFromID(sphr_id);
						m_sphere_grp.icon.viewMode = ui.common.CardIcon20_00.ViewMode.None; //カードの詳細を開かない
						m_sphere_grp.icon.setNewIconVisible(data.is_new);
					}
					SphrCsvData csv = TSingleton<SphrContainer>.Instance.getData(sphr_id);
					m_sphere_grp.name_lbl.text = csv.name;

					// レアリティ.
					int rarity_id = 0;
					// Unlisted rarities keep rarity_id 0, giving "GachaRe_SphereRarity_00", while
					// RARE gives "GachaRe_SphereRarity_02".
					switch((RARITY)csv.rarity) {
					case RARITY.NORMAL:       rarity_id = 1; break;
					case RARITY.RARE:         rarity_id = 2; break;
					case RARITY.MILLIONRARE:  rarity_id = 3; break;
					}
					m_sphere_grp.rarity_spr.spriteName = string.Format("GachaRe_SphereRarity_{0:d2}", rarity_id);
					// The over-power display receives the sphere's master data and a two-slot
					// format string rather than a finished sprite name.
					m_sphere_grp.over_power.set(csv, "GachaRe_SphereRarity_{0:d2}_{1:d2}");

					// Unlike cards, spheres show level and detail only with a unique id, and the
					// level cap comes from master data rather than from the owned sphere.
					if(data.uniqid != 0) {
						CardMgr card_mgr = TSingleton<CardMgr>.Instance;
						proto.SphrInfo info = card_mgr.GetSphereInfo(data.uniqid);
						m_sphere_grp.lv.SetNumbers(info.lv, csv.max_level);
						m_sphere_grp.info_lbl.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 25);		// 限界突破補完済み
						m_sphere_grp.info_lbl.gameObject.SetActive(true);
						m_sphere_grp.lv.gameObject.SetActive(true);
						m_detail_btn.SetActive(true);
						m_text_lbl.gameObject.SetActive(false);
					}
					else {
						m_text_lbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 11);		// 戦闘データがありません。
						m_sphere_grp.info_lbl.gameObject.SetActive(false);
						m_sphere_grp.lv.gameObject.SetActive(false);
						m_detail_btn.SetActive(false);
						m_text_lbl.gameObject.SetActive(true);
					}
					break;
				}
			// バディー
			case REWARD_TYPE.BUDDY: {
					m_buddy_grp.obj.SetActive(true);
					int buddy_id = data.reward_info.reward_typeid;
					if(m_buddy_grp.icon != null) {
						m_buddy_grp.icon.gameObject.SetActive(true);
						m_buddy_grp.icon.setDataFromID(buddy_id);
						m_buddy_grp.icon.viewMode = ui.common.CardIcon20_00.ViewMode.None; //カードの詳細を開かない
						m_buddy_grp.icon.setNewIconVisible(data.is_new);
					}
					BuddyCsvData csv = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy_id);
					m_buddy_grp.name_lbl.text = csv.name;

					// This group has no separate rarity sprite; the over-power display receives
					// the buddy's limit_count and a two-slot format string.
					m_buddy_grp.over_power.set(SPHR_TYPE.CHALICE, 1, csv.limit_count, "GachaRe_BuddyRarity_{0:d2}_{1:d2}");

					if(data.uniqid != 0) {
						CardMgr card_mgr = TSingleton<CardMgr>.Instance;
						proto.BuddyInfo info = card_mgr.GetBuddyInfo(data.uniqid);
						// The owned buddy supplies the current level, and master data lv_max
						// supplies the cap.
						m_buddy_grp.lv.SetNumbers(info.lv, csv.lv_max);
						m_buddy_grp.lv.gameObject.SetActive(true);
						m_detail_btn.SetActive(true);
						m_text_lbl.gameObject.SetActive(false);
					}
					else {
						m_text_lbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 11);		// 戦闘データがありません。
						m_buddy_grp.lv.gameObject.SetActive(false);
						m_detail_btn.SetActive(false);
						m_text_lbl.gameObject.SetActive(true);
					}
					break;
				}
			// アイテム.
			default: {
					m_item_grp.obj.SetActive(true);
					m_item_grp.name_lbl.text = Reward.getName(data.reward_info);
					// Items consumed by auto love-up show the material group with the consumed
					// count instead of the description.
					if(data.auto_loveup_used_num >= 1) {
						m_text_lbl.text = StrTable.format(StrTable.MAIN_ID.AUTO_FUSION, 20, 1);		// 進化素材になりました
						m_material_grp.num_lbl.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 0, data.auto_loveup_used_num);
						m_item_grp.info_lbl.gameObject.SetActive(false);
						m_material_grp.obj.SetActive(true);
						m_material_grp.num_obj.SetActive(true);
						m_detail_btn.SetActive(false);
						m_text_lbl.gameObject.SetActive(true);
					}
					else {
						m_item_grp.info_lbl.text = Reward.getDescription(data.reward_info);
						m_item_grp.info_lbl.gameObject.SetActive(true);
						m_detail_btn.SetActive(false);
						m_text_lbl.gameObject.SetActive(false);
					}
					// Both item paths set the icon and the reward count.
					m_item_grp.icon.setReward(data.reward_info, false, false);
					m_item_grp.num_lbl.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 0, data.reward_info.num);
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// 詳細ボタン押下判定.
		/// </summary>
		/// <param name="go">pickerアイテム.</param>
		void OnDetailButton(GameObject go) {
			// Passes only this row's index to the GachaResult singleton.
			TSceneBaseBehaviourSingleton<GachaResult>.Instance.OnDetailButton(index);
		}
#endregion
	} //class GachaRe_RewardPickerItem : ui.common.DynamicPickerItem
} //namespace ui.gacha

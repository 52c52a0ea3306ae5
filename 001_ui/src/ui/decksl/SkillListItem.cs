/*
 * Renders one row of the deck skill list from the card at this row's index in SkillListWindow.
 * Awake records the default sizes and positions, then loads a card icon asynchronously and redraws
 * once it arrives. In the skill modes the row shows the card's skill text with a type icon and
 * grows with the text. In subprofile mode it fills a nested list of group names and grows to fit
 * it. The new height goes to the row's layout size, its hit size and both background scales.
 */
using UnityEngine;
using System;
using decksl;

namespace ui.decksl
{
	public class SkillListItem : ui.common.VariableListItem
	{
		[Serializable]
		struct SKILL_GROUP
		{
			public GameObject obj;
			public UISprite class_icon;
			public UILabel explan_lbl;
			public int explan_lbl_line_h;

			public Vector3 def_class_icon_pos;
			public Vector3 def_explan_lbl_pos;
		};

		[Serializable]
		struct SUBPROFILE_GROUP
		{
			public GameObject obj;
			public ui.common.DynamicList subprofile_list;
		};


		[SerializeField]
		UISprite m_base_img;

		[SerializeField]
		UISprite m_base1_img;


		[SerializeField]
		GameObject m_card_link_obj;

		[SerializeField]
		SkillListCardControl m_cardctrl;

		[SerializeField]
		SKILL_GROUP m_skill_grp;

		[SerializeField]
		SUBPROFILE_GROUP m_subprofile_grp;


		[SerializeField]
		ui.common.VariableList m_parent_list;

		ui.common.CardIcon20_00 m_card_icon = null;

		Vector3 m_def_base_img_scale = Vector3.zero;
		Vector3 m_def_base1_img_scale = Vector3.zero;


		protected override void Awake()
		{
			base.Awake();

			// Defaults are kept so every resize is computed from the original values and does not
			// build up across updates.
			m_def_base_img_scale = m_base_img.transform.localScale;
			m_def_base1_img_scale = m_base1_img.transform.localScale;

			m_skill_grp.def_class_icon_pos = m_skill_grp.class_icon.transform.localPosition;
			m_skill_grp.def_explan_lbl_pos = m_skill_grp.explan_lbl.transform.localPosition;

			UIMgr.create2DAsync("Card/Card20_00", m_card_link_obj.transform,
				delegate (GameObject go)
				{
					if (go == null)
					{
						return;
					}

					m_card_icon = go.GetComponent<ui.common.CardIcon20_00>();

					// Colliders on the loaded icon are turned off so it takes no touch input of
					// its own.
					Collider[] colliders = go.GetComponents<Collider>();
					for (int i = 0; i < colliders.Length; i++)
					{
						Collider collider = colliders[i];
						collider.enabled = false;
					}

					// Earlier updates returned false while the icon was missing, so the row is
					// drawn here once the icon exists.
					this.updateItem();
				},
				this);


			// Hands the parent list to the press control so its press, release and refresh calls
			// reach the list.
			m_cardctrl.vl = m_parent_list;


		}
		protected override void OnDestroy()
		{
			if (m_card_icon != null)
			{
				UnityEngine.Object.Destroy(m_card_icon.gameObject);
			}
			base.OnDestroy();
		}


		public override void notifyScroll()
		{
			base.notifyScroll();
			// Forwards scrolling to the press control so any hold in progress is cancelled.
			m_cardctrl.notifyScroll();
		}

		//! 要素更新
		protected override bool updateItem()
		{
			//-------------------------
			//! 
			//! カード情報
			//! 
			//-------------------------
			if (m_card_icon == null)
			{
				return false;
			}
			if (SkillListWindow.instance == null)
			{
				return false;
			}

			//! カードステータス取得
			proto.CardInfo l_info = SkillListWindow.instance.GetCardInfo(item_index);
			if (l_info == null)
			{
				return false;
			}

			//! set
			m_card_icon.setDataFromCardInfo(l_info);

			//! カード静的情報取得
			CardCsvData l_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(l_info.cardid);

			//-------------------------
			//! 
			//! 描画テキスト
			//! 
			//-------------------------
			switch (SkillListWindow.instance.mode)
			{
				case SkillListWindow.MODE.SKILL:
				case SkillListWindow.MODE.SUPPORTSKILL:

					m_skill_grp.obj.SetActive(true);
					m_subprofile_grp.obj.SetActive(false);

					int l_skill_id = 0;
					switch (SkillListWindow.instance.mode)
					{
						case SkillListWindow.MODE.SKILL:
							{
								// The bonus skill replaces the normal one only when the card has a
								// bonus skill id and its type equals the window's arther. The icon
								// sprite marks which skill was chosen.
								bool l_able_bonus_skill = false;
								l_skill_id = CardUtility.GetNormalSkillID(l_csvdata);
								if (l_csvdata.GetBonusSkillID() != 0)
								{
									ARTHUR_TYPE l_bonus_type = l_csvdata.GetArthurType();
									if (l_bonus_type == SkillListWindow.instance.arther)
									{
										l_skill_id = CardUtility.GetBonusSkillID(l_csvdata);
										l_able_bonus_skill = true;
									}
								}
								if (l_able_bonus_skill)
								{
									m_skill_grp.class_icon.spriteName = "Deck_SkillType_00";
								}
								else
								{
									m_skill_grp.class_icon.spriteName = "Deck_SkillType_01";
								}
							}
							break;
						case SkillListWindow.MODE.SUPPORTSKILL:
							// The support skill depends on the card's love value.
							l_skill_id = CardUtility.GetSupportSkillIDForLove(l_csvdata, l_info.love);
							m_skill_grp.class_icon.spriteName = "Deck_SkillType_02";
							break;
					}

					//! 取得
					SkillCsvData l_skillCsv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(l_skill_id);

					if (l_skillCsv != null)
					{
						m_skill_grp.explan_lbl.text = TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(l_skillCsv.explan, l_skillCsv, l_info.lv);
					}
					else
					{
						m_skill_grp.explan_lbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
					}

					Vector3 l_class_icon_pos = m_skill_grp.def_class_icon_pos;
					Vector3 l_explan_lbl_pos = m_skill_grp.def_explan_lbl_pos;


					string[] sentences = m_skill_grp.explan_lbl.text.Split('\n');
					// Each line beyond four adds one line height. Six lines with a line height of
					// 20 add 40, which raises the base height by 40 and moves the icon and label
					// down by half that, 20.
					float l_y_size_pls = (sentences.Length > 4) ? m_skill_grp.explan_lbl_line_h * (sentences.Length - 4) : 0;


					float l_base_y = m_def_base_img_scale.y + l_y_size_pls;
					float l_base1_y = m_def_base1_img_scale.y + l_y_size_pls;

					l_class_icon_pos.y -= l_y_size_pls * 0.5f;
					l_explan_lbl_pos.y -= l_y_size_pls * 0.5f;

					m_skill_grp.class_icon.transform.localPosition = l_class_icon_pos;
					m_skill_grp.explan_lbl.transform.localPosition = l_explan_lbl_pos;


					m_size = new Vector3(m_size.x, l_base_y, 0);
					// The same height is written to the size the parent list uses for layout and
					// to the hit size.
					hitsize = m_size;


					m_base_img.transform.localScale = new Vector3(m_base_img.transform.localScale.x, l_base_y, 1);
					m_base1_img.transform.localScale = new Vector3(m_base1_img.transform.localScale.x, l_base1_y, 1);
					break;
				case SkillListWindow.MODE.SUBPROFILE:
					m_skill_grp.obj.SetActive(false);
					m_subprofile_grp.obj.SetActive(true);

					// n group entries, each 52 high with 5 between them, need 52n + 5(n − 1);
					// three give 166. Adding 28 for margins gives 194, which is used only if
					// larger than the default height. With no entries the default wins unless it
					// is under 28.
					int l_src_length = l_csvdata.profile.GetValidGroupIDCount();
					// The nested items read their group from this row's card, so the count is set
					// and the list refreshed here.
					m_subprofile_grp.subprofile_list.setItemCount(l_src_length);
					m_subprofile_grp.subprofile_list.updateItems();


					//! スキル説明に合わせて余白調整
					float l_list_y = (l_src_length > 0)
						? 52f * l_src_length + 5f * (l_src_length - 1)
						: 0;


					//! 
					//! y座標は、ベースサイズと、サブプロフィールリストのサイズ＋上下余白の大きい方を適応
					//! 
					float l_base_size = (l_list_y + 28f > m_def_base_img_scale.y)
						? l_list_y + 28f
						: m_def_base_img_scale.y;
					float l_base1_size = (l_list_y + 28f > m_def_base1_img_scale.y)
						? l_list_y + 28f
						: m_def_base1_img_scale.y;


					m_size = new Vector3(m_size.x, l_base_size, 0);
					hitsize = m_size;

					m_base_img.transform.localScale = new Vector3(m_base_img.transform.localScale.x, l_base_size, 1);
					m_base1_img.transform.localScale = new Vector3(m_base1_img.transform.localScale.x, l_base1_size, 1);
					break;
			}


			return true;
		}

	}

} // namespace

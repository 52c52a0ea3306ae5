/*
 * Fills a card detail panel with the card's image, level, exp bar, fame, cost, love gauge, one
 * skill description and four parameters. The data comes either from an owned card's proto.CardInfo
 * or from card csv data with a given level, fame and love, or from a max-level preview. Each set
 * overload resets or replaces the shared fields m_card_info, m_card_csvdata and m_disp_type, then
 * redraws through updateStatus, updateSkill and updateParam in that order. Those three methods
 * read level and love through GetLevel and GetLove. Button handlers switch the shown skill, or for
 * an owned card open a fusion window that routes to the exp or evolution fusion scene, or a
 * love-up window.
 */
using System;
using UnityEngine;
using proto;
using ui.common;
using global::fusion;
using global::battle;
using ui.cmn;

namespace ui.cardinfo
{
	public class CardInfoStatus : INSMonoBehaviour
	{
		/// <summary>
		/// Chooses the skill updateSkill shows. SUPPORT also switches updateParam to love-type
		/// parameters; NORMAL and BONUS share the same parameters and differ only in skill text and
		/// sprite suffix.
		/// </summary>
		public enum DISP_TYPE
		{
			NONE = 0,
			NORMAL,
			BONUS,
			SUPPORT,
		}

		[SerializeField]
		private STATUS_GROUP m_status_grp;
		[SerializeField]
		private SKILL_GROUP m_skill_grp;
		[SerializeField]
		private PARAM_GROUP m_param_grp;

		/// <summary>
		/// Non-null only for an owned card; updateStatus, updateParam and the click handlers take
		/// their owned-card paths only when this is set.
		/// </summary>
		private proto.CardInfo m_card_info = null;
		private CardCsvData m_card_csvdata = null;
		private int m_card_lv = 1;
		private int m_fame = 1;
		private int m_love = 0;
		private int m_love_per = 0;
		private DISP_TYPE m_disp_type = DISP_TYPE.NORMAL;
		/// <summary>
		/// Compared with the card csv arthur type to decide whether the bonus skill and its cost
		/// apply.
		/// </summary>
		private ARTHUR_TYPE m_arthur_type = ARTHUR_TYPE.NULL;
		/// <summary>
		/// When true, GetLevel and GetLove return the csv maximums instead of m_card_lv and m_love.
		/// </summary>
		private bool m_is_max_lv = false;

		/// <summary>
		/// m_load_end is false while a csv-path image load is pending, and m_load_cardid is the id
		/// requested, so onLoadCardImageEnd can tell whether the card changed during the load.
		/// </summary>
		private bool m_load_end = true;
		private int m_load_cardid = 0;

		/// <summary>
		/// Created on the first fusion click and reused afterwards, so its button handlers are
		/// subscribed only once.
		/// </summary>
		private CmnWindowFusion m_move_fusion_window = null;

		public CardInfoStatus()
		{
		}

		/// <summary>
		/// Resets card state to defaults and blanks all three display groups; the first two set
		/// overloads call it before filling new data.
		/// </summary>
		public void clear()
		{
			m_card_info = null;
			m_card_csvdata = null;
			m_card_lv = 1;
			m_love = 0;
			m_love_per = 0;
			m_arthur_type = ARTHUR_TYPE.NULL;
			m_is_max_lv = false;
			m_load_end = true;
			m_load_cardid = 0;

			clearDisplayStatus();
			clearDisplaySkill();
			clearDisplayParam();
		}

		/// <summary>
		/// Re-reads level and love from the held CardInfo, which may have changed since set, then
		/// redraws everything. Needs m_card_csvdata to have been found for that card, because it is
		/// used for the love percent.
		/// </summary>
		public void update()
		{
			if (m_card_info != null)
			{
				m_card_lv = m_card_info.lv;
				m_love = m_card_info.love;
				m_love_per = (int)m_card_csvdata.getLovePer(GetLove());
			}

			updateStatus();
			updateSkill();
			updateParam();
		}

		/// <summary>
		/// Owned-card entry point. It returns with a blank panel if the csv container, the card or
		/// its csv row is missing. updateStatus runs before m_disp_type is chosen because it does
		/// not read it; its cost label checks m_arthur_type directly.
		/// </summary>
		public void set(proto.CardInfo card_info, ARTHUR_TYPE arthur_type, JOB_TYPE player_job)
		{
			if (TSingleton<CardDataContainer>.instance == null)
			{
				return;
			}

			clear();

			m_card_info = card_info;
			
			if (m_card_info == null)
			{
				return;
			}

			m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(m_card_info.cardid);

			if (m_card_csvdata == null)
			{
				return;
			}

			m_card_lv = m_card_info.lv;
			m_fame = m_card_info.fame;
			m_love = m_card_info.love;
			m_love_per = (int)m_card_csvdata.getLovePer(GetLove());
			m_arthur_type = arthur_type;

			updateStatus();

			// BONUS is chosen only when the card has a bonus skill and either no arthur type was
			// given or it matches the card's own. Example: the card's type differs from
			// arthur_type, so the panel shows NORMAL.
			m_disp_type = DISP_TYPE.NORMAL;
			if (m_card_csvdata.IsExistBonusSkill())
			{
				if (m_arthur_type == ARTHUR_TYPE.NULL)
				{
					m_disp_type = DISP_TYPE.BONUS;
				}
				else
				{
					m_disp_type = (m_card_csvdata.GetArthurType() == m_arthur_type) ? DISP_TYPE.BONUS : DISP_TYPE.NORMAL;
				}
			}

			updateSkill();
			updateParam();
		}

		/// <summary>
		/// Raw-value entry point. With no CardInfo, updateStatus and updateParam take their csv
		/// branches, the fusion and love buttons return early, and BONUS is picked whenever a bonus
		/// skill exists, with no arthur check.
		/// </summary>
		public void set(int cardid, int card_lv, int fame, int love)
		{
			if (TSingleton<CardDataContainer>.instance == null)
			{
				return;
			}

			clear();

			m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);

			if (m_card_csvdata == null)
			{
				return;
			}

			m_card_lv = card_lv;
			m_fame = fame;
			m_love = love;
			m_love_per = (int)m_card_csvdata.getLovePer(love);

			updateStatus();

			m_disp_type = DISP_TYPE.NORMAL;
			if (m_card_csvdata.IsExistBonusSkill())
			{
				m_disp_type = DISP_TYPE.BONUS;
			}

			updateSkill();
			updateParam();
		}

		public void set(int card_table_id, bool is_max_lv)
		{
			// This overload does not call clear(), but it drops m_card_info from an earlier set
			// so that updateStatus and updateParam draw this table id.
			m_card_info = null;
			// m_card_lv, m_fame and m_disp_type keep whatever an earlier call left in them.
			m_is_max_lv = is_max_lv;

			m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(card_table_id);
			if (m_card_csvdata == null)
			{
				return;
			}
			// With m_is_max_lv set, GetLove returns love_max, so the gauge shows the percent at
			// full love.
			m_love_per = (int)m_card_csvdata.getLovePer(GetLove());

			updateStatus();
			updateSkill();
			updateParam();
		}

		/// <summary>
		/// Example: with m_is_max_lv true and lv_max 70, this returns 70 whatever m_card_lv holds.
		/// </summary>
		public int GetLevel()
		{
			if (m_card_csvdata != null && m_is_max_lv)
			{
				return m_card_csvdata.lv_max;
			}
			return m_card_lv;
		}

		public int GetLove()
		{
			if (m_card_csvdata != null && m_is_max_lv)
			{
				return m_card_csvdata.love_max;
			}
			return m_love;
		}

		/// <summary>
		/// Selecting the current type does nothing. Otherwise the skill and param labels are
		/// blanked first, because updateSkill leaves the name labels untouched when no skill
		/// exists; without the clear they would keep the previous type's names.
		/// </summary>
		public void setSkillDispType(DISP_TYPE disp_type)
		{
			if (disp_type == m_disp_type)
			{
				return;
			}

			clearDisplaySkill();
			clearDisplayParam();

			m_disp_type = disp_type;

			updateSkill();
			updateParam();
		}

		/// <summary>
		/// Ignored during the tutorial or when no owned card is held.
		/// </summary>
		public void onClickMoveExpFusion()
		{
			if (DeckSl.Instance != null && DeckSl.Instance.isTutorialPlaying)
			{
				return;
			}

			if (m_card_info == null)
			{
				return;
			}

			if (m_card_csvdata == null)
			{
				m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(m_card_info.cardid);
			}
			// Level is compared with the CardInfo's own lv_max but fame with the csv fame_max. The
			// exp button is hidden only when both are at maximum. Example: level 50 of 50 with
			// fame 2 of 5 keeps it active.
			bool is_lv_max = m_card_info.lv >= m_card_info.lv_max && m_card_info.fame >= m_card_csvdata.fame_max;
			bool is_evo = FusionChecker.IsExistFutureEvolutionCard(m_card_info.uniqid, m_card_info.cardid);

			// Both flags are computed before the async create and captured by the callback. A null
			// result leaves m_move_fusion_window unset, so the next click tries to create it
			// again.
			if (m_move_fusion_window == null)
			{
				UIMgr.create2DAsync("Cmn_WindowFusion", TMonoBehaviourSingleton<CardInfoWindow>.Instance.transform, (obj) =>
				{
					if (obj == null)
					{
						return;
					}

					m_move_fusion_window = obj.GetComponent<CmnWindowFusion>();
					m_move_fusion_window.exp_btn_func += onMoveExpFusion;
					m_move_fusion_window.evo_btn_func += onMoveEvoFusion;
					m_move_fusion_window.SetExpBtnActive(!is_lv_max);
					m_move_fusion_window.SetEvoBtnActive(is_evo);
					m_move_fusion_window.mode = CmnWindowFusion.MODE.CARD;
					m_move_fusion_window.Open();
				}, null);
			}
			else
			{
				m_move_fusion_window.SetExpBtnActive(!is_lv_max);
				m_move_fusion_window.SetEvoBtnActive(is_evo);
				m_move_fusion_window.Open();
			}
		}

		/// <summary>
		/// Handles the exp button in two ways. If the exp fusion scene is not already the next
		/// scene, it requests that scene. Otherwise it reconfigures the existing fusion data pool
		/// in place and closes this window.
		/// </summary>
		private void onMoveExpFusion()
		{
			if (m_move_fusion_window == null)
			{
				return;
			}

			if (TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_CARDEXPFUSION)
			{
				if (TMonoBehaviourSingleton<CardInfoWindow>.Instance.scene_move_prev_cb != null)
				{
					// A false result from the card window's pre-move callback cancels the move and
					// only closes the fusion window.
					if (!TMonoBehaviourSingleton<CardInfoWindow>.Instance.scene_move_prev_cb())
					{
						m_move_fusion_window.Close();
						return;
					}
				}

				// When power-up is possible, the card's uniqid is passed with the scene request;
				// otherwise the scene opens with no card.
				if (FusionChecker.IsPowerupPossible(m_card_info.uniqid, m_card_info.cardid, false))
				{
					TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARDEXPFUSION, 0, m_card_info.uniqid, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 1L);
				}
				else
				{
					TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARDEXPFUSION);
				}
			}
			else
			{
				if (TSingleton<CardFusionDataPool>.instance != null)
				{
					if (FusionChecker.IsPowerupPossible(m_card_info.uniqid, m_card_info.cardid, false))
					{
						// The card becomes the sole exp base, replacing any earlier base
						// selection.
						TSingleton<CardFusionDataPool>.instance.ClearExpBaseArray();
						TSingleton<CardFusionDataPool>.instance.ExpBaseUniqueIDArray = new long[] { m_card_info.uniqid };

						CardFusionDataPool data_pool = TSingleton<CardFusionDataPool>.instance;
						// The index is advanced by hand: after a removal i stays put, so the
						// element shifted into slot i is checked next. Example: with [A, base, B],
						// where base has the sakura flag, the base is removed at i 1 and B is then
						// checked at i 1.
						for (int i = 0; i < data_pool.ExpMaterialList.Count; )
						{
							// A material with a limit flag or one that is a sphere or buddy exp
							// material empties the whole material list and ends the scan.
							if (data_pool.ExpMaterialList[i].limit_flg || data_pool.ExpMaterialList[i].synthesis_limit_flg || TSingleton<CardMgr>.instance.isSphereExpMaterialCard(data_pool.ExpMaterialList[i].cardid) || TSingleton<CardMgr>.instance.isBuddyExpMaterialCard(data_pool.ExpMaterialList[i].cardid))
							{
								data_pool.ClearExpMaterialArray();
								break;
							}
							// Removes only an entry that is the base card itself and carries the
							// sakura flag.
							if (data_pool.ExpMaterialList[i].uniqid == m_card_info.uniqid && data_pool.ExpMaterialList[i].synthesis_sakura_flg)
							{
								data_pool.RemoveExpMaterial(i);
								continue;
							}
							++i;
						}
						
						TSingleton<CardFusionDataPool>.instance.BaseType = CardFusionDataPool.BASE_TYPE.CARD;
						// The fusion UI is refreshed only when the exp fusion scene is on top;
						// moveTop below runs even when power-up was not possible.
						if (TSceneBaseBehaviourSingleton<ExpFusion>.Instance != null && TSceneBaseBehaviourSingleton<ExpFusion>.Instance.IsTop())
						{
							TSceneBaseBehaviourSingleton<ExpFusion>.Instance.FusionUIUpdate();
						}
					}

					if (TSceneBaseBehaviourSingleton<ExpFusion>.Instance != null)
					{
						TSceneBaseBehaviourSingleton<ExpFusion>.Instance.moveTop();
					}					
				}
				// Both windows close on this path even when the data pool singleton is missing.
				m_move_fusion_window.Close();
				TMonoBehaviourSingleton<CardInfoWindow>.Instance.close();
			}
		}

		/// <summary>
		/// Mirrors onMoveExpFusion for evolution. It gates on a future evolution existing and
		/// resets both the base and the material arrays without filtering. The scene's own
		/// MoveTopAndFusionUIUpdate handles the redraw.
		/// </summary>
		private void onMoveEvoFusion()
		{
			if (m_move_fusion_window == null)
			{
				return;
			}

			if (TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID != (int)scene.SCENE_ID.SCENE_CARDEVOFUSION)
			{
				if (TMonoBehaviourSingleton<CardInfoWindow>.Instance.scene_move_prev_cb != null)
				{
					if (!TMonoBehaviourSingleton<CardInfoWindow>.Instance.scene_move_prev_cb())
					{
						m_move_fusion_window.Close();
						return;
					}
				}

				if (FusionChecker.IsExistFutureEvolutionCard(m_card_info.uniqid, m_card_info.cardid))
				{
					TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARDEVOFUSION, 0, m_card_info.uniqid, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 1L);
				}
				else
				{
					TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_CARDEVOFUSION);
				}
			}
			else
			{
				if (TSingleton<CardFusionDataPool>.instance != null)
				{
					if (FusionChecker.IsExistFutureEvolutionCard(m_card_info.uniqid, m_card_info.cardid))
					{
						TSingleton<CardFusionDataPool>.instance.ClearEvoBaseArray();
						TSingleton<CardFusionDataPool>.instance.ClearEvoMaterialArray();
						TSingleton<CardFusionDataPool>.instance.EvoBaseUniqueIDArray = new long[] { m_card_info.uniqid };
						TSingleton<CardFusionDataPool>.instance.BaseType = CardFusionDataPool.BASE_TYPE.CARD;
					}
					
					if (TSceneBaseBehaviourSingleton<EvoFusion>.Instance != null)
					{
						TSceneBaseBehaviourSingleton<EvoFusion>.Instance.MoveTopAndFusionUIUpdate();
					}					
				}
				m_move_fusion_window.Close();
				TMonoBehaviourSingleton<CardInfoWindow>.Instance.close();
			}
		}

		public void onClickLove()
		{
			if (DeckSl.Instance != null && DeckSl.Instance.isTutorialPlaying)
			{
				return;
			}

			// An open love-up window blocks a second one.
			if (CardLoveUpWindow.Instance != null)
			{
				return;
			}

			if (m_card_info == null)
			{
				return;
			}

			UIMgr.create2DAsync("CardInfo_WindowLoyalty", TMonoBehaviourSingleton<CardInfoWindow>.Instance.transform, (obj) =>
			{
				if(obj == null)
				{
					return;
				}

				// Uses the singleton instance rather than a component of obj, so the created
				// prefab has to provide CardLoveUpWindow.Instance.
				CardLoveUpWindow window = CardLoveUpWindow.Instance;
				window.set(m_card_info);
				// The created object is destroyed after its close animation, so every click builds
				// a fresh window, unlike the reused fusion window.
				window.endedCloseAnimationFunc += () =>
				{
					Destroy(obj);
				};
				window.Open();
			}, null);
		}

		public void onClickNormalSkill()
		{
			setSkillDispType(DISP_TYPE.NORMAL);
		}

		public void onClickBonusSkill()
		{
			setSkillDispType(DISP_TYPE.BONUS);
		}

		public void onClickSupportSkill()
		{
			setSkillDispType(DISP_TYPE.SUPPORT);
		}

		/// <summary>
		/// Every widget here is null-checked, so this group may leave any of them unassigned; the
		/// skill and param groups below have no such checks and need all labels assigned.
		/// </summary>
		private void clearDisplayStatus()
		{
			if (m_status_grp.card_img != null)
			{
				m_status_grp.card_img.mainTexture = null;
			}

			if (m_status_grp.lv_num != null)
			{
				m_status_grp.lv_num.updateNumber(0);
				
			}

			if (m_status_grp.lvmax_lbl != null)
			{
				m_status_grp.lvmax_lbl.text = "1";
			}

			if (m_status_grp.exp_bar != null)
			{
				m_status_grp.exp_bar.setValue(0.0);
			}

			if (m_status_grp.fame_lbl != null)
			{
				m_status_grp.fame_lbl.text = "1";
			}

			if (m_status_grp.cost_lbl != null)
			{
				m_status_grp.cost_lbl.text = "0";
			}

			if (m_status_grp.love_set != null)
			{
				m_status_grp.love_set.initialize();
				m_status_grp.love_set.setLovePer(0);
			}
		}

		private void clearDisplaySkill()
		{
			m_skill_grp.name_lbl.text = string.Empty;
			m_skill_grp.subname_lbl.text = string.Empty;
			m_skill_grp.explan_lbl.text = string.Empty;

		}

		private void clearDisplayParam()
		{
			m_param_grp.hp_lbl.text = "0";
			m_param_grp.atk_lbl.text = "0";
			m_param_grp.int_lbl.text = "0";
			m_param_grp.mnd_lbl.text = "0";
		}

		private void onLoadCardImage(int id)
		{
			m_load_end = false;
			m_load_cardid = id;
			TextureMgr.loadCardIconAsync(id, TextureMgr.KIND.HALF, false, onLoadCardImageEnd, this);
		}

		/// <summary>
		/// If the csv data changed while this load was pending, the current id is loaded next;
		/// otherwise the pending state is cleared. Example: a load for id 100 is pending when a set
		/// switches to 200. updateStatus skips loading because m_load_end is false, this callback
		/// shows 100, then starts loading 200.
		/// </summary>
		private void onLoadCardImageEnd(Texture2D tex)
		{
			m_status_grp.card_img.mainTexture = tex;

			if (m_card_csvdata != null && m_load_cardid != m_card_csvdata.id)
			{
				onLoadCardImage(m_card_csvdata.id);
			}
			else
			{
				m_load_end = true;
				m_load_cardid = 0;
			}
		}

		/// <summary>
		/// Has two branches. The owned-card branch takes exp, fame and cost from the CardInfo and
		/// arthur type. The csv branch uses m_fame and the max-level flag, and always shows the
		/// normal skill's cost.
		/// </summary>
		private void updateStatus()
		{
			if (m_card_info != null)
			{
				if (m_status_grp.card_img != null)
				{
					// This path loads directly with no pending-load guard. A callback only applies
					// its texture if the card it was requested for is still the current one.
					proto.CardInfo load_info = m_card_info;
					TextureMgr.loadCardIconAsync(m_card_info.cardid, TextureMgr.KIND.HALF, false, (tex) =>
					{
						if (m_card_info == load_info)
						{
							m_status_grp.card_img.mainTexture = tex;
						}
					}, this);
				}

				if (m_status_grp.lv_num != null)
				{
					m_status_grp.lv_num.number = GetLevel();
				}

				if (m_status_grp.lv_icon != null)
				{
					// Places the level icon left of the number's left edge by half the icon's
					// scale. This reads lv_num, so lv_num must be assigned whenever lv_icon is.
					Vector3 pos = m_status_grp.lv_icon.transform.localPosition;
					pos.x = m_status_grp.lv_num.getLocalPositionFromPivot(UIWidget.Pivot.Left).x - m_status_grp.lv_icon.transform.localScale.x * 0.5f;
					m_status_grp.lv_icon.transform.localPosition = pos;
				}

				if (m_status_grp.lvmax_lbl != null)
				{
					m_status_grp.lvmax_lbl.text = m_card_csvdata.lv_max.ToString();
				}

				if (m_status_grp.exp_bar != null)
				{
					Dbg.Log("exp_bar_per not null");
					// Below max level, progress is now_lv_exp / (now_lv_exp + next_lv_exp).
					// Example: 30 and 70 give 0.3. A zero sum gives 0, the tutorial forces a full
					// bar, and a card at max level shows full.
					if (m_card_info.lv < m_card_info.lv_max)
					{
						float denominator = m_card_info.now_lv_exp + m_card_info.next_lv_exp;
						Dbg.Log("exp_bar_per m_card_info.now_lv_exp:" + m_card_info.now_lv_exp);
						Dbg.Log("exp_bar_per m_card_info.next_lv_exp:" + m_card_info.next_lv_exp);
						Dbg.Log("exp_bar_per denominator:" + denominator);
						float progress = 0f;
						if (denominator > 0f)
						{
							progress = m_card_info.now_lv_exp / denominator;
						}
						Dbg.Log("exp_bar_per:" + progress);
						if (DeckSl.Instance != null && DeckSl.Instance.isTutorialPlaying)
						{
							progress = 1f;
						}
						m_status_grp.exp_bar.setValue(progress);
					}
					else
					{
						m_status_grp.exp_bar.setValue(1);
					}
				}

				if (m_status_grp.fame_lbl != null)
				{
					m_status_grp.fame_lbl.text = m_card_info.fame.ToString();
				}

				if (m_status_grp.cost_lbl != null)
				{
					// Cost is the normal skill's, or the bonus skill's when a given arthur type
					// matches the card's own.
					SkillCsvData skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(CardUtility.GetNormalSkillID(m_card_csvdata));
					if (m_arthur_type != ARTHUR_TYPE.NULL && m_card_csvdata.GetArthurType() == m_arthur_type)
					{
						skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(CardUtility.GetBonusSkillID(m_card_csvdata));
					}
					m_status_grp.cost_lbl.text = skill_csv.cost.ToString();
				}

				if (m_status_grp.love_set != null)
				{
					m_status_grp.love_set.setLovePer(m_love_per);

				}
			}
			else
			{
				if (m_card_csvdata != null)
				{
					// Only starts a load when none is pending; onLoadCardImageEnd catches up to
					// any card change.
					if (m_status_grp.card_img != null && m_load_end)
					{
						onLoadCardImage(m_card_csvdata.id);
					}

					if (m_status_grp.lv_num != null)
					{
						m_status_grp.lv_num.number = GetLevel();
					}

					if (m_status_grp.lv_icon != null)
					{
						Vector3 pos = m_status_grp.lv_icon.transform.localPosition;
						pos.x = m_status_grp.lv_num.getLocalPositionFromPivot(UIWidget.Pivot.Left).x - m_status_grp.lv_icon.transform.localScale.x * 0.5f;
						m_status_grp.lv_icon.transform.localPosition = pos;
					}

					if (m_status_grp.lvmax_lbl != null)
					{
						m_status_grp.lvmax_lbl.text = m_card_csvdata.lv_max.ToString();
					}

					if (m_status_grp.exp_bar != null)
					{
						// Without a CardInfo there is no exp, so the bar is full only for the
						// max-level preview.
						m_status_grp.exp_bar.setValue(m_is_max_lv ? 1f : 0f);
					}

					if (m_status_grp.fame_lbl != null)
					{
						m_status_grp.fame_lbl.text = m_fame.ToString();
					}

					if (m_status_grp.cost_lbl != null)
					{
						SkillCsvData skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(CardUtility.GetNormalSkillID(m_card_csvdata));
						m_status_grp.cost_lbl.text = skill_csv.cost.ToString();
					}

					if (m_status_grp.love_set != null)
					{
						m_status_grp.love_set.setLovePer(m_love_per);

					}
				}
			}
		}

		/// <summary>
		/// Picks the skill for m_disp_type and writes its name, sub-name and explanation. Each case
		/// swaps the last two characters of the base sprite name for 01, 02 or 03. Example: a name
		/// ending in 01 becomes one ending in 02 for BONUS.
		/// </summary>
		private void updateSkill()
		{
			if (m_card_csvdata == null)
			{
				return;
			}

			SkillCsvData skill_csv = null;
			SkillCsvData love_skill_csv = null;
			switch (m_disp_type)
			{
				case DISP_TYPE.NORMAL:
					m_skill_grp.base_img.spriteName = string.Format("{0}{1:d2}", m_skill_grp.base_img.spriteName.Substring(0, m_skill_grp.base_img.spriteName.Length - 2), 1);
					skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(m_card_csvdata.skill_id.normal_skillid);
					break;
				case DISP_TYPE.BONUS:
					m_skill_grp.base_img.spriteName = string.Format("{0}{1:d2}", m_skill_grp.base_img.spriteName.Substring(0, m_skill_grp.base_img.spriteName.Length - 2), 2);
					skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(m_card_csvdata.skill_id.arthur_skillid);
					break;
				case DISP_TYPE.SUPPORT:
					m_skill_grp.base_img.spriteName = string.Format("{0}{1:d2}", m_skill_grp.base_img.spriteName.Substring(0, m_skill_grp.base_img.spriteName.Length - 2), 3);
					skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(CardUtility.GetSupportSkillIDForLove(m_card_csvdata, GetLove()));

					// With no support skill at the current love, the skill unlocked at the first
					// support level-up rate is shown as a locked preview, but only while the love
					// percent is below that rate. Example: a rate of 50 with love at 30 percent
					// shows the preview; at 60 percent with no skill, the "no skill" text appears.
					if (skill_csv == null)
					{
						SupportSkillLvupCsvData ss_lvup_csv = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);

						float lovePer = m_card_csvdata.getLovePer(GetLove());
						if (lovePer < ss_lvup_csv.love_rate)
						{
							love_skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(CardUtility.GetSupportSkillIDForLoveRate(m_card_csvdata, ss_lvup_csv.love_rate));
						}
					}
					break;
			}
			// With no skill, only the explanation is written. The name labels keep their text,
			// which is why setSkillDispType clears them first.
			if (skill_csv == null && love_skill_csv == null)
			{
				m_skill_grp.explan_lbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, (int)StrTable.CARD_INFO.NOT_EXIST_SKILL);

			}
			else if (skill_csv != null)
			{
				// The explanation is built for the level from GetLevel; BONUS wraps it in an extra
				// bonus text.
				string skill_explan = TSingleton<BattlePluginMgr>.instance.GetSkillInfo2Explan(skill_csv.explan, skill_csv, GetLevel());
				m_skill_grp.name_lbl.text = skill_csv.name;
				m_skill_grp.subname_lbl.text = skill_csv.sub_name;
				switch (m_disp_type)
				{
					case DISP_TYPE.NORMAL:
					case DISP_TYPE.SUPPORT:
						m_skill_grp.explan_lbl.text = skill_explan;
						break;
					case DISP_TYPE.BONUS:
						m_skill_grp.explan_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, (int)StrTable.CARD_INFO.BONUS_SKILL_INFO, skill_explan);
						break;
				}
				
			}
			else if (love_skill_csv != null)
			{
				SupportSkillLvupCsvData ss_lvup_csv_2 = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);
				string skill_explan = TSingleton<BattlePluginMgr>.instance.GetSkillInfo2Explan(love_skill_csv.explan, love_skill_csv, GetLevel());
				// The locked preview wraps both names in the same before-love format and puts the
				// required love rate into the explanation.
				m_skill_grp.name_lbl.text =StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, (int)StrTable.CARD_INFO.LOVE_BEFORE_SKILL_NAME, love_skill_csv.name);
				m_skill_grp.subname_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, (int)StrTable.CARD_INFO.LOVE_BEFORE_SKILL_NAME, love_skill_csv.sub_name);
				m_skill_grp.explan_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, (int)StrTable.CARD_INFO.LOVE_BEFORE_SKILL_LOCK, ss_lvup_csv_2.love_rate, skill_explan);
			}
		}

		/// <summary>
		/// The owned-card branch derives parameters from the CardInfo. The csv branch computes them
		/// from GetLevel, GetLove and m_fame. SUPPORT asks for the LOVE skill type and the others
		/// for NORMAL. The title icon suffix becomes 01 or 02 the same way as the skill base
		/// sprite.
		/// </summary>
		private void updateParam()
		{
			if (m_card_info == null &&  m_card_csvdata == null)
			{
				return;
			}

			int[] card_param = null;
			if (m_card_info != null)
			{
				switch (m_disp_type)
				{
					case DISP_TYPE.NORMAL:
					case DISP_TYPE.BONUS:
						card_param = CardUtility.GetCardParam(m_card_info, (int)SkillEffect.SKILLTYPE.NORMAL);
						break;
					case DISP_TYPE.SUPPORT:
						card_param = CardUtility.GetCardParam(m_card_info, (int)SkillEffect.SKILLTYPE.LOVE);
						break;
				}
			}
			else if (m_card_csvdata != null)
			{
				switch (m_disp_type)
				{
					case DISP_TYPE.NORMAL:
					case DISP_TYPE.BONUS:
						card_param = CardUtility.GetCardParam(m_card_csvdata, GetLevel(), GetLove(), m_fame, (int)SkillEffect.SKILLTYPE.NORMAL);
						break;
					case DISP_TYPE.SUPPORT:
						card_param = CardUtility.GetCardParam(m_card_csvdata, GetLevel(), GetLove(), m_fame, (int)SkillEffect.SKILLTYPE.LOVE);
						break;
				}
			}

			// The four labels are read from the returned array at the CardUtility.PARAM indices.
			m_param_grp.hp_lbl.text = card_param[(int)CardUtility.PARAM.HP].ToString();
			m_param_grp.atk_lbl.text = card_param[(int)CardUtility.PARAM.ATK].ToString();
			m_param_grp.int_lbl.text = card_param[(int)CardUtility.PARAM.INT].ToString();
			m_param_grp.mnd_lbl.text = card_param[(int)CardUtility.PARAM.MND].ToString();

			switch (m_disp_type)
			{
				case DISP_TYPE.NORMAL:
				case DISP_TYPE.BONUS:
					m_param_grp.title_icon.spriteName = string.Format("{0}{1:d2}", m_param_grp.title_icon.spriteName.Substring(0, m_param_grp.title_icon.spriteName.Length - 2), 1);
					break;
				case DISP_TYPE.SUPPORT:
					m_param_grp.title_icon.spriteName = string.Format("{0}{1:d2}", m_param_grp.title_icon.spriteName.Substring(0, m_param_grp.title_icon.spriteName.Length - 2), 2);
					break;
			}
		}

		/// <summary>
		/// Widget groups assigned in the inspector; the status group's fields are null-checked
		/// before use.
		/// </summary>
		[Serializable]
		private struct STATUS_GROUP
		{
			public UITexture card_img;
			public UISprite lv_icon;
			public NumberTipSpriteLong lv_num;
			public UILabel lvmax_lbl;
			public BarBase exp_bar;
			public UILabel fame_lbl;
			public UILabel cost_lbl;
			public LoveSet love_set;
		}

		[Serializable]
		private struct SKILL_GROUP
		{
			public UISprite base_img;
			public UILabel name_lbl;
			public UILabel subname_lbl;
			public LabelClip explan_lbl;
		}

		[Serializable]
		private struct PARAM_GROUP
		{
			public UISprite title_icon;
			public UILabel hp_lbl;
			public UILabel atk_lbl;
			public UILabel int_lbl;
			public UILabel mnd_lbl;
		}
	}
}

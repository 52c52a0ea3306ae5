/*
 * Shows one party member's battle stats panel: six stat labels that play up, down or normal clips
 * against their base values, limit gauges for three of them, a grail sphere block whose
 * passive-skill text is cut to a line limit, a burst gauge with a leader buddy icon, and a row of
 * condition icons whose background widens with the count. Callers push values through the set
 * methods, which store them in the nested struct group and then redraw labels and gauges. show
 * slides the panel in or out. The condition list is kept so list items can read entries back
 * through GetCondIcon.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ui.common;

namespace ui.battle {
	public class ParamPanel : INSMonoBehaviour {
		//----------------------------------------------------------------------------
		[SerializeField] private Animation m_base_anim;

		/// <summary>
		/// Largest number of rendered lines the passive-skill label may keep; SetPassiveSkillLabel
		/// trims the text until the label fits.
		/// </summary>
		[SerializeField] private int maxLine = 3;
		//----------------------------------------------------------------------------
		[Serializable]
		protected struct PARAM_SET {
			/// <summary>
			/// One stat's widgets: obj holds the Animation that plays the up/down/normal clips and
			/// lbl shows the number. The optional limitgauge_* fields draw the limit bar, and a
			/// null limitgauge_obj marks a stat without one.
			/// </summary>
			public GameObject	obj;
			public UILabel		lbl;
			public GameObject	limitgauge_obj;
			public BarBase		limitgauge_bar;
			public UISprite		limitgauge_bar_img;

			//------------------------------------------------------------------------
			public void
			initialize() {
				// Clearing first resets the label and hides the gauge; the bar is only initialised
				// when this stat has a gauge object.
				clear();
				if (limitgauge_obj != null) {
					limitgauge_bar.initialize();
				}
			}
			public void
			clear() {
				// Resets to a zero label with no clip running and the gauge hidden.
				lbl.text = "0";
				obj.GetComponent<Animation>().Stop();
				if (limitgauge_obj != null) {
					limitgauge_obj.SetActive(false);
				}
			}

			//------------------------------------------------------------------------
			public void
			updateParam(ref global::battle.MemberData.BATTLE_PARAM.PARAM a_param) {
				lbl.text = a_param.param.ToString();
				// The clip is chosen from param against base_param, so the number and its up/down
				// cue change together.
				updateParamAnim(ref a_param);
			}
			public void
			updateLimitParam(ref global::battle.MemberData.BATTLE_PARAM.PARAM a_param, ref global::battle.MemberData.BATTLE_PARAM.PARAM a_limit_param) {
				// Stats without a limit gauge ignore limit values.
				if (this.limitgauge_obj == null) {
					return;
				}
				// The gauge only appears while the limit differs from its base value; an unchanged
				// limit hides it.
				bool is_visible_limit = (a_limit_param.param != a_limit_param.base_param) && true;
				this.limitgauge_obj.SetActive(is_visible_limit);
				if (is_visible_limit) {
					// The bar spans 0 to the current limit and is filled with the current stat, so
					// per reaches 1 when the stat meets the limit.
					this.limitgauge_bar.setRange(0.0d, a_limit_param.param);
					this.limitgauge_bar.setValue(a_param.param);
					string base_fmt = "{0}{1:d2}_uv_anim";
					// Strips the two pattern digits and the _uv_anim suffix from the current
					// sprite name, e.g. gauge01_uv_anim becomes gauge, so it can be rebuilt with a
					// new pattern; the name must end in two digits plus _uv_anim.
					string tex_name = this.limitgauge_bar_img.spriteName.Substring(0, this.limitgauge_bar_img.spriteName.Length - 2 - "_uv_anim".Length);
					// Pattern 00 while below the limit, 01 once the bar is full.
					int img_pattern = this.limitgauge_bar.per < 1.0f ? 0 : 1;
					string change_tex_name = string.Format(base_fmt, tex_name, img_pattern);
					// The sprite is assigned only when the name actually changes.
					if (this.limitgauge_bar_img.spriteName.CompareTo(change_tex_name) != 0) {
						this.limitgauge_bar_img.spriteName = change_tex_name;
					}
				}
			}
			public void
			updateParamAnim(ref global::battle.MemberData.BATTLE_PARAM.PARAM param) {
				// Skipped while hidden; show activates the panel before calling this so the clip
				// can start.
				if (!obj.activeInHierarchy) {
					return;
				}

				// Example: param 120 against base 100 gives +20 and the up clip; 80 gives -20 and
				// the down clip; equal values play normal.
				long offset = param.param - param.base_param;
				if (offset > 0) {
					// A clip that is already playing keeps running, so repeated updates don't
					// restart it; otherwise any other clip is stopped first.
					if (!obj.GetComponent<Animation>().IsPlaying(PARAM_UP_ANIM_NAME)) {
						obj.GetComponent<Animation>().Stop();
						obj.GetComponent<Animation>().Play(PARAM_UP_ANIM_NAME);
					}
				}
				else if (offset < 0) {
					if (!obj.GetComponent<Animation>().IsPlaying(PARAM_DOWN_ANIM_NAME)) {
						obj.GetComponent<Animation>().Stop();
						obj.GetComponent<Animation>().Play(PARAM_DOWN_ANIM_NAME);
					}
				}
				else {
					if (!obj.GetComponent<Animation>().IsPlaying(PARAM_NORMAL_ANIM_NAME)) {
						obj.GetComponent<Animation>().Stop();
						obj.GetComponent<Animation>().Play(PARAM_NORMAL_ANIM_NAME);
					}
				}
			}
		}
		/// <summary>
		/// Six stat widgets plus the battle_param they display. Being structs, they are changed in
		/// place through the m_param_grp field, so values written by the panel's setters are the
		/// ones the update methods read.
		/// </summary>
		[Serializable]
		protected struct PARAM_GROUP {
			public GameObject obj;

			public PARAM_SET hp_set;
			public PARAM_SET atk_set;
			public PARAM_SET int_set;
			public PARAM_SET mnd_set;
			public PARAM_SET def_set;
			public PARAM_SET mdef_set;

			public global::battle.MemberData.BATTLE_PARAM battle_param;

			//------------------------------------------------------------------------
			public void
			initialize() {
				// clear resets every stat and battle_param before the limit bars are initialised.
				clear();
				hp_set.initialize();
				atk_set.initialize();
				int_set.initialize();
				mnd_set.initialize();
				def_set.initialize();
				mdef_set.initialize();
			}
			public void
			clear() {
				hp_set.clear();
				atk_set.clear();
				int_set.clear();
				mnd_set.clear();
				def_set.clear();
				mdef_set.clear();
				battle_param.clear();
			}

			//------------------------------------------------------------------------
			public void
			updateParam() {
				// hp_max is shown as the HP figure; each stat is passed by ref so the struct is
				// not copied.
				hp_set.updateParam(ref battle_param.hp_max);
				atk_set.updateParam(ref battle_param.atkp);
				int_set.updateParam(ref battle_param.intp);
				mnd_set.updateParam(ref battle_param.mndp);
				def_set.updateParam(ref battle_param.def);
				mdef_set.updateParam(ref battle_param.mdef);
			}
			public void
			updateLimitParam() {
				// Only atk, int and mnd have limit values; hp, def and mdef never get a limit
				// gauge.
				atk_set.updateLimitParam(ref battle_param.atkp, ref battle_param.limit_atkp);
				int_set.updateLimitParam(ref battle_param.intp, ref battle_param.limit_intp);
				mnd_set.updateLimitParam(ref battle_param.mndp, ref battle_param.limit_mndp);
			}
			public void
			updateParamAnim() {
				hp_set.updateParamAnim(ref battle_param.hp_max);
				atk_set.updateParamAnim(ref battle_param.atkp);
				int_set.updateParamAnim(ref battle_param.intp);
				mnd_set.updateParamAnim(ref battle_param.mndp);
				def_set.updateParamAnim(ref battle_param.def);
				mdef_set.updateParamAnim(ref battle_param.mdef);
			}
		}
		[SerializeField] private PARAM_GROUP 	m_param_grp;
		//----------------------------------------------------------------------------
		[Serializable]
		protected struct GRAILSPHR_GROUP {
			/// <summary>
			/// Sphere block: emblem from the active skill's attribute, the sphere image, and the
			/// passive-skill text in terms_set.
			/// </summary>
			public GameObject obj;

			public UISprite emblem_icon;
			public SphereImage sphr_img;
			public TERMS_SET terms_set;
		}
		[SerializeField] private GRAILSPHR_GROUP 	m_grailsphr_grp;
		//----------------------------------------------------------------------------
		[Serializable]
		protected struct TERMS_SET {
			public GameObject obj;
			public UILabel lbl;
		}
		//----------------------------------------------------------------------------
		[Serializable]
		protected struct BURST_GROUP {
			public GameObject obj;
			public PARAM_SET burst_gauge;
			public TextureCutOff chr_texture;
			public long param;
		}
		[SerializeField] private BURST_GROUP m_burst_grp;
		//----------------------------------------------------------------------------
		private bool m_is_show;
		//----------------------------------------------------------------------------
		//ペットUI
		[SerializeField]
		private DynamicList buffIconList;//!< 状態異常アイコンリスト
		[SerializeField]private UISprite spriteIconBg;//!< 状態異常アイコン背景
		[SerializeField]private GameObject buffObj;//!< 状態異常アイコンコンテナ
		[SerializeField]private int itemSize;			//!< 状態異常アイコンサイズ
		[SerializeField]private int itemSpace;			//!< 状態異常アイコンスペース
		/// <summary>
		/// Kept by reference, not copied; list items read it back through GetCondIcon.
		/// </summary>
		List<BattleCondIcon.Cond> m_cond_list = null;	//!< 状態異常 BattleCondIcon.Condクラスのリストを流用
		/// <summary>
		/// Background x-scale captured in Awake; setCondIcon grows the width from this minimum.
		/// </summary>
		private float baseBGSizeW;						//!< 状態異常アイコン背景サイズ
		//
		//追加UI
		[SerializeField] private GameObject normal_bg = null;
		[SerializeField] private GameObject burst_bg = null;
		/// <summary>
		/// normalPosInterval and burstPosInterval are y positions given to the base animation
		/// object by setArthurParam, not offsets added to it.
		/// </summary>
		[SerializeField] private float normalPosInterval = 43;	// 通常時の位置補正値
		[SerializeField] private float burstPosInterval;		// バースト時の位置補正値

		private Vector3 basePos = Vector3.zero;

		//----------------------------------------------------------------------------
		private static readonly string IN_ANIM_NAME = "Party_ParamPanel_In_00";
		private static readonly string OUT_ANIM_NAME = "Party_ParamPanel_Out_00";
		private static readonly string PARAM_NORMAL_ANIM_NAME = "Party_Param_Normal_00";
		private static readonly string PARAM_UP_ANIM_NAME = "Party_Param_Up_00";
		private static readonly string PARAM_DOWN_ANIM_NAME = "Party_Param_Dw_00";

		//TeamBattleレイアウト変更対応
		/** アイコンリストを表示する領域 */
		[Serializable]
		protected struct RECT_TYPE {
			public Rect normal;
			public Rect with_buddy;
		}

		//----------------------------------------------------------------------------
		protected void
		Awake() {
			//ペットUI
			baseBGSizeW = spriteIconBg.transform.localScale.x;
			// The width must be read before this empty call, which hides the condition container
			// until a list arrives.
			setCondIcon(null);
		}
		//----------------------------------------------------------------------------
		public bool initialize() {
			// With m_is_show false, the next show(true) plays the in clip.
			clear();
			m_param_grp.initialize();
			m_grailsphr_grp.sphr_img.initialize();
			m_is_show = false;

			return true;
		}
		//----------------------------------------------------------------------------
		public void clear() {
			m_param_grp.clear();
			m_grailsphr_grp.obj.gameObject.SetActive(false);
			m_grailsphr_grp.sphr_img.release();
		}

		//----------------------------------------------------------------------------
		public void
		setBattleHPParam(long hp) {
			// Unchanged HP skips the refresh; otherwise all six labels are redrawn, not only HP.
			if (hp == this.m_param_grp.battle_param.hp_max.param) {
				return;
			}
			this.m_param_grp.battle_param.hp_max.param = hp;
			this.m_param_grp.updateParam();
		}

		public void
		setBattleParam(
			long hp, long atkp, long intp, long mndp, long def, long mdef
			, long limit_atkp, long limit_intp, long limit_mndp) {
			// Stores battle and limit values, then redraws the labels and the three limit gauges.
			this.m_param_grp.battle_param.setBattle(
				hp, atkp, intp, mndp, def, mdef);
			this.m_param_grp.battle_param.setLimitBattle(
				limit_atkp, limit_intp, limit_mndp);
			this.m_param_grp.updateParam();
			this.m_param_grp.updateLimitParam();
		}

		public void
		setParam(
			long hp, long atkp, long intp, long mndp, long def, long mdef
			, long limit_atkp, long limit_intp, long limit_mndp
			) {
			// Same refresh as setBattleParam, but stores through set rather than
			// setBattle/setLimitBattle.
			this.m_param_grp.battle_param.set(hp, atkp, intp, mndp, def, mdef
				, limit_atkp, limit_intp, limit_mndp);
			this.m_param_grp.updateParam();
			this.m_param_grp.updateLimitParam();

		}

		public void
		setParam(ref global::battle.MemberData.BATTLE_PARAM param) {
			this.m_param_grp.battle_param.set(ref param);
			this.m_param_grp.updateParam();
			this.m_param_grp.updateLimitParam();
		}

		//----------------------------------------------------------------------------
		public void
		setGrailSphr(SphrCsvData a_data_o, int a_terms_deg) {
			// A missing or non-grail sphere hides the whole block.
			if (a_data_o == null || !a_data_o.isGrail()) {
				m_grailsphr_grp.obj.SetActive(false);
				return;
			}

			SkillCsvData act_skill = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(a_data_o.skill_id);
			SkillCsvData psv_skill = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(a_data_o.passive_skill_id);
			m_grailsphr_grp.obj.SetActive(true);
			m_grailsphr_grp.sphr_img.setData(a_data_o);
			// With a passive skill, its text is expanded for a_terms_deg and tag-converted;
			// without one, a fixed table string is shown.
			if (psv_skill != null) {
				//スキル説明.
				SetPassiveSkillLabel(StrTable.convTag(TSingleton<global::battle.BattlePluginMgr>.Instance.GetSkillInfo2Explan(psv_skill.explan, psv_skill, a_terms_deg)));
			}
			else {
				SetPassiveSkillLabel(StrTable.getString(StrTable.MAIN_ID.DECK, 310, 0));
			}
			// The emblem only changes when the active skill exists; otherwise it keeps its
			// previous sprite.
			if (act_skill != null) {
				//エンブレムアイコン.
				m_grailsphr_grp.emblem_icon.spriteName = TextureMgr.getEmblemIconName(act_skill.attr, 40);
			}
		}

		public void
		setGrailSphr(global::battle.MemberData a_menber) {
			// Without a member or arthur there is nothing to show.
			if (a_menber == null || a_menber.arthur == null) {
				m_grailsphr_grp.obj.SetActive(false);
				return;
			}

			//おたからはプレイ中でも灰色で見せるためプレイ条件が勝利のおたからがあるかを調べる
			global::battle.HandsData.HandSlot hand_slot = a_menber.arthur.hands_data.getHandSlot(
				BATTLE5_CARD_TYPE.NONE, BATTLE5_SPHR_SLOT.SLOT1);
			// Only the first sphere battle slot is checked.
			global::battle.DeckData.SphrBattleData sphr_data = a_menber.arthur.deck_data.sphrbattle_datas[0];
			// The terms degree is always passed as 0 here.
			int terms_deg = 0;
			// Hidden only when there is neither a hand slot with a valid play condition nor a
			// valid first sphere; otherwise the first sphere's csv data goes to the other
			// overload.
			if ((hand_slot == null || !hand_slot.hand.play_cond.is_valid) && !sphr_data.isValid()) {
				m_grailsphr_grp.obj.SetActive(false);
				return;
			}

			setGrailSphr(sphr_data.csvdata, terms_deg);
		}
		public void
		setArthurParam(global::battle.MemberData.Arthur arthur) {
			if (arthur == null) {
				return;
			}

			var leader_buddy_data = arthur.deck_data.getBuddyBattleData(BATTLE5_BUDDY_TYPE.BUDDY1);
			// A leader buddy counts only when the buddy list exists and BUDDY1 holds valid data.
			var is_leader_buddy = arthur.deck_data.buddybattle_datas != null
			                      && leader_buddy_data != null
			                      && leader_buddy_data.isValid();

			// The normal and burst backgrounds are never shown together; the burst group follows
			// the same buddy flag.
			if (normal_bg != null) {
					normal_bg.SetActive(!is_leader_buddy);
			}
			if (burst_bg != null) {
					burst_bg.SetActive(is_leader_buddy);
			}

			if (m_burst_grp.obj != null) {
				m_burst_grp.obj.SetActive(is_leader_buddy);
			}
			var param_base_obj = m_base_anim;
			if (param_base_obj != null) {
				var obj = param_base_obj.gameObject;
				if (obj != null) {
					var pos = obj.transform.localPosition;
					// E.g. with the default normalPosInterval of 43 and no buddy, the base object
					// sits at y 43.
					pos.y = is_leader_buddy ? burstPosInterval : normalPosInterval;
					obj.transform.localPosition = pos;
				}
			}

			if (is_leader_buddy) {
				// The buddy icon loads only when a buddy is present, but the burst text is
				// refreshed either way.
				setLeaderBuddy(leader_buddy_data.csvdata);
			}

			updateBurstParam(arthur.burst_gauge, arthur.burst_state);
		}

		public void
		updateBurstParam(int burst_gauge, USER_BURST_GAUGE_STATE burst_state) {
			// The default text formats the gauge value. BREAK swaps in a text without it, and
			// states other than NORMAL and BREAK keep the default.
			var text = StrTable.format(StrTable.MAIN_ID.BATTLE_BURST, 14, 0, burst_gauge);

			switch (burst_state) {
				case USER_BURST_GAUGE_STATE.NORMAL: break;
				case USER_BURST_GAUGE_STATE.BREAK: text = StrTable.format(StrTable.MAIN_ID.BATTLE_BURST, 14, 2); break;
			}

			m_burst_grp.burst_gauge.lbl.text = text;
		}

		//----------------------------------------------------------------------------                                                                       
		public void
		show(bool a_is_show) {
			// A repeated call with the same state does nothing, so clips aren't restarted.
			if (a_is_show == m_is_show) {
				return;
			}

			// The panel is activated even when hiding, since the out clip and updateParamAnim need
			// an active hierarchy.
			this.gameObject.SetActive(true);
			m_is_show = a_is_show;
			if (a_is_show) {
				if (!m_base_anim.GetComponent<Animation>().IsPlaying(IN_ANIM_NAME)) {
					m_base_anim.GetComponent<Animation>().Play(IN_ANIM_NAME);
				}
			}
			else {
				if (!m_base_anim.GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME)) {
					m_base_anim.GetComponent<Animation>().Play(OUT_ANIM_NAME);
				}
			}

			// Replays each stat's cue now that the panel is active.
			m_param_grp.updateParamAnim();
		}

		public void setCondIcon(List<BattleCondIcon.Cond> list) {
			m_cond_list = list;
			if (m_cond_list != null) {
				//ペットUI
				if (m_cond_list.Count == 0) {
					// An empty list hides the container, as null does.
					buffObj.SetActive(false);
				}
				else {
					buffObj.SetActive(true);
					// The item count matches the list; each item fetches its entry by index
					// through GetCondIcon.
					buffIconList.setItemCount(m_cond_list.Count);
					buffIconList.updateItems();

					// Width grows by one icon slot for each icon that overflows the base width,
					// counting at most item_count_x icons. E.g. base 100, itemSize 30, itemSpace
					// 10 and 4 icons give 40, 80, 120 and 160; the last two overflow, so the width
					// becomes 180.
					float bgSizeW = baseBGSizeW;
					var listSize = itemSize + itemSpace;
					if (listSize * m_cond_list.Count > bgSizeW) {
						var iconLineMax = buffIconList.item_count_x;
						for (int i = 0; i < m_cond_list.Count; i++) {
							if (listSize * (i + 1) > bgSizeW) {
								bgSizeW += listSize;
							}

							if (i + 1 >= iconLineMax) {
								break;
							}
						}
					}

					// The scale is only written when the width changed.
					if (bgSizeW != spriteIconBg.gameObject.transform.localScale.x) {
						spriteIconBg.gameObject.transform.localScale = new Vector3(bgSizeW, spriteIconBg.gameObject.transform.localScale.y, spriteIconBg.gameObject.transform.localScale.z);
					}

					//ドラッグ無効
					BoxCollider collider = buffIconList.GetComponentInChildren<BoxCollider>();
					// The list's collider is disabled so the icons can't be dragged.
					if (collider != null) {
						collider.enabled = false;
					}
				}
			}
			else {
				buffObj.SetActive(false);
			}
		}

		public void setPosition(Transform setParent, Vector3 revisePos) {
			//親を設定
			gameObject.transform.parent = setParent;

			//ここで座標を補正
			gameObject.transform.localPosition = Vector3.zero;
			// Net effect: localPosition becomes revisePos under the new parent.
			var setPos = gameObject.transform.localPosition;
			setPos += revisePos;
			gameObject.transform.localPosition = setPos;
		}
		//状態異常アイコンリストアイテム
		public BattleCondIcon.Cond GetCondIcon(int idx) {
			// Returns null when there is no list or the index is past the end, which list items
			// treat as no entry.
			if (m_cond_list == null) {
				return null;
			}

			if (idx >= m_cond_list.Count) {
				return null;
			}

			return m_cond_list[idx];
		}

		/**
		 * 同行しているバディを設定
		 * @param buddy_id : setting buddy id
		 */
		public void setLeaderBuddy(int buddy_id) {
			var buddy_data = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddy_id);
			setLeaderBuddy(buddy_data);
		}
		public void setLeaderBuddy(BuddyCsvData buddy_data) {
			if (buddy_data == null) return;

			if (m_burst_grp.chr_texture != null) {
				// Clears the old icon first so the previous buddy doesn't show while the new one
				// loads; a null result leaves it empty.
				m_burst_grp.chr_texture.SetTexture(null);
				TextureMgr.loadBuddyIconAsync(buddy_data, 20, texture => {
					if (texture == null) {
						return;
					}

					m_burst_grp.chr_texture.SetTexture(texture);
				}, this);
			}
		}

		//----------------------------------------------------------------------------
		//スタック説明文をセット.
		private void SetPassiveSkillLabel(string explanation) {
			m_grailsphr_grp.terms_set.lbl.text = explanation;
			// Line count is rendered newlines + 1, read from processedText so word wrapping
			// counts.
			int nowLineCount = m_grailsphr_grp.terms_set.lbl.processedText.Where(x => x == '\n').Count() + 1;
			bool adst = false;
			while (nowLineCount > maxLine) {
				//最後の文と一致するかを調べてその位置から一文字消す
				//\nがない場合は-1になる為0に補正する.
				int lastLinePos = m_grailsphr_grp.terms_set.lbl.processedText.LastIndexOf('\n') + 1;
				string lastLine = m_grailsphr_grp.terms_set.lbl.processedText.Substring(lastLinePos);
				int matchPos = explanation.LastIndexOf(lastLine);
				explanation = explanation.Remove(matchPos);
				m_grailsphr_grp.terms_set.lbl.text = explanation;
				//次判定用
				nowLineCount = m_grailsphr_grp.terms_set.lbl.processedText.Where(x => x == '\n').Count() + 1;
				//最終行に改行文字を追加する
				adst = true;
			}
			if (adst) {
				// After trimming, a table string is appended. If that pushes past maxLine, the
				// second-to-last character is removed repeatedly, keeping the final character,
				// until the label fits.
				m_grailsphr_grp.terms_set.lbl.text += StrTable.getString(StrTable.MAIN_ID.DECK, 23, 0);
				nowLineCount = m_grailsphr_grp.terms_set.lbl.processedText.Where(x => x == '\n').Count() + 1;
				while (nowLineCount > maxLine) {
					m_grailsphr_grp.terms_set.lbl.text = m_grailsphr_grp.terms_set.lbl.text.Remove(m_grailsphr_grp.terms_set.lbl.text.Length - 2, 1);
					nowLineCount = m_grailsphr_grp.terms_set.lbl.processedText.Where(x => x == '\n').Count() + 1;
				}
			}
		}
	}

}

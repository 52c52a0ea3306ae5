/*
 * Size-20 sphere icon for list, deck and enhancement screens, built on SphereImage. Data enters
 * through _setDataFromUniqID, _setDataFromInfo or _setDataFromID, which resolve the owned info and
 * the master data before _setData fills the frame, skill and cost sprites. The current viewMode
 * decides which corner widgets show: updateIconDisp calls one of the Skill, Level, Rarity or Cost
 * routines, and _Invisible hides the widgets of the other modes. Callers set the selection, index,
 * lock, new and equip markers separately, and OnEnable pushes the m_color_change tint to child
 * widgets after visual changes.
 */
using UnityEngine;
using proto;
using ui.sphrinfo;

namespace ui.common
{
	public class Sphere20_00 : SphereImage
	{
		/// <summary>
		/// Bit flags: setEquipArthurTypeMask shows one sprite per set bit, so values can be
		/// combined with bitwise OR.
		/// </summary>
		public enum EquipArthurTypeMask
		{
			Mercenary = 2,
			Millionaire = 4,
			Thief = 8,
			Singer = 16,
		}

		[SerializeField] private Color m_enable = Color.white;
		[SerializeField] private Color m_filter = Color.gray;
		[SerializeField] private UISprite m_base_icon;
		[SerializeField] private UISprite m_emblem_icon;
		[SerializeField] private UISprite m_left_top_icon;
		[SerializeField] private UISprite m_skilldelay_icon;
		[SerializeField] private UISprite m_select_icon;
		[SerializeField] private UISprite m_frame_icon;
		[SerializeField] private UISprite m_skill_kind_icon;
		[SerializeField] private UISprite m_equip_icon;
		[SerializeField] private UISprite m_get_icon;
		[SerializeField] private NumberTipSpriteLong m_lv_cost_lbl;
		[SerializeField] private Animation m_left_top_animation;
		[SerializeField] private NumberTipSpriteLong m_param_lbl;
		[SerializeField] private GameObject m_count_icon;
		[SerializeField] private UILabel m_count_label;
		[SerializeField] private GameObject m_cost_obj;
		[SerializeField] private NumberTipSpriteLong m_cost_num;
		[SerializeField] private GameObject m_cost_hyphen;
		[SerializeField] private UISprite m_lock_icon;
		[SerializeField] private RaritySprite m_rarity_icon;
		[SerializeField] private UISprite m_bottom_icon;
		[SerializeField] private SphrInfoOverPower m_over_power;
		[SerializeField] private Animation m_deck_equip_info_anim;
		[SerializeField] private UISprite m_deck_equip_mercenary_sprite;
		[SerializeField] private UISprite m_deck_equip_millionaire_sprite;
		[SerializeField] private UISprite m_deck_equip_thief_sprite;
		[SerializeField] private UISprite m_deck_equip_singer_sprite;
		[SerializeField] private WidgetChildColorChange m_color_change;
		/// <summary>
		/// m_last_lv and m_last_skill_data cache the inputs of the last power calculation in
		/// SkillKindVisible; the value -1 forces a recalculation.
		/// </summary>
		private int m_last_lv = -1;
		private SkillCsvData m_last_skill_data;
		/// <summary>
		/// Set only by setNewIconVisible; Update keeps the loop animation running while this is
		/// true.
		/// </summary>
		private bool m_is_new;
		private CardIcon20_00.ViewMode m_view_mode = CardIcon20_00.ViewMode.None;

		protected void Update()
		{
			// Restarts the loop each time it ends while the new badge is on and the object itself
			// is active; clearing the flag stops it on the next frame.
			if (this.m_is_new && !this.m_left_top_animation.isPlaying && this.gameObject.activeSelf)
			{
				this.m_left_top_animation.Play("Card20_New_Loop_00");
			}
			else if (!this.m_is_new && this.m_left_top_animation.isPlaying)
			{
				this.m_left_top_animation.Stop();
			}
		}

		/// <summary>
		/// 合成選択中表示のOn/Off設定
		/// </summary>
		/// <param name="key_visible">On/Offの情報</param>
		public void setVisibleSelect(bool key_visible)
		{
			this.m_select_icon.spriteName = "Card20_Select_01";
			this.m_select_icon.gameObject.SetActive(key_visible);
			// The select mark and the index badge share a corner, so showing this mark hides the
			// badge; setVisibleIndex does the reverse.
			if (key_visible && this.m_count_icon.activeSelf)
			{
				this.m_count_icon.SetActive(false);
			}
		}

		/// <summary>
		/// 選択メインの選択中アイコン表示のOnOFF設定
		/// </summary>
		/// <param name="isVisivle"></param>
		public void setVisibleMainSelect(bool isVisivle)
		{
			this.m_select_icon.spriteName = "Card20_Select_04";
			this.m_select_icon.gameObject.SetActive(isVisivle);	
			if (isVisivle && this.m_count_icon.activeSelf)
			{
				this.m_count_icon.SetActive(false);
			}
		}

		/// <summary>
		/// デッキ編集での選択アイコンの表示・非表示
		/// </summary>
		/// <param name="is_visible"></param>
		public void setDeckSelectIconVisible(bool is_visible)
		{
			this.m_left_top_icon.gameObject.SetActive(is_visible);
			this.m_left_top_animation.gameObject.SetActive(is_visible);
			if (is_visible)
			{
				this.m_left_top_icon.spriteName = "Card20_LeftTop_02";
				// Stops the new-badge loop; if m_is_new is still set, Update starts it again on
				// the next frame.
				this.m_left_top_animation.Stop();
			}
		}

		/// <summary>
		/// Newアイコンの表示・非表示
		/// </summary>
		public void setNewIconVisible(bool key_visible)
		{
			this.m_left_top_icon.gameObject.SetActive(key_visible);
			this.m_left_top_animation.gameObject.SetActive(key_visible);
			this.m_is_new = key_visible;
			if (key_visible)
			{
				this.m_left_top_icon.spriteName = "Card20_LeftTop_01";
			}
		}

		/// <summary>
		/// 強化画面用の表示設定
		/// </summary>
		public void setVisibleCost(bool cost_visible)
		{
			if (cost_visible)
			{
				this.m_view_mode = CardIcon20_00.ViewMode.Cost;
			}
			else
			{
				this.m_view_mode = CardIcon20_00.ViewMode.None;
			}
			// Assigns m_view_mode directly, so the mode is applied even when it is unchanged, then
			// rebuilds the corner widgets.
			updateIconDisp(m_info);
		}

		/// <summary>
		/// 選択した番号の表示
		/// </summary>
		/// <param name="key_index">選択序列</param>
		public void setVisibleIndex(int key_index)
		{
			if (key_index <= -1)
			{
				this.m_count_icon.SetActive(false);
			}
			else
			{
				this.m_count_icon.SetActive(true);
				// Shown 1-based: key_index 0 displays "1"; any negative index hides the badge.
				this.m_count_label.text = (key_index + 1).ToString();
				if (this.m_select_icon.gameObject.activeSelf)
				{
					this.m_select_icon.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// アイコンの色を選択中かどうか
		/// </summary>
		public void setFilterColor(bool filter)
		{
			if (filter)
			{
				this.m_color_change.color = this.m_filter;
			}
			else
			{
				this.m_color_change.color = this.m_enable;
			}
			// Called directly to push the new tint to child widgets, because Unity itself calls
			// OnEnable only on activation.
			this.OnEnable();
		}

		/// <summary>
		/// ロック表示のOn/Off設定
		/// </summary>
		/// <param name="is_visible">On/Offの情報</param>
		public void setVisibleLockIcon(bool is_visible)
		{
			this.m_lock_icon.gameObject.SetActive(is_visible);
		}

		/// <summary>
		/// 入手表示のOn/Off設定
		/// </summary>
		public void setGetIconVisible(bool is_visible)
		{
			if (this.m_get_icon != null)
			{
				this.m_get_icon.gameObject.SetActive(is_visible);
			}
		}

		/// <summary>
		/// デッキ編集用の装備効果対応表示
		/// </summary>
		public void setEquipArthurTypeMask(EquipArthurTypeMask status, bool anim)
		{
			// Any positive mask shows the panel, and 0 takes the else branch. Example: Mercenary |
			// Millionaire (6) shows exactly those two sprites.
			if (0 < status)
			{
				m_deck_equip_info_anim.gameObject.SetActive(true);
				if (anim)
					m_deck_equip_info_anim.Play("Card20_ExSkill_In_00");
				else
					m_deck_equip_info_anim.Play("Card20_ExSkill_Show_00");
				m_deck_equip_mercenary_sprite.gameObject.SetActive(!((status & EquipArthurTypeMask.Mercenary) == 0));
				m_deck_equip_millionaire_sprite.gameObject.SetActive(!((status & EquipArthurTypeMask.Millionaire) == 0));
				m_deck_equip_thief_sprite.gameObject.SetActive(!((status & EquipArthurTypeMask.Thief) == 0));
				m_deck_equip_singer_sprite.gameObject.SetActive(!((status & EquipArthurTypeMask.Singer) == 0));
			}
			else
			{
				// The out animation leaves the object active; without animation the panel is
				// hidden at once.
				if (anim)
					m_deck_equip_info_anim.Play("Card20_ExSkill_Out_00");
				else
					m_deck_equip_info_anim.gameObject.SetActive(false);
			}
		}

		public CardIcon20_00.ViewMode viewMode
		{
			get { return m_view_mode; }
			set
			{
				// Setting the current mode again is ignored, so nothing is rebuilt or recoloured.
				if (m_view_mode == value)
				{
					return;
				}
				m_view_mode = value;
				updateIconDisp(m_info);
				OnEnable();
			}
		}

		private void Awake()
		{
			// 20 is the view ID and also the size argument given to the TextureMgr lookups.
			initialize(20);
			viewMode = m_view_mode;
			m_lock_icon.gameObject.SetActive(false);
			setGetIconVisible(false);
		}

		/// <summary>
		/// View用のロード表示切替
		/// </summary>
		protected override void setLoadingDisplay()
		{
			m_img.gameObject.SetActive(false);
			m_bg_img.gameObject.SetActive(false);
			// The base icon stands in for the image while it loads and is hidden again in
			// postLoadIcon.
			m_base_icon.gameObject.SetActive(true);
			base.setLoadingDisplay();
		}

		/// <summary>
		/// アイコンロード後の処理
		/// </summary>
		protected override void postLoadIcon()
		{
			base.postLoadIcon();
			m_img.gameObject.SetActive(true);
			m_bg_img.gameObject.SetActive(true);
			m_base_icon.gameObject.SetActive(false);
			OnEnable(); // 色差分反映
		}

		/// <summary>
		/// データからステータス部分を設定
		/// </summary>
		/// <param name="data">参照するデータ</param>
		protected override void _setData(SphrCsvData data)
		{
			// Null data is passed to the base, and the method returns before touching any sprite
			// in this class.
			if (data == null)
			{
				base._setData(null);
				return;
			}
			base._setData(data);

			this.m_frame_icon.spriteName = TextureMgr.getSphereFrameIconName(data.type, (RARITY)data.rarity, 20);

			// スキルデータ取得(スキル表示用)
			SkillCsvData skill_data = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(m_data.skill_id);
			// If no skill is found, the previous skill sprites and cost stay as they were.
			if (skill_data != null)
			{
				//スキル種別
				m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)skill_data.kind);
				//属性
				m_emblem_icon.spriteName = TextureMgr.getEmblemIconName(skill_data.attr, 20);
				//消費コスト
				m_cost_num.updateNumber((long)skill_data.cost);
				// A chalice shows a hyphen in place of the cost number.
				m_cost_num.gameObject.SetActive(data.type != SPHR_TYPE.CHALICE);
				m_cost_hyphen.gameObject.SetActive(data.type == SPHR_TYPE.CHALICE);
			}

			m_over_power.set(data, "Sphere20_Plus{0:d2}_{1:d2}");

			//表示更新
			_Invisible();
			// _Invisible above hides the widgets of other modes before the mode routine turns on
			// the current ones; OnEnable then applies the tint to the newly shown sprites.
			updateIconDisp(m_info);
			OnEnable(); // 色差分反映
		}

		/// <summary>
		/// 指定IDのデータ取得
		/// </summary>
		/// <param name="sphere_id">表示したいアルカナスフィアのID</param>
		/// <returns>表示データが取得出来たか否か</returns>
		protected override bool _setDataFromID(int sphere_id)
		{
			bool is_valid = isValid();
			// Same sphere id: the master data is reused without a container lookup and is applied
			// again only when owned info exists.
			if (is_valid && sphere_id == m_data.id)
			{// 参照しているデータと同じ→変更なし
				if (m_info != null)
				{
					_setData(m_data);
				}
				return true;
			}

			SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(sphere_id);
			if (data == null)
			{// データなし
				// An id missing from SphrContainer passes null on and returns false.
				_setData(null);
				return false;
			}

			_setData(data);
			return true;
		}

		/// <summary>
		/// 指定ユニークIDの所持情報取得
		/// </summary>
		/// <param name="uuid">表示したいアルカナスフィアのユニークID</param>
		/// <returns>表示データが取れたか否か</returns>
		protected override bool _setDataFromUniqID(long uuid)
		{
			// The stored info is reused when the unique id matches; otherwise CardMgr supplies it,
			// and _setDataFromInfo handles a null result.
			if (m_info != null && uuid == m_info.uniqid)
			{
				return _setDataFromInfo(m_info);
			}
			else
			{
				SphrInfo info = TSingleton<CardMgr>.Instance.GetSphereInfo(uuid);
				return _setDataFromInfo(info);
			}
		}

		/// <summary>
		/// 参照するデータを設定
		/// </summary>
		protected override bool _setDataFromInfo(SphrInfo info)
		{
			bool is_changed = false;
			// Unique id 0 never counts as a match, so such info is always reloaded. A match
			// returns true without applying the data again.
			if (info != null && m_info != null && info.uniqid != 0 && info.uniqid == m_info.uniqid)
			{// ユニークIDが同じ→所持情報は参照先が同じ
				is_changed = true;
			}
			else
			{
				// Stored before the lookup; the lock icon set after this branch follows m_info on
				// every path, so null info hides it.
				m_info = info;
				if (m_info == null)
				{// データ無し→表示更新不要
					_setData(null);
					is_changed = false;
				}
				else
				{
					// The display depends on the master id held in the info, and the result of
					// that lookup becomes the return value.
					is_changed = _setDataFromID(m_info.sphrid);
				}
			}

			// ロック
			setVisibleLockIcon(m_info != null && m_info.is_lock != 0);

			return is_changed;
		}

		/// <summary>
		/// 色変えWidgetの更新
		/// </summary>
		private void OnEnable()
		{
			//色差分の更新
			this.m_color_change.updateWidgetList(true, false);
		}

		/// <summary>
		/// アイコン表示更新
		/// </summary>
		private void updateIconDisp(proto.SphrInfo info)
		{
			// ExSkill and None fall to the default, which only hides widgets.
			switch (viewMode)
			{
				case CardIcon20_00.ViewMode.Skill:
					SkillKindVisible(info);
					break;
				case CardIcon20_00.ViewMode.Level:
					LevelVisible(info);
					break;
				case CardIcon20_00.ViewMode.Rarity:
					RarityVisible(info);
					break;
				case CardIcon20_00.ViewMode.Cost:
					CostVisible(info);
					break;
				default:
					_Invisible();
					break;
			}
		}

		/// <summary>
		/// スキル種別表示
		/// </summary>
		private void SkillKindVisible(SphrInfo info)
		{
			if (m_data == null)
			{
				return;
			}
			_Invisible();
			SkillCsvData skill_data = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(m_data.skill_id);
			if (skill_data != null)
			{
				// Without owned info the power is computed for level 1.
				int level = m_info == null ? 1 : m_info.lv;
				//表示更新
				m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)skill_data.kind);

				// The power is recomputed only when the skill record or the level differs from the
				// last call.
				if (m_last_skill_data == null || m_last_skill_data != skill_data || m_last_lv != level)
				{
					int skill_param = 0;
					float disp_skill_param = 0f; // スキルの威力
					if (TSingleton<global::battle.BattlePluginMgr>.Instance.GetSkillParam(out skill_param, ref skill_data, level))
					{
						// Example: a raw parameter of 120 with multiplier 0.5 shows 60; if
						// GetSkillParam fails, the label shows 0.
						disp_skill_param = skill_param * skill_data.skill_info_param_multi_num;
					}
					m_param_lbl.num_float = disp_skill_param;
					m_last_lv = level;
					m_last_skill_data = skill_data;
				}

				m_param_lbl.gameObject.SetActive(true);
				m_skill_kind_icon.gameObject.SetActive(true);

				// The delay icon also marks skills that append cards.
				bool is_delay = skill_data.isDelay();
				if (!is_delay)
				{
					is_delay = skill_data.isAppendCard();
				}
				m_skilldelay_icon.gameObject.SetActive(is_delay);
			}
			else
			{
				m_skilldelay_icon.gameObject.SetActive(false);
				m_skill_kind_icon.gameObject.SetActive(false);
				m_param_lbl.gameObject.SetActive(false);
				m_skill_kind_icon.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Lvアイコンの表示
		/// </summary>
		private void LevelVisible(SphrInfo info)
		{
			if (info == null || m_data == null)
			{
				return;
			}
			_Invisible();

			// NORMAL spheres show no level. Other types show the level below max_level and the max
			// sprite at max_level; for example, level 3 of 10 shows "3".
			if (m_data.type == SPHR_TYPE.NORMAL)
			{
				m_bottom_icon.gameObject.SetActive(false);
				m_lv_cost_lbl.gameObject.SetActive(false);
			}
			else
			{
				m_bottom_icon.gameObject.SetActive(true);
				if (info.lv < m_data.max_level)
				{
					m_bottom_icon.spriteName = "Card20_Bottom_01_01";
					m_lv_cost_lbl.gameObject.SetActive(true);
					m_lv_cost_lbl.num = info.lv;
				}
				else
				{
					//Lv MAX表示
					m_bottom_icon.spriteName = "Card20_Bottom_01_02";
					m_lv_cost_lbl.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Rarityアイコンの表示
		/// </summary>
		private void RarityVisible(SphrInfo info)
		{
			if (m_data == null)
			{
				return;
			}
			if (m_data.type == SPHR_TYPE.NORMAL)
			{
				m_rarity_icon.gameObject.SetActive(false);
			}
			else
			{
				m_rarity_icon.gameObject.SetActive(true);
				m_rarity_icon.setSphrRarity(m_data.id, m_data.rarity);
			}
			// Runs after the stars are activated; the Rarity branch of _Invisible leaves
			// m_rarity_icon alone, so the stars stay visible.
			_Invisible();
		}

		/// <summary>
		/// コストアイコンの表示
		/// </summary>
		private void CostVisible(SphrInfo info)
		{
			if (m_data == null)
			{
				return;
			}
			_Invisible();

			// スキルデータ取得(スキル表示用)
			m_last_skill_data = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(this.m_data.skill_id);
			// Replaces the skill cache and invalidates the level, so the next pass in Skill mode
			// recomputes the power.
			m_last_lv = -1;
			if (m_last_skill_data != null)
			{
				//スキル種別
				m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)m_last_skill_data.kind);
				//属性
				m_emblem_icon.spriteName = TextureMgr.getEmblemIconName(m_last_skill_data.attr, 20);
				//消費コスト
				m_cost_obj.SetActive(true);
				m_cost_num.gameObject.SetActive(true);
				m_cost_num.updateNumber((long)m_last_skill_data.cost);
				// The number is activated above so it can be updated; a chalice then swaps it for
				// the hyphen.
				m_cost_num.gameObject.SetActive(this.m_data.type != SPHR_TYPE.CHALICE);
				m_cost_hyphen.gameObject.SetActive(this.m_data.type == SPHR_TYPE.CHALICE);

				bool is_delay = m_last_skill_data.isDelay();
				if (!is_delay)
				{
					is_delay = m_last_skill_data.isAppendCard();
				}
				m_skilldelay_icon.gameObject.SetActive(is_delay);
			}
			else
			{
				m_cost_obj.SetActive(false);
				m_cost_num.gameObject.SetActive(false);
				m_cost_hyphen.gameObject.SetActive(false);
				m_skilldelay_icon.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// 表示モードに応じて不要な表示を非表示にする
		/// </summary>
		private void _Invisible()
		{
			// Each case hides the widgets of the other modes and leaves its own widgets to the
			// matching routine; the default hides every corner widget.
			switch (m_view_mode)
			{
				case CardIcon20_00.ViewMode.ExSkill:
				case CardIcon20_00.ViewMode.Skill:
					m_rarity_icon.gameObject.SetActive(false);
					m_cost_obj.gameObject.SetActive(false);
					m_lv_cost_lbl.gameObject.SetActive(false);
					m_bottom_icon.gameObject.SetActive(false);
					break;
				case CardIcon20_00.ViewMode.Level:
					m_rarity_icon.gameObject.SetActive(false);
					m_cost_obj.gameObject.SetActive(false);
					m_param_lbl.gameObject.SetActive(false);
					m_skill_kind_icon.gameObject.SetActive(false);
					m_skilldelay_icon.gameObject.SetActive(false);
					break;
				case CardIcon20_00.ViewMode.Rarity:
					m_bottom_icon.gameObject.SetActive(false);
					m_cost_obj.gameObject.SetActive(false);
					m_lv_cost_lbl.gameObject.SetActive(false);
					m_param_lbl.gameObject.SetActive(false);
					m_skill_kind_icon.gameObject.SetActive(false);
					m_skilldelay_icon.gameObject.SetActive(false);
					break;
				case CardIcon20_00.ViewMode.Cost:
					m_bottom_icon.gameObject.SetActive(false);
					m_rarity_icon.gameObject.SetActive(false);
					m_lv_cost_lbl.gameObject.SetActive(false);
					m_param_lbl.gameObject.SetActive(false);
					m_skill_kind_icon.gameObject.SetActive(false);
					m_skilldelay_icon.gameObject.SetActive(false);
					break;
				default:
					m_lv_cost_lbl.gameObject.SetActive(false);
					m_bottom_icon.gameObject.SetActive(false);
					m_rarity_icon.gameObject.SetActive(false);
					m_cost_obj.gameObject.SetActive(false);
					m_lv_cost_lbl.gameObject.SetActive(false);
					m_param_lbl.gameObject.SetActive(false);
					m_skill_kind_icon.gameObject.SetActive(false);
					m_skilldelay_icon.gameObject.SetActive(false);
					break;
			}
		}
	}
}

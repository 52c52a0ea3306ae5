/*
 * Renders a card thumbnail as a set of child sprites, number labels and effects, and chooses which
 * corner and bottom widgets show from a view mode and a view target. Card data comes in through
 * the overridden base setters (_setData and the three _setDataFrom… methods), which cache level
 * state and then call updateIconDisp. That method dispatches on the view mode to one *Visible
 * method, which, after its null checks, hides the widgets its mode does not use through _Invisible
 * and then fills its own; for stack cards it ends with settingStackCard so the per-card overlays
 * are hidden last. Tint lives in three WidgetChildColorChange components whose widget lists
 * OnEnable refreshes after most changes. Two effects, the job-match effect and the same-card
 * effect, are created asynchronously, and their callbacks check the current state before keeping
 * the new object.
 */
namespace ui.common
{
    public class CardIcon20_00 : CardImage
    {
        [UnityEngine.SerializeField]
        private UISprite m_base_icon;
        [UnityEngine.SerializeField]
        private UISprite m_emblem_icon;
        [UnityEngine.SerializeField]
        private UISprite m_job_icon;
        [UnityEngine.SerializeField]
        private UISprite m_god_fusion_icon_frame;
        [UnityEngine.SerializeField]
        private UISprite m_god_fusion_emblem_icon;
        [UnityEngine.SerializeField]
        private UISprite m_god_fusion_job_icon;
        [UnityEngine.SerializeField]
        private UISprite m_left_top_icon;
        [UnityEngine.SerializeField]
        private UISprite m_bottom_icon;
        [UnityEngine.SerializeField]
        private UISprite m_none_icon;
        [UnityEngine.SerializeField]
        private UISprite m_per_icon;
        [UnityEngine.SerializeField]
        private UISprite m_max_icon;
        [UnityEngine.SerializeField]
        private UISprite m_warehouse_icon;
        [UnityEngine.SerializeField]
        private UISprite m_skilldelay_icon;
        [UnityEngine.SerializeField]
        private UISprite m_select_icon;
        [UnityEngine.SerializeField]
        private UISprite m_lock_icon;
        [UnityEngine.SerializeField]
        private UISprite m_frame_icon;
        [UnityEngine.SerializeField]
        private UISprite m_skill_kind_icon;
        [UnityEngine.SerializeField]
        private UISprite m_mat_type_icon;
        [UnityEngine.SerializeField]
        private UISprite m_get_icon;
        /// <summary>
        /// The five tints below are the only colors the selection, filter and change-to-material
        /// setters write into the color-change components and the god fusion job icon; the *_filter
        /// pair is used only on m_god_fusion_job_icon.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.Color m_enable_color = UnityEngine.Color.white;
        [UnityEngine.SerializeField]
        private UnityEngine.Color m_filter_color = UnityEngine.Color.gray;
        [UnityEngine.SerializeField]
        private UnityEngine.Color m_disable_color = UnityEngine.Color.gray;
        [UnityEngine.SerializeField]
        private UnityEngine.Color m_enable_color_filter = UnityEngine.Color.white;
        [UnityEngine.SerializeField]
        private UnityEngine.Color m_disable_color_filter = UnityEngine.Color.gray;
        [UnityEngine.SerializeField]
        private UISprite m_love_icon;
        [UnityEngine.SerializeField]
        private NumberTipSpriteLong m_param_lbl;
        [UnityEngine.SerializeField]
        private NumberTipSpriteLong m_disable_param_lbl;
        [UnityEngine.SerializeField]
        private NumberTipSpriteLong m_lv_cost_lbl;
        [UnityEngine.SerializeField]
        private RaritySprite m_rarity_icon;
        [UnityEngine.SerializeField]
        private LimitBreakSprite m_limit_icon;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_count_icon;
        [UnityEngine.SerializeField]
        private UILabel m_count_label;
        [UnityEngine.SerializeField]
        private NumberTipSpriteLong m_fame_lbl;
        /// <summary>
        /// Effect instance shown over the job icon by setVisibleArthurMatchEffect; this icon owns
        /// it and destroys it when the match no longer holds.
        /// </summary>
        private UnityEngine.GameObject m_job_fx;
        /// <summary>
        /// Name of the most recently requested job effect; async callbacks compare against it so
        /// that a result that arrives after a newer request is destroyed.
        /// </summary>
        private string m_job_fx_request;
        /// <summary>
        /// Effect created by setFameUpIconVisible; at most one is kept, and it is destroyed when
        /// the fame-up icon is hidden.
        /// </summary>
        private UnityEngine.GameObject m_same_card_effect;
        [UnityEngine.SerializeField]
        private UnityEngine.Animation m_left_top_animation;
        [UnityEngine.SerializeField]
        private NumberTipSpriteLong m_love_lbl;
        [UnityEngine.SerializeField]
        private UISprite m_change_to_mat_icon;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_change_to_mat_num_obj;
        [UnityEngine.SerializeField]
        private UILabel m_change_to_mat_num_lbl;
        [UnityEngine.SerializeField]
        private WidgetChildColorChange m_color_change;
        [UnityEngine.SerializeField]
        private WidgetChildColorChange m_mat_color_change;
        [UnityEngine.SerializeField]
        private WidgetChildColorChange m_left_top_color_change;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_param_up_icon;
        [UnityEngine.SerializeField]
        private UILabel m_mat_num_lbl;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_mat_select_obj;
        [UnityEngine.SerializeField]
        private UILabel m_mat_select_lbl;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_not_have_icon;
        /// <summary>
        /// Starts at Rarity, so a new icon shows rarity until viewMode is changed.
        /// </summary>
        private CardIcon20_00.ViewMode m_view_mode = CardIcon20_00.ViewMode.Rarity;
        /// <summary>
        /// Set by the data setters from lv &gt;= lv_max and read by LevelVisible to pick the
        /// max-level bottom sprite.
        /// </summary>
        private bool m_is_max_lv;
        /// <summary>
        /// Cache for showSkillParam: the parameter is recomputed only when the skill object or the
        /// level differs from these; ParamVisible clears both.
        /// </summary>
        private global::SkillCsvData m_last_skill_data;
        private int m_last_lv;
        /// <summary>
        /// Stack count clamped to 99999 by setCardNum; setChangeToMatNum compares against it.
        /// </summary>
        private int m_card_stack_num;
        private bool m_is_support;
        /// <summary>
        /// Format for the job-match effect name; for example a target type of 3 gives
        /// "ef_Cmn_ArthurIcon03".
        /// </summary>
        private static readonly string JOB_FX_NAME_FMT = "ef_Cmn_ArthurIcon{0:d2}";
        [UnityEngine.SerializeField]
        private AdjustSpriteOnLabelSize numObject = null;
        [UnityEngine.SerializeField]
        private CondIcon m_ex_skill_icon;
        [UnityEngine.SerializeField]
        private UnityEngine.Animation m_ex_deck_equip_info_anim;
        [UnityEngine.SerializeField]
        private UISprite m_ex_deck_equip_mercenary_sprite;
        [UnityEngine.SerializeField]
        private UISprite m_ex_deck_equip_millionaire_sprite;
        [UnityEngine.SerializeField]
        private UISprite m_ex_deck_equip_thief_sprite;
        [UnityEngine.SerializeField]
        private UISprite m_ex_deck_equip_singer_sprite;
        private static readonly string SAME_CARD_FX_NAME = "ef_Cmn_PramUp00";
        private CardIcon20_00.ViewTarget m_view_tgt;
        /// <summary>
        /// Four gauge sprite formats picked by an index from 0 to 3; {0:d2} is filled with the
        /// adjusted rarity_plus, so index 2 with rarity_plus 1 gives "Card20_loyalty_guage01_075".
        /// </summary>
        private static readonly string[] LOVE_GUAGE_ICON_NAME = new string[] { "Card20_loyalty_guage{0:d2}_000", "Card20_loyalty_guage{0:d2}_050", "Card20_loyalty_guage{0:d2}_075", "Card20_loyalty_guage{0:d2}_100" };
        /// <summary>
        /// Set by setNewIconVisible; while it is true Update keeps the new-icon loop animation
        /// playing.
        /// </summary>
        private bool m_is_new;

        /// <summary>
        /// Changing the mode redraws through updateIconDisp and refreshes all three color-change
        /// lists; assigning the current value returns at once and refreshes nothing.
        /// </summary>
        public CardIcon20_00.ViewMode viewMode
        {
            get
            {
                return m_view_mode;
            }
            set
            {
                if (m_view_mode == value)
                {
                    return;
                }
                m_view_mode = value;
                updateIconDisp(m_info);
                m_color_change.updateWidgetList(true, false);
                m_mat_color_change.updateWidgetList(true, false);
                m_left_top_color_change.updateWidgetList(true, false);
            }
        }

        /// <summary>
        /// Hides every optional overlay so that a fresh icon shows only what later setters turn on;
        /// the count badge, select, lock, corner, change-to-material, love, stack number, get and
        /// not-have widgets all start hidden.
        /// </summary>
        private void Awake()
        {
            initialize(20, false);
            viewMode = m_view_mode;
            m_is_support = false;
            m_count_icon.SetActive(false);
            setSelectIconVisible(false);
            setLockIconVisible(false);
            setDeckSelectIconVisible(false);
            setWarehouseIconVisible(false);
            setChangeToMatIconVisible(false);
            setLoveIconVisible(false);
            if (numObject != null)
            {
                numObject.gameObject.SetActive(false);
            }
            setGetIconVisible(false);
            // setNotHaveIconVisible(false) also calls setColorFilter(true), so the icon starts
            // with the enable tint.
            setNotHaveIconVisible(false);
        }

        /// <summary>
        /// Restarts the loop animation whenever the new flag is set and nothing is playing on the
        /// corner, provided the object itself is active.
        /// </summary>
        protected void Update()
        {
            if (m_is_new && !m_left_top_animation.isPlaying && gameObject.activeSelf)
            {
                m_left_top_animation.Play("Card20_New_Loop_00");
            }
        }

        public void setLevel(int level)
        {
            m_lv_cost_lbl.value = level;
        }

        public void setFame(int fame)
        {
            m_fame_lbl.value = fame;
        }

        /// <summary>
        /// Does nothing when no stack-number object is assigned; otherwise clamps the count, for
        /// example 150000 becomes 99999, formats it through StrTable, and shows it only when the
        /// count is above 1.
        /// </summary>
        public void setCardNum(int num)
        {
            if (numObject == null)
            {
                return;
            }
            m_card_stack_num = System.Math.Min(num, 99999);
            numObject.numberText = StrTable.format(100, 10, 0, new object[] { m_card_stack_num });
            numObject.gameObject.SetActive(m_card_stack_num > 1);
        }

        public void setSupport(bool isSupport)
        {
            m_is_support = isSupport;
        }

        /// <summary>
        /// Any set bit shows the panel with either the slide-in or the static animation, and each
        /// sprite follows its own bit; for example Mercenary|Thief (2|8 = 10) shows those two
        /// sprites only. An empty mask with playAnim plays the out animation and leaves the object
        /// active; without playAnim it hides the panel at once.
        /// </summary>
        public void setSupportEquipArthurTypeMask(CardIcon20_00.EquipArthurTypeMask mask, bool playAnim)
        {
            if (mask > 0)
            {
                m_ex_deck_equip_info_anim.gameObject.SetActive(true);
                if (playAnim)
                {
                    m_ex_deck_equip_info_anim.Play("Card20_ExSkill_In_00");
                }
                else
                {
                    m_ex_deck_equip_info_anim.Play("Card20_ExSkill_Show_00");
                }
                m_ex_deck_equip_mercenary_sprite.gameObject.SetActive((mask & CardIcon20_00.EquipArthurTypeMask.Mercenary) != 0);
                m_ex_deck_equip_millionaire_sprite.gameObject.SetActive((mask & CardIcon20_00.EquipArthurTypeMask.Millionaire) != 0);
                m_ex_deck_equip_thief_sprite.gameObject.SetActive((mask & CardIcon20_00.EquipArthurTypeMask.Thief) != 0);
                m_ex_deck_equip_singer_sprite.gameObject.SetActive((mask & CardIcon20_00.EquipArthurTypeMask.Singer) != 0);
            }
            else if (playAnim)
            {
                m_ex_deck_equip_info_anim.Play("Card20_ExSkill_Out_00");
            }
            else
            {
                m_ex_deck_equip_info_anim.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Select and leader share m_select_icon and differ only in sprite name; showing either
        /// hides the count badge, and setSelectIndex does the reverse, so the two never show
        /// together.
        /// </summary>
        public void setSelectIconVisible(bool visible)
        {
            m_select_icon.spriteName = "Card20_Select_01";
            m_select_icon.gameObject.SetActive(visible);
            if (visible && m_count_icon.activeSelf)
            {
                m_count_icon.SetActive(false);
            }
        }

        public void setLeaderIconVisible(bool visible)
        {
            m_select_icon.spriteName = "Card20_Select_02";
            m_select_icon.gameObject.SetActive(visible);
            if (visible && m_count_icon.activeSelf)
            {
                m_count_icon.SetActive(false);
            }
        }

        public void setLockIconVisible(bool visible)
        {
            m_lock_icon.gameObject.SetActive(visible);
        }

        /// <summary>
        /// The corner sprite is shared with the new icon; the support flag picks between two deck
        /// sprites, so call setSupport first. Stopping the corner animation ends any new-icon loop
        /// that was playing.
        /// </summary>
        public void setDeckSelectIconVisible(bool visible)
        {
            m_left_top_icon.gameObject.SetActive(visible);
            if (visible)
            {
                m_left_top_icon.spriteName = m_is_support ? "Card20_LeftTop_03" : "Card20_LeftTop_02";
                m_left_top_animation.Stop();
            }
        }

        /// <summary>
        /// Sets the flag that Update reads, and refreshes the corner color-change list before
        /// swapping the sprite so the tint covers it.
        /// </summary>
        public void setNewIconVisible(bool visible)
        {
            m_left_top_icon.gameObject.SetActive(visible);
            m_is_new = visible;
            if (visible)
            {
                m_left_top_color_change.updateWidgetList(true, false);
                m_left_top_icon.spriteName = "Card20_LeftTop_01";
            }
        }

        /// <summary>
        /// Resets the loop animation time only when visibility actually changes, so repeated calls
        /// with the same value do not restart it. Hiding destroys the effect; showing requests one
        /// only if none exists.
        /// </summary>
        public void setFameUpIconVisible(bool visible)
        {
            if (m_param_up_icon.activeSelf != visible)
            {
                m_param_up_icon.SetActive(visible);
                m_param_up_icon.GetComponent<UnityEngine.Animation>()["Card20_New_Loop_00"].time = 0f;
            }
            if (!visible)
            {
                UnityEngine.Object.Destroy(m_same_card_effect);
                m_same_card_effect = null;
                return;
            }
            if (m_same_card_effect != null)
            {
                return;
            }
            TSingleton<EffectMgr>.instance.create2DAsync(SAME_CARD_FX_NAME, transform, 0f, effect =>
            {
                // The request is async: if an effect was stored meanwhile or the icon was hidden
                // before it arrived, the new object is destroyed, so at most one survives.
                if (m_same_card_effect != null || !m_param_up_icon.activeSelf)
                {
                    UnityEngine.Object.Destroy(effect);
                }
                else
                {
                    m_same_card_effect = effect;
                }
            });
        }

        public void setWarehouseIconVisible(bool visible)
        {
            m_warehouse_icon.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Each call hides the change-to-material count, so setChangeToMatNum or
        /// setChangeToMatNumVisible must come after it. The tint follows visibility: disable colors
        /// when marked, enable colors when not.
        /// </summary>
        public void setChangeToMatIconVisible(bool visible)
        {
            m_change_to_mat_icon.gameObject.SetActive(visible);
            m_change_to_mat_num_obj.SetActive(false);
            if (visible)
            {
                m_color_change.color = m_disable_color;
                m_mat_color_change.color = m_disable_color;
                m_god_fusion_job_icon.color = m_disable_color_filter;
            }
            else
            {
                m_color_change.color = m_enable_color;
                m_mat_color_change.color = m_enable_color;
                m_god_fusion_job_icon.color = m_enable_color_filter;
            }
        }

        public void setChangeToMatNumVisible(bool visible)
        {
            m_change_to_mat_num_obj.SetActive(visible);
        }

        /// <summary>
        /// The count shows when more than one is chosen or when fewer are chosen than the stack
        /// holds; for example num 1 with stack 5 shows "1", while num 1 with stack 1 hides it.
        /// </summary>
        public void setChangeToMatNum(int num)
        {
            m_change_to_mat_num_obj.SetActive(num > 1 || m_card_stack_num > num);
            m_change_to_mat_num_lbl.text = num.ToString();
        }

        /// <summary>
        /// Returns after toggling the object if there is no card info or data. The sprite is drawn
        /// only for non-stack cards with a love_max above 0. When bit 8 of featureFlags is clear,
        /// rarity_plus 2 is drawn as 0. The love percent is truncated to int and turned into a
        /// gauge level, which indexes LOVE_GUAGE_ICON_NAME and so must be 0 to 3.
        /// </summary>
        public void setLoveIconVisible(bool visible)
        {
            m_love_icon.gameObject.SetActive(visible);
            if (!visible || m_info == null || m_data == null)
            {
                return;
            }
            m_love_icon.enabled = m_data.is_stack == 0 && m_data.love_max > 0;
            int rarityPlus = m_data.rarity_plus;
            if ((TSingleton<GameMgr>.instance.featureFlags & 8L) == 0L && rarityPlus == 2)
            {
                rarityPlus = 0;
            }
            float lovePer = m_data.getLovePer(m_info.love);
            int gaugeIndex = TSingleton<SupportSkillLvupDataContainer>.instance.GetSupportSkillLV((int)lovePer);
            m_love_icon.spriteName = string.Format(LOVE_GUAGE_ICON_NAME[gaugeIndex], rarityPlus);
        }

        /// <summary>
        /// Same gauge lookup as setLoveIconVisible, but it uses the given love instead of
        /// m_info.love, needs only m_data, always activates the object, and draws for any non-stack
        /// card whatever its love_max.
        /// </summary>
        public void setLoveIconValue(int love, int unused)
        {
            m_love_icon.gameObject.SetActive(true);
            if (m_data == null)
            {
                return;
            }
            m_love_icon.enabled = m_data.is_stack == 0;
            int rarityPlus = m_data.rarity_plus;
            if ((TSingleton<GameMgr>.instance.featureFlags & 8L) == 0L && rarityPlus == 2)
            {
                rarityPlus = 0;
            }
            float lovePer = m_data.getLovePer(love);
            int gaugeIndex = TSingleton<SupportSkillLvupDataContainer>.instance.GetSupportSkillLV((int)lovePer);
            m_love_icon.spriteName = string.Format(LOVE_GUAGE_ICON_NAME[gaugeIndex], rarityPlus);
        }

        public void setLimitIconVisile(bool visible)
        {
            if (m_limit_icon == null)
            {
                return;
            }
            m_limit_icon.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Tints all children with the enable or disable color; an unselectable icon also loses its
        /// count badge. OnEnable is called directly so the color-change lists pick up the new
        /// color.
        /// </summary>
        public void setSelectable(bool selectable)
        {
            if (selectable)
            {
                m_color_change.color = m_enable_color;
                m_mat_color_change.color = m_enable_color;
            }
            else
            {
                m_count_icon.SetActive(false);
                m_color_change.color = m_disable_color;
                m_mat_color_change.color = m_disable_color;
            }
            OnEnable();
        }

        /// <summary>
        /// The filter color also reaches the god fusion job icon. setVisibleArthurMatchEffect
        /// compares m_color_change.color with m_filter_color, so a filtered icon gets no job
        /// effect.
        /// </summary>
        public void setColorFilter(bool enable)
        {
            if (enable)
            {
                m_color_change.color = m_enable_color;
                m_mat_color_change.color = m_enable_color;
                m_god_fusion_job_icon.color = m_enable_color_filter;
            }
            else
            {
                m_color_change.color = m_filter_color;
                m_mat_color_change.color = m_filter_color;
                m_god_fusion_job_icon.color = m_filter_color;
            }
            OnEnable();
        }

        /// <summary>
        /// Index is zero-based and the badge shows index+1, so 0 shows "1". A negative index, or a
        /// stack card when info is set, hides the badge.
        /// </summary>
        public void setSelectIndex(int index)
        {
            if (index <= -1 || (m_info != null && isStackCard(m_info.cardid)))
            {
                m_count_icon.SetActive(false);
                return;
            }
            m_count_icon.SetActive(true);
            m_count_label.text = (index + 1).ToString();
            if (m_select_icon.gameObject.activeSelf)
            {
                m_select_icon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns without change when there is no data or the object is inactive. The effect is
        /// removed when hidden, when the card's type differs from the target, or while the filter
        /// tint is on.
        /// </summary>
        public void setVisibleArthurMatchEffect(bool visible, ARTHUR_TYPE targetType)
        {
            if (m_data == null || !gameObject.activeSelf)
            {
                return;
            }
            ARTHUR_TYPE cardType = CardUtility.GetArthurType(m_data);
            if (!visible || cardType != targetType || m_color_change.color == m_filter_color)
            {
                UnityEngine.Object.Destroy(m_job_fx);
                m_job_fx = null;
                m_job_fx_request = null;
                return;
            }
            // Recording the request before the early return lets any callback still pending for an
            // older name see that it is stale.
            string fxName = string.Format(JOB_FX_NAME_FMT, (int)targetType);
            m_job_fx_request = fxName;
            // An existing effect whose name contains the requested name is kept as is, so repeated
            // calls with the same type do not spawn duplicates.
            if (m_job_fx != null && m_job_fx.name.Contains(fxName))
            {
                return;
            }
            // The callback drops null results, destroys results from stale requests, and otherwise
            // stores the effect; a same-named duplicate is destroyed, and a different existing
            // effect is replaced.
            TSingleton<EffectMgr>.instance.create2DAsync(fxName, m_job_icon.transform, 0f, effect =>
            {
                if (effect == null)
                {
                    return;
                }
                if (m_job_fx_request != fxName)
                {
                    UnityEngine.Object.Destroy(effect);
                    return;
                }
                if (m_job_fx == null)
                {
                    m_job_fx = effect;
                }
                else if (m_job_fx.name.Contains(effect.name))
                {
                    UnityEngine.Object.Destroy(effect);
                }
                else
                {
                    UnityEngine.Object.Destroy(m_job_fx);
                    m_job_fx = effect;
                }
            });
        }

        public void setVisibleStackCardNum(int num)
        {
            setCardNum(num);
        }

        public void setVisibleStackCardSelect(int num)
        {
            m_mat_select_obj.SetActive(num > 0);
            m_mat_select_lbl.text = num.ToString();
        }

        /// <summary>
        /// Setting the current target returns at once. With refresh false only the target is
        /// stored, and the next updateIconDisp uses it.
        /// </summary>
        public void setViewTarget(CardIcon20_00.ViewTarget target, bool refresh = true)
        {
            if (target == m_view_tgt)
            {
                return;
            }
            m_view_tgt = target;
            if (refresh)
            {
                updateIconDisp(m_info);
                OnEnable();
            }
        }

        public void setGetIconVisible(bool visible)
        {
            if (m_get_icon != null)
            {
                m_get_icon.gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Also drives the color filter in reverse, so a not-have icon is always drawn with the
        /// filter tint.
        /// </summary>
        public void setNotHaveIconVisible(bool visible)
        {
            if (m_not_have_icon != null)
            {
                m_not_have_icon.SetActive(visible);
            }
            setColorFilter(!visible);
        }

        /// <summary>
        /// A null card is passed to the base and nothing else changes. The limit-break frame is
        /// used when the card has a limit count or a limit-break type; for a card not yet at its
        /// final evolution, either of the two last-evolution ids being a limit-break type also
        /// counts.
        /// </summary>
        protected override void _setData(CardCsvData data)
        {
            if (data == null)
            {
                base._setData(null);
                return;
            }
            base._setData(data);
            bool isLimitBreak = data.limit_count > 0 || CardUtility.IsLimitBreakCardType(data.base_cardid);
            if (!isLimitBreak && !CardUtility.IsEvolutionState(data.base_cardid, CardUtility.EVO_STATE.EVO_STATE_FINAL))
            {
                int lastEvoId = CardUtility.GetLastEvolutionCardID(data.base_cardid, false, true);
                int lastEvoIdAlt = CardUtility.GetLastEvolutionCardID(data.base_cardid, true, true);
                isLimitBreak = CardUtility.IsLimitBreakCardType(lastEvoId) || CardUtility.IsLimitBreakCardType(lastEvoIdAlt);
            }
            // These lookups read m_data after base._setData has run, not the data argument.
            m_frame_icon.spriteName = TextureMgr.getCardFrameIconName((RARITY)m_data.rarity, m_size, isLimitBreak);
            int skillId = CardUtility.GetNormalSkillID(m_data);
            ARTHUR_TYPE arthurType = m_data.GetArthurType();
            // The bonus skill replaces the normal one only when the card has one, a DeckSl
            // instance exists, and the card's type is nonzero and equals the selected type;
            // CostVisible uses the same rule.
            if (m_data.GetBonusSkillID() != 0 && TSceneBaseBehaviourSingleton<DeckSl>.instance != null && arthurType != 0 && arthurType == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
            {
                skillId = CardUtility.GetBonusSkillID(m_data);
            }
            SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skillId);
            m_emblem_icon.spriteName = TextureMgr.getEmblemIconName(skill.attr, 20);
            m_job_icon.spriteName = TextureMgr.getSkillArthurIconName(arthurType, 20);
            if (data.mat_type != 0)
            {
                m_mat_type_icon.gameObject.SetActive(true);
                m_mat_type_icon.spriteName = TextureMgr.getMatTypeIconName(data.mat_type, 20);
            }
            else
            {
                m_mat_type_icon.gameObject.SetActive(false);
            }
            setGodFusionData(data);
            m_rarity_icon.setCardRarity(data.base_cardid, data.rarity, data.rarity_plus);
            m_limit_icon.SetCardLimitBreak(data.base_cardid, data.rarity, data.limit_count);
            // The emblem, job, material, god-fusion, rarity and limit sprites are filled before
            // updateIconDisp; the trailing _Invisible hides the widgets that are not part of the
            // current mode a second time.
            updateIconDisp(m_info);
            OnEnable();
            _Invisible();
        }

        /// <summary>
        /// Evolution-god cards take every evolution entry except LIMIT and KNIGHTS, while
        /// god-evolution cards take only type 0 entries. Each match overwrites the fusion sprites,
        /// so the last match in evo_infos wins. The three fusion sprites show only if a source card
        /// was found.
        /// </summary>
        private void setGodFusionData(CardCsvData data)
        {
            bool isEvolutionGod = CardUtility.IsEvolutionGodType(data.base_cardid);
            bool isGodEvolution = CardUtility.IsGodEvolutionCard(data.base_cardid);
            bool hasFusion = false;
            if (isEvolutionGod || isGodEvolution)
            {
                CardEvoCsvData evoData = TSingleton<CardEvoDataContainer>.instance.getCardEvoCsvData(data.base_cardid);
                for (int i = 0; i < evoData.evo_infos.Length; i++)
                {
                    EVOLUTION_TYPE evoType = evoData.evo_infos[i].type;
                    if (evoType == EVOLUTION_TYPE.LIMIT || evoType == EVOLUTION_TYPE.KNIGHTS)
                    {
                        continue;
                    }
                    if (!isEvolutionGod && !(isGodEvolution && evoType == 0))
                    {
                        continue;
                    }
                    CardCsvData source = TSingleton<CardDataContainer>.instance.getCardCsvData(evoData.evo_infos[i].cardid);
                    if (source == null)
                    {
                        continue;
                    }
                    int skillId = CardUtility.GetNormalSkillID(source);
                    ARTHUR_TYPE arthurType = source.GetArthurType();
                    // Unlike _setData, the bonus skill is chosen here for any source with a
                    // nonzero type, without checking the DeckSl selection.
                    if (source.GetBonusSkillID() != 0 && arthurType != 0)
                    {
                        skillId = CardUtility.GetBonusSkillID(source);
                    }
                    SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skillId);
                    m_god_fusion_emblem_icon.spriteName = TextureMgr.getEmblemIconName(skill.attr, 20);
                    m_god_fusion_job_icon.spriteName = TextureMgr.getSkillArthurIconName(arthurType, 20);
                    hasFusion = true;
                }
            }
            m_god_fusion_icon_frame.gameObject.SetActive(hasFusion);
            m_god_fusion_emblem_icon.gameObject.SetActive(hasFusion);
            m_god_fusion_job_icon.gameObject.SetActive(hasFusion);
        }

        /// <summary>
        /// Partner cards always have the lock icon hidden, while the other two setters take it from
        /// is_lock. All three cache max-level state before updateIconDisp reads it.
        /// </summary>
        protected override bool _setDataFromPartnerCardInfo(proto.PartnerCardInfo info)
        {
            if (!base._setDataFromPartnerCardInfo(info))
            {
                return false;
            }
            m_fame_lbl.value = m_info.fame;
            m_is_max_lv = m_info.lv >= m_info.lv_max;
            setLockIconVisible(false);
            updateIconDisp(m_info);
            OnEnable();
            return true;
        }

        protected override bool _setDataFromUniqID(long uniqId)
        {
            if (!base._setDataFromUniqID(uniqId))
            {
                return false;
            }
            m_fame_lbl.value = m_info.fame;
            m_is_max_lv = m_info.lv >= m_info.lv_max;
            setLockIconVisible(m_info.is_lock != 0);
            updateIconDisp(m_info);
            OnEnable();
            return true;
        }

        protected override bool _setDataFromID(long id, int option)
        {
            if (!base._setDataFromID(id, option))
            {
                return false;
            }
            m_fame_lbl.value = m_info.fame;
            m_is_max_lv = m_info.lv >= m_info.lv_max;
            setLockIconVisible(m_info.is_lock != 0);
            updateIconDisp(m_info);
            OnEnable();
            return true;
        }

        /// <summary>
        /// While the image loads, the two image sprites are hidden and the base placeholder icon is
        /// shown; postLoadIcon swaps them back.
        /// </summary>
        protected override void setLoadingDisplay()
        {
            m_img.gameObject.SetActive(false);
            m_bg_img.gameObject.SetActive(false);
            m_base_icon.gameObject.SetActive(true);
            base.setLoadingDisplay();
        }

        /// <summary>
        /// Re-tints the loaded images with the enable color and refreshes the color lists so the
        /// new sprites are included.
        /// </summary>
        protected override void postLoadIcon()
        {
            base.postLoadIcon();
            m_img.gameObject.SetActive(true);
            m_bg_img.gameObject.SetActive(true);
            m_base_icon.gameObject.SetActive(false);
            m_img.color = m_enable_color;
            m_bg_img.color = m_enable_color;
            OnEnable();
        }

        /// <summary>
        /// Unity calls this on enable, and the setters here also call it directly to refresh the
        /// three color-change widget lists.
        /// </summary>
        private void OnEnable()
        {
            m_color_change.updateWidgetList(true, false);
            m_mat_color_change.updateWidgetList(true, false);
            m_left_top_color_change.updateWidgetList(true, false);
        }

        /// <summary>
        /// Dispatches on the current mode; Abiruty and Burst have no case, so in those modes
        /// nothing is redrawn here.
        /// </summary>
        private void updateIconDisp(proto.CardInfo info)
        {
            switch (viewMode)
            {
                case CardIcon20_00.ViewMode.Skill:
                    SkillKindVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Level:
                    LevelVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Hp:
                    HpVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Atk:
                    AtkVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Int:
                    IntVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Mnd:
                    MndVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Rarity:
                    RarityVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Fame:
                    FameVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Cost:
                    CostVisible(info);
                    break;
                case CardIcon20_00.ViewMode.Love:
                    LoveVisible(info);
                    break;
                case CardIcon20_00.ViewMode.ExSkill:
                    ExSkillKindVisible(info);
                    break;
                case CardIcon20_00.ViewMode.None:
                    Invisible(info);
                    break;
            }
        }

        /// <summary>
        /// Hides each widget that the current mode does not use and leaves that mode's own widgets
        /// for its *Visible method to set; the default branch (None, Abiruty, Burst) hides all of
        /// them.
        /// </summary>
        private void _Invisible()
        {
            switch (m_view_mode)
            {
                case CardIcon20_00.ViewMode.Skill:
                case CardIcon20_00.ViewMode.ExSkill:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Level:
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Hp:
                case CardIcon20_00.ViewMode.Atk:
                case CardIcon20_00.ViewMode.Int:
                case CardIcon20_00.ViewMode.Mnd:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Rarity:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Fame:
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Cost:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Love:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                default:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// For the Normal target the bonus skill is tried first; when a DeckSl instance exists and
        /// the card's type is 0 or differs from the selection, or the bonus id is 0, the normal
        /// skill is used. With no DeckSl instance a nonzero bonus skill is kept, unlike _setData.
        /// </summary>
        private void SkillKindVisible(proto.CardInfo info)
        {
            if (info == null || m_data == null)
            {
                return;
            }
            _Invisible();
            int skillId = -1;
            bool reached = true;
            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal:
                    {
                        skillId = m_data.GetBonusSkillID();
                        ARTHUR_TYPE arthurType = m_data.GetArthurType();
                        if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
                        {
                            if (arthurType == 0 || arthurType != TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
                            {
                                skillId = m_data.GetNormalSkillID();
                            }
                        }
                        if (skillId == 0)
                        {
                            skillId = m_data.GetNormalSkillID();
                        }
                        m_skill_kind_icon.gameObject.SetActive(true);
                        m_ex_skill_icon.gameObject.SetActive(false);
                        break;
                    }
                // The support skill uses the love_rate of level-up row 1 as a floor: a rate below
                // it marks the skill as not reached and looks up the skill at the floor. For
                // example, rate 30 with floor 50 shows the rate-50 skill in the disabled label.
                case CardIcon20_00.ViewTarget.Support:
                    {
                        bool hasIcon = false;
                        SupportSkillLvupCsvData lvup = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);
                        int loveRate = (int)m_data.getLovePer(info.love);
                        if (loveRate < lvup.love_rate)
                        {
                            reached = false;
                        }
                        skillId = CardUtility.GetSupportSkillIDForLoveRate(m_data, System.Math.Max(loveRate, lvup.love_rate));
                        SkillRoleCsvData roleData = TSingleton<SkillDataContainer>.instance.getPlayerSkillRoleCsvData(skillId);
                        if (roleData != null)
                        {
                            // Only the first role of the skill chooses the type icon; the icon
                            // shows only when both the role and the icon data exist.
                            SkillTypeIconData iconData = TSingleton<SkillTypeIconDataContainer>.instance.getSkillTypeIconData(roleData.roles[0].role);
                            if (iconData != null)
                            {
                                m_ex_skill_icon.setImage((uint)iconData.icon_id);
                                hasIcon = true;
                            }
                        }
                        m_ex_skill_icon.gameObject.SetActive(hasIcon);
                        m_skill_kind_icon.gameObject.SetActive(false);
                        break;
                    }
            }
            // If the target is neither Normal nor Support, skillId stays -1 and showSkillParam
            // takes its no-skill path, provided that lookup returns null.
            showSkillParam(skillId, reached);
            if (isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// Same floor-and-reached logic as the Support branch of SkillKindVisible, but the ex-skill
        /// icon is activated even when no role or icon data was found.
        /// </summary>
        private void ExSkillKindVisible(proto.CardInfo info)
        {
            if (info == null || m_data == null)
            {
                return;
            }
            _Invisible();
            bool reached = true;
            SupportSkillLvupCsvData lvup = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);
            int loveRate = (int)m_data.getLovePer(info.love);
            if (loveRate < lvup.love_rate)
            {
                reached = false;
            }
            int skillId = CardUtility.GetSupportSkillIDForLoveRate(m_data, System.Math.Max(loveRate, lvup.love_rate));
            SkillRoleCsvData roleData = TSingleton<SkillDataContainer>.instance.getPlayerSkillRoleCsvData(skillId);
            if (roleData != null)
            {
                SkillTypeIconData iconData = TSingleton<SkillTypeIconDataContainer>.instance.getSkillTypeIconData(roleData.roles[0].role);
                if (iconData != null)
                {
                    m_ex_skill_icon.setImage((uint)iconData.icon_id);
                }
            }
            m_ex_skill_icon.gameObject.SetActive(true);
            m_skill_kind_icon.gameObject.SetActive(false);
            showSkillParam(skillId, reached);
            if (isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// A null skill hides every skill widget. The kind sprite is written only when
        /// SkillKindVisible left it active, which is the Normal target.
        /// </summary>
        private void showSkillParam(int skillId, bool reached)
        {
            SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skillId);
            if (skill == null)
            {
                m_none_icon.gameObject.SetActive(false);
                m_skilldelay_icon.gameObject.SetActive(false);
                m_skill_kind_icon.gameObject.SetActive(false);
                m_param_lbl.gameObject.SetActive(false);
                m_ex_skill_icon.gameObject.SetActive(false);
                m_disable_param_lbl.gameObject.SetActive(false);
                return;
            }
            if (m_skill_kind_icon.gameObject.activeSelf)
            {
                m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)skill.kind);
            }
            // The skills are compared by reference, so the parameter is recomputed for a different
            // skill object or a new level. The value is the base parameter times
            // skill_info_param_multi_num, or 0 when GetSkillParam fails; for example 120 × 0.5
            // gives 60.
            if (m_last_skill_data == null || (object)m_last_skill_data != (object)skill || m_last_lv != m_info.lv)
            {
                int baseParam;
                float param = 0f;
                if (TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillParam(out baseParam, ref skill, m_info.lv))
                {
                    param = baseParam * skill.skill_info_param_multi_num;
                }
                m_disable_param_lbl.floatValue = param;
                m_param_lbl.floatValue = param;
                m_last_skill_data = skill;
                m_last_lv = m_info.lv;
            }
            // Both labels hold the same value; reached picks the normal label and an unreached
            // support skill gets the disabled one.
            m_param_lbl.gameObject.SetActive(reached);
            m_disable_param_lbl.gameObject.SetActive(!reached);
            m_none_icon.gameObject.SetActive(false);
            m_skilldelay_icon.gameObject.SetActive(skill.isDelay() || skill.isAppendCard());
        }

        /// <summary>
        /// Below max level the level number is shown, using m_info.lv or 1 when there is no info;
        /// at max level a different bottom sprite replaces the number.
        /// </summary>
        private void LevelVisible(proto.CardInfo info)
        {
            if (info == null && m_data == null)
            {
                return;
            }
            _Invisible();
            m_bottom_icon.gameObject.SetActive(true);
            if (!m_is_max_lv)
            {
                m_bottom_icon.spriteName = "Card20_Bottom_01_01";
                m_lv_cost_lbl.gameObject.SetActive(true);
                m_lv_cost_lbl.value = m_info != null ? m_info.lv : 1;
            }
            else
            {
                m_bottom_icon.spriteName = "Card20_Bottom_01_02";
                m_lv_cost_lbl.gameObject.SetActive(false);
            }
            if (info != null && isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// Clears the skill cache so that the next skill view recomputes its parameter.
        /// </summary>
        private void ParamVisible(int cardId)
        {
            _Invisible();
            m_param_lbl.gameObject.SetActive(true);
            m_last_skill_data = null;
            m_last_lv = 0;
            if (isStackCard(cardId))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// paramIndex picks one stat from GetCardParam; the callers pass 0 for Hp, 1 for Atk, 2 for
        /// Int and 3 for Mnd. The Normal and Support targets ask GetCardParam for different
        /// parameter sets.
        /// </summary>
        private void showCardParam(proto.CardInfo info, int paramIndex)
        {
            if (info == null)
            {
                return;
            }
            ParamVisible(info.cardid);
            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal:
                    m_param_lbl.value = CardUtility.GetCardParam(info, 0)[paramIndex];
                    break;
                case CardIcon20_00.ViewTarget.Support:
                    m_param_lbl.value = CardUtility.GetCardParam(info, 2)[paramIndex];
                    break;
            }
        }

        private void HpVisible(proto.CardInfo info)
        {
            showCardParam(info, 0);
        }

        private void AtkVisible(proto.CardInfo info)
        {
            showCardParam(info, 1);
        }

        private void IntVisible(proto.CardInfo info)
        {
            showCardParam(info, 2);
        }

        private void MndVisible(proto.CardInfo info)
        {
            showCardParam(info, 3);
        }

        /// <summary>
        /// Rarity is drawn from m_info.cardid here, while _setData passes data.base_cardid.
        /// </summary>
        private void RarityVisible(proto.CardInfo info)
        {
            if (info == null || m_info == null || m_data == null)
            {
                return;
            }
            _Invisible();
            m_rarity_icon.gameObject.SetActive(true);
            m_rarity_icon.setCardRarity(m_info.cardid, m_data.rarity, m_data.rarity_plus);
            if (isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// Has no null check because it only shows widgets; the fame value was already set by
        /// setFame or the data setters, and updateColor restyles it.
        /// </summary>
        private void FameVisible(proto.CardInfo info)
        {
            _Invisible();
            m_bottom_icon.gameObject.SetActive(true);
            m_bottom_icon.spriteName = "Card20_Bottom_02_01";
            m_fame_lbl.gameObject.SetActive(true);
            m_fame_lbl.updateColor();
            if (info != null && isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// For the Normal target, the cost comes from the same skill chosen as in _setData, bonus
        /// or normal, depending on the DeckSl selection; for the Support target no cost is shown.
        /// </summary>
        private void CostVisible(proto.CardInfo info)
        {
            if (m_data == null)
            {
                return;
            }
            _Invisible();
            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal:
                    {
                        m_none_icon.gameObject.SetActive(false);
                        int skillId = CardUtility.GetNormalSkillID(m_data);
                        if (m_data.GetBonusSkillID() != 0 && TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
                        {
                            ARTHUR_TYPE arthurType = m_data.GetArthurType();
                            if (arthurType != 0 && arthurType == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
                            {
                                skillId = CardUtility.GetBonusSkillID(m_data);
                            }
                        }
                        SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skillId);
                        m_lv_cost_lbl.gameObject.SetActive(true);
                        m_lv_cost_lbl.value = skill.cost;
                        break;
                    }
                case CardIcon20_00.ViewTarget.Support:
                    m_none_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    break;
            }
            if (info != null && isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// Cards with love_max 0 show no love widgets. At 100 percent or more, the max icon
        /// replaces the number and the percent sign; below that the percent is truncated, so 99.6
        /// shows 99.
        /// </summary>
        private void LoveVisible(proto.CardInfo info)
        {
            if (info == null || m_data == null)
            {
                return;
            }
            _Invisible();
            if (m_data.love_max > 0)
            {
                float lovePer = m_data.getLovePer(info.love);
                bool isMax = lovePer >= 100f;
                m_love_lbl.gameObject.SetActive(!isMax);
                if (!isMax)
                {
                    m_love_lbl.updateNumber((int)lovePer);
                }
                m_per_icon.gameObject.SetActive(!isMax);
                m_max_icon.gameObject.SetActive(isMax);
            }
            else
            {
                m_love_lbl.gameObject.SetActive(false);
                m_per_icon.gameObject.SetActive(false);
                m_max_icon.gameObject.SetActive(false);
            }
            if (isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        private void Invisible(proto.CardInfo info)
        {
            _Invisible();
            if (info != null && isStackCard(info.cardid))
            {
                settingStackCard();
            }
        }

        /// <summary>
        /// Runs after the mode's widgets are set, so for stack cards it overrides them and also
        /// hides the corner, select, lock and count overlays.
        /// </summary>
        private void settingStackCard()
        {
            m_left_top_icon.gameObject.SetActive(false);
            m_bottom_icon.gameObject.SetActive(false);
            m_none_icon.gameObject.SetActive(false);
            m_per_icon.gameObject.SetActive(false);
            m_max_icon.gameObject.SetActive(false);
            m_select_icon.gameObject.SetActive(false);
            m_lock_icon.gameObject.SetActive(false);
            m_skill_kind_icon.gameObject.SetActive(false);
            m_lv_cost_lbl.gameObject.SetActive(false);
            m_param_lbl.gameObject.SetActive(false);
            m_count_icon.SetActive(false);
            m_fame_lbl.gameObject.SetActive(false);
            m_love_lbl.gameObject.SetActive(false);
            m_ex_skill_icon.gameObject.SetActive(false);
            m_disable_param_lbl.gameObject.SetActive(false);
        }

        private bool isStackCard(int cardId)
        {
            return TSingleton<CardMgr>.instance.isStackCard(cardId);
        }

        /// <summary>
        /// updateIconDisp handles every value except Abiruty and Burst; _Invisible treats those two
        /// like None.
        /// </summary>
        public enum ViewMode : int
        {
            Skill = 0,
            Level = 1,
            Hp = 2,
            Atk = 3,
            Int = 4,
            Mnd = 5,
            Rarity = 6,
            Fame = 7,
            Cost = 8,
            Love = 9,
            ExSkill = 10,
            Abiruty = 11,
            Burst = 12,
            None = 13,
        }

        /// <summary>
        /// Bit flags read by setSupportEquipArthurTypeMask; the values are 2, 4, 8 and 16, and bit
        /// 1 is not defined.
        /// </summary>
        public enum EquipArthurTypeMask : int
        {
            Mercenary = 1 << 1,
            Millionaire = 1 << 2,
            Thief = 1 << 3,
            Singer = 1 << 4,
        }

        /// <summary>
        /// Chooses whether skill, stat and cost views use the card's own values or its support
        /// values.
        /// </summary>
        public enum ViewTarget : int
        {
            Normal = 0,
            Support = 1,
        }
    }
}

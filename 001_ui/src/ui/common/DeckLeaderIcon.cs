/*
 * Draws a small card icon for a deck leader: background, skill emblem and arthur icon, fusion
 * marks, and one bottom readout chosen by a view mode (skill value, level, a stat, rarity, fame,
 * cost, love percent or support skill) and a view target (Normal or Support). Card data comes in
 * through the three overridden setters, which rely on the base class to fill m_data and m_info.
 * Each setter then calls updateIconDisp, and then OnEnable so the color change component is
 * refreshed. updateIconDisp sends control to one display method per mode, and each of those first
 * calls _Invisible to hide the widgets the mode does not use. A gray color filter, set by the
 * not-have state, also blocks the arthur match effect, which is loaded asynchronously and kept to
 * one instance.
 */
using System;
using UnityEngine;

namespace ui.common
{
    /// <summary>
    /// 20x20版デッキのリーダー用アイコンクラス
    /// </summary>
    public class DeckLeaderIcon : CardImage
    {
        /// <summary>
        /// Both background sprites are renamed in _setData from the card rarity; for example,
        /// rarity 5 gives "Deck_LeaderBg_05" and "Deck_LeaderBgBack_05".
        /// </summary>
        [SerializeField] protected UISprite m_bg_sprite;          //!< 背景マーク
        [SerializeField] protected UISprite m_bg2_sprite;          //!< 裏面背景マーク

        /// <summary>
        /// Set in _setData from the attribute of the card's main skill, which is the bonus skill
        /// when the selected arthur type matches.
        /// </summary>
        [SerializeField] private UISprite m_emblem_icon;
        /// <summary>
        /// Besides its sprite, its transform is the parent given to the asynchronously created
        /// arthur match effect.
        /// </summary>
        [SerializeField] private UISprite m_job_icon;          //!< アーサーアイコン

        /// <summary>
        /// Shared by the Level and Fame modes, which switch its sprite between
        /// "Card20_Bottom_01_01", "Card20_Bottom_01_02" (max level) and "Card20_Bottom_02_01".
        /// </summary>
        [SerializeField] private UISprite m_bottom_icon;          //!< 下部アイコン

        [SerializeField] private UISprite m_none_icon;          //!< なしアイコン
        /// <summary>
        /// In Love mode, the percent icon shows next to the number below 100 percent, and the max
        /// icon replaces both at 100 or more.
        /// </summary>
        [SerializeField] private UISprite m_per_icon;          //!< ％アイコン
        [SerializeField] private UISprite m_max_icon;          //!< 最大アイコン
        /// <summary>
        /// Shown when the displayed skill reports isDelay, or else isAppendCard.
        /// </summary>
        [SerializeField] private UISprite m_skilldelay_icon;          //!< スキルディレイアイコン
        [SerializeField] private UISprite m_skill_kind_icon;          //!< スキル種類アイコン
        [SerializeField] private UISprite m_lock_icon;          //!< ロックアイコン

        /// <summary>
        /// Both parameter labels receive the same number; in Skill and ExSkill modes, the love
        /// threshold decides which one is visible. Stat modes use only m_param_lbl.
        /// </summary>
        [SerializeField] private NumberTipSpriteLong m_param_lbl;          //!< パラメータ
        [SerializeField] private NumberTipSpriteLong m_disable_param_lbl;          //!< 発動しないパラメータ
        /// <summary>
        /// Shared by Level mode, Cost mode and setLevel, so whichever wrote it last decides the
        /// number shown.
        /// </summary>
        [SerializeField] private NumberTipSpriteLong m_lv_cost_lbl;          //!< レベルコスト兼用
        /// <summary>
        /// Filled from m_info.fame by the unique-ID and partner setters; FameVisible only makes it
        /// visible.
        /// </summary>
        [SerializeField] private NumberTipSpriteLong m_fame_lbl;          //!< 名声
        [SerializeField] private NumberTipSpriteLong m_love_lbl;          //!< 本命度

        /// <summary>
        /// Toggled together with the label below by setVisibleLeaderMark; nothing else here changes
        /// either object.
        /// </summary>
        [SerializeField] private GameObject m_leader_mark_obj;          //!< リーダーマーク
        [SerializeField] private GameObject m_leader_effect_lbl_obj;          //!< リーダー効果ラベル

        /// <summary>
        /// These three fusion widgets are made visible only for cards that pass one of the two god
        /// checks in setGodFusionData.
        /// </summary>
        [SerializeField] private UISprite m_god_fusion_icon_frame;          //!< 起動アイコンの枠
        [SerializeField] private UISprite m_god_fusion_emblem_icon;          //!< 起動アイコンの属性アイコン
        [SerializeField] private UISprite m_god_fusion_job_icon;          //!< 起動アイコンのアーサーアイコン

        [SerializeField] private RaritySprite m_rarity_icon;          //!< レアリティ
        /// <summary>
        /// Shows the skill-type icon for the role of the support skill reached at the card's love
        /// rate.
        /// </summary>
        [SerializeField] private CondIcon m_ex_skill_icon;          //!< 本命スキルアイコン

        [SerializeField] private GameObject m_not_have_icon;          //!< もってないアイコン
        /// <summary>
        /// Its current color is also read back: when it equals m_filter_color,
        /// setVisibleArthurMatchEffect removes the effect instead of showing it.
        /// </summary>
        [SerializeField] private WidgetChildColorChange m_color_change;          // リーダーにできるかできないかによって色を黒くする
        /// <summary>
        /// The effect instance currently shown over m_job_icon, or null.
        /// </summary>
        private GameObject m_job_fx;
        /// <summary>
        /// Name of the most recently requested effect; the load callback compares against it to
        /// drop results that are out of date, and it is cleared to null when the effect is removed.
        /// </summary>
        private string m_job_fx_request;
        /// <summary>
        /// The arthur type number fills two digits, so type 3 gives "ef_Cmn_ArthurIcon03".
        /// </summary>
        private static readonly string JOB_FX_NAME_FMT = "ef_Cmn_ArthurIcon{0:d2}";

        /// <summary>
        /// Applied when the icon can be used; setColorFilter picks between this and the filter
        /// color.
        /// </summary>
        [SerializeField] private Color m_enable_color = Color.white;          // 操作できるときの色
        [SerializeField] private Color m_filter_color = Color.gray;          // カラーフィルター色

        /// <summary>
        /// Normal or Support; it selects whether the skill, cost and stat readouts use the card's
        /// normal or support values.
        /// </summary>
        private CardIcon20_00.ViewTarget m_view_tgt;
        /// <summary>
        /// Set by the unique-ID and partner setters as lv &gt;= lv_max; with lv 80 and lv_max 80,
        /// Level mode shows the max sprite and hides the number.
        /// </summary>
        private bool m_is_max_lv;
        /// <summary>
        /// Cache for the skill value text: SkillKindVisible and ExSkillVisible recompute the labels
        /// only when the skill or m_info.lv differs from these.
        /// </summary>
        private SkillCsvData m_last_skill_data;
        private int m_last_lv;

        /// <summary>
        /// Rarity is the mode used until a caller sets viewMode.
        /// </summary>
        private CardIcon20_00.ViewMode m_view_mode = CardIcon20_00.ViewMode.Rarity;
        /// <summary>
        /// 表示モード
        /// </summary>
        public CardIcon20_00.ViewMode viewMode
        {
            get { return m_view_mode; }
            set
            {
                // Setting the same mode again returns at once, with no redraw and no color
                // refresh.
                if (m_view_mode == value)
                {
                    return;
                }
                m_view_mode = value;
                // updateIconDisp reads the mode back through the getter, so the new value must be
                // stored first; OnEnable then refreshes the color change component after widgets
                // were switched.
                updateIconDisp(m_info);

                OnEnable();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // The base setup runs before the display refresh below, which reads base state such as
            // m_info.
            initialize(20, false);

            // 見た目に反映されていない可能性があるので、再設定しておく.
            updateIconDisp(m_info);
            // Hiding the not-have icon also calls setColorFilter(true), so the icon starts with
            // the enable color.
            OnEnable();
            setLockIconVisible(false);
            setNotHaveIconVisible(false);
        }

        /// <summary>
        /// レベルを設定
        /// </summary>
        /// <param name="a_lv"></param>
        public void setLevel(int a_lv)
        {
            // Only the value changes; the label is visible only in Level mode, or in Cost mode
            // with a Normal target, and either mode may later overwrite it.
            m_lv_cost_lbl.value = a_lv;
        }

        /// <summary>
        /// ロックアイコンの表示非表示を設定
        /// </summary>
        /// <param name="flg"></param>
        public void setLockIconVisible(bool flg)
        {
            // The lock sprite may be left unassigned, in which case the call does nothing.
            if (m_lock_icon != null)
            {
                m_lock_icon.gameObject.SetActive(flg);
            }
        }

        /// <summary>
        /// 持っていないアイコンの表示非表示を設定
        /// </summary>
        /// <param name="flg"></param>
        public void setNotHaveIconVisible(bool flg)
        {
            if (m_not_have_icon != null)
            {
                // The not-have icon and the color filter move in opposite directions: showing the
                // icon grays the widgets, and hiding it restores m_enable_color.
                m_not_have_icon.SetActive(flg);
            }
            setColorFilter(!flg);
        }

        /// <summary>
        /// アーサーのマッチエフェクトの表示
        /// </summary>
        /// <param name="isShow"></param>
        /// <param name="requestArthurType"></param>
        public void setVisibleArthurMatchEffect(bool isShow, ARTHUR_TYPE requestArthurType)
        {
            // With no card data or an inactive object, the call returns and leaves any existing
            // effect as it is.
            if (m_data == null) { return; }
            if (!gameObject.activeSelf) { return; }

            ARTHUR_TYPE type = CardUtility.GetArthurType(m_data);

            // A false flag, a different arthur type, or a grayed icon removes the effect. Clearing
            // m_job_fx_request also makes any load still in flight destroy its result on arrival.
            if (!isShow || type != requestArthurType || m_color_change.color == m_filter_color)
            {
                Destroy(m_job_fx);
                m_job_fx = null;
                m_job_fx_request = null;
                return;
            }
            // For example, requestArthurType with value 2 gives "ef_Cmn_ArthurIcon02".
            string request_effect_name = string.Format(JOB_FX_NAME_FMT, (int)requestArthurType);
            // The request is recorded before the early return below, so a load of this name
            // already in flight is still accepted by its callback.
            m_job_fx_request = request_effect_name;
            // Matching is by containment, so an object whose name holds the requested name plus
            // extra text counts as already shown and nothing is reloaded.
            if (m_job_fx != null && m_job_fx.name.Contains(request_effect_name))
            {
                return;
            }
            // Loading is asynchronous and several requests can be in flight; the callback keeps at
            // most one effect: it drops a result that is no longer the latest request, adopts the
            // first result, discards a duplicate of the same name, and otherwise replaces the old
            // effect with the new one.
            TSingleton<EffectMgr>.instance.create2DAsync(request_effect_name, m_job_icon.transform, 0, (obj) =>
            {
                if (m_job_fx_request != request_effect_name)
                {
                    Destroy(obj);
                    return;
                }
                // If no effect is set, the new object becomes the current effect.
                if (m_job_fx == null)
                {
                    m_job_fx = obj;
                    return;
                }

                if (m_job_fx.name.Contains(request_effect_name))
                {
                    Destroy(obj);
                    return;
                }

                Destroy(m_job_fx);
                m_job_fx = obj;
            });
        }

        /// <summary>
        /// リーダーのマークの表示非表示
        /// </summary>
        public void setVisibleLeaderMark(bool flg)
        {
            // Mark and effect label are always shown or hidden as a pair.
            m_leader_mark_obj.SetActive(flg);
            m_leader_effect_lbl_obj.SetActive(flg);
        }

        /// <summary>
        /// 表示対象の設定
        /// </summary>
        /// <param name="vt">対象</param>
        /// <param name="b">情報の更新を行うかどうか</param>
        public void setViewTarget(CardIcon20_00.ViewTarget vt, bool b = true)
        {
            // The same target is a no-op even when b is true, so a redraw cannot be forced this
            // way.
            if (vt == m_view_tgt)
            {
                return;
            }

            m_view_tgt = vt;
            // Passing false stores the target without redrawing; the change appears on the next
            // updateIconDisp call made by a setter or the viewMode property.
            if (b)
            {
                updateIconDisp(m_info);

                OnEnable();
            }
        }

        //  色を変えたいスプライトに使う
        public void setColorFilter(bool hanteiA)
        {
            // True selects m_enable_color and false selects m_filter_color; the filter color also
            // disables the arthur effect.
            m_color_change.color = hanteiA ? m_enable_color : m_filter_color;
        }

        //  アクティブになるたびに色を変える
        void OnEnable()
        {
            // Unity calls this on activation, and the class also calls it directly after every
            // redraw so the color change component picks up widgets that were just shown or
            // hidden.
            m_color_change.updateWidgetList(true, false);
        }

        /// <summary>
        /// カードデータの設定 (null許容)
        /// </summary>
        protected override void _setData(CardCsvData a_data)
        {
            //	何もなし
            if (a_data == null)
            {
                // Null data goes only to the base class; the sprites set below keep whatever they
                // showed before.
                base._setData(null);
                return;
            }
            // The lines below read m_data rather than a_data, so the base call must come first.
            base._setData(a_data);

            // The rarity is printed with two digits, so rarity 4 selects "Deck_LeaderBg_04" and
            // "Deck_LeaderBgBack_04".
            m_bg_sprite.spriteName = string.Format("Deck_LeaderBg_{0:d2}", m_data.rarity);
            m_bg2_sprite.spriteName = string.Format("Deck_LeaderBgBack_{0:d2}", m_data.rarity);

            //  アーサー情報
            int main_skill_id = CardUtility.GetNormalSkillID(m_data);
            ARTHUR_TYPE arthur_type = m_data.GetArthurType();
            // The bonus skill replaces the normal skill only when the card has one, a DeckSl
            // instance exists, and the card's arthur type is not NULL and equals the type selected
            // there. SkillKindVisible and CostVisible apply the same rule and must stay in step
            // with it.
            if (m_data.GetBonusSkillID() != 0 && null != TSceneBaseBehaviourSingleton<DeckSl>.instance)
            {
                if (arthur_type != ARTHUR_TYPE.NULL && arthur_type == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
                {
                    main_skill_id = CardUtility.GetBonusSkillID(m_data);
                }
            }

            // The skill chosen above decides the emblem, and the card's own arthur type decides
            // the job icon, both at size 20.
            SkillCsvData skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(main_skill_id);
            m_emblem_icon.spriteName = TextureMgr.getEmblemIconName(skill_csv.attr, 20);
            m_job_icon.spriteName = TextureMgr.getSkillArthurIconName(arthur_type, 20);

            //	落神・レジェンドカードのアルカナフュージョンマークの初期化
            setGodFusionData(a_data);

            //	表示する
            updateIconDisp(m_info);

            OnEnable();
        }

        /// <summary>
        /// ユニークIDを使用した情報更新
        /// </summary>
        protected override bool _setDataFromUniqID(long a_unique_id)
        {
            // If the base lookup fails, nothing here changes, including fame, the level flag and
            // the lock icon.
            if (!(base._setDataFromUniqID(a_unique_id)))
            {
                return false;
            }

            // Fame is written here even when the mode is not Fame, so switching to Fame later
            // shows a current value without another lookup.
            m_fame_lbl.value = m_info.fame;
            m_is_max_lv = m_info.lv >= m_info.lv_max;

            // Any nonzero is_lock shows the lock icon.
            setLockIconVisible(m_info.is_lock != 0);

            //	表示する
            updateIconDisp(m_info);

            OnEnable();

            return true;
        }

        /// <summary>
        /// PartnerCardInfo情報設定
        /// </summary>
        /// <param name="a_partner_card_info"></param>
        protected override bool _setDataFromPartnerCardInfo(proto.PartnerCardInfo a_partner_card_info)
        {
            if (!(base._setDataFromPartnerCardInfo(a_partner_card_info)))
            {
                return false;
            }

            m_fame_lbl.value = m_info.fame;
            m_is_max_lv = m_info.lv >= m_info.lv_max;

            // Partner cards never show the lock icon, whatever the previous card showed.
            setLockIconVisible(false);

            //	表示する
            updateIconDisp(m_info);

            OnEnable();

            return true;
        }

        /// <summary>
        /// 落神・レジェンドカードのアルカナフュージョンマークの設定
        /// </summary>
        /// <param name="a_data"></param>
        private void setGodFusionData(CardCsvData a_data)
        {
            // Either check makes the card a fusion type; both take the base card ID, not the ID of
            // the card itself.
            bool is_god_icon_disp_type = CardUtility.IsEvolutionGodType(a_data.base_cardid); //  落神
            bool is_legend_icon_disp_type = CardUtility.IsGodEvolutionCard(a_data.base_cardid);//  落神のレジェンドカード判定
            bool is_fusion_type = (is_god_icon_disp_type || is_legend_icon_disp_type);

            if (is_god_icon_disp_type || is_legend_icon_disp_type)
            {
                CardEvoCsvData evo_card_csv = TSingleton<CardEvoDataContainer>.instance.getCardEvoCsvData(a_data.base_cardid);
                // Every qualifying evolution entry writes the same two fusion sprites, so the last
                // entry that passes and has card data decides what is shown. For a card that
                // passes only the legend check, entries of type GOD are skipped.
                for (int arcana = 0; arcana < evo_card_csv.evo_infos.Length; ++arcana)
                {
                    if (is_god_icon_disp_type || (is_legend_icon_disp_type && evo_card_csv.evo_infos[arcana].type != EVOLUTION_TYPE.GOD))
                    {
                        CardCsvData nextcardcsv = TSingleton<CardDataContainer>.instance.getCardCsvData(evo_card_csv.evo_infos[arcana].cardid);
                        if (nextcardcsv != null)
                        {
                            //  アーサー情報
                            int main_skill_id = CardUtility.GetNormalSkillID(nextcardcsv);
                            ARTHUR_TYPE arthur_type = nextcardcsv.GetArthurType();
                            // Unlike _setData, the bonus skill is taken whenever it exists and the
                            // arthur type is not NULL, with no check against the type selected in
                            // DeckSl.
                            if (nextcardcsv.GetBonusSkillID() != 0 && arthur_type != ARTHUR_TYPE.NULL)
                            {
                                main_skill_id = CardUtility.GetBonusSkillID(nextcardcsv);
                            }

                            SkillCsvData skill_csv = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(main_skill_id);
                            m_god_fusion_emblem_icon.spriteName = TextureMgr.getEmblemIconName(skill_csv.attr, 20);
                            m_god_fusion_job_icon.spriteName = TextureMgr.getSkillArthurIconName(arthur_type, 20);
                        }
                    }
                }
            }
            // Visibility follows only the type checks, so a fusion card whose loop found no usable
            // entry shows the frame with the sprites it already had.
            m_god_fusion_icon_frame.gameObject.SetActive(is_fusion_type);
            m_god_fusion_emblem_icon.gameObject.SetActive(is_fusion_type);
            m_god_fusion_job_icon.gameObject.SetActive(is_fusion_type);
        }

        /// <summary>
        /// アイコンの表示を更新
        /// </summary>
        /// <param name="info">カード情報</param>
        private void updateIconDisp(proto.CardInfo info)
        {
            // A mode value not listed here changes nothing on screen.
            switch (viewMode)
            {
                case CardIcon20_00.ViewMode.Skill: SkillKindVisible(info); break;
                case CardIcon20_00.ViewMode.Level: LevelVisible(info); break;
                case CardIcon20_00.ViewMode.Hp: HpVisible(info); break;
                case CardIcon20_00.ViewMode.Atk: AtkVisible(info); break;
                case CardIcon20_00.ViewMode.Int: IntVisible(info); break;
                case CardIcon20_00.ViewMode.Mnd: MndVisible(info); break;
                case CardIcon20_00.ViewMode.Rarity: RarityVisible(info); break;
                case CardIcon20_00.ViewMode.Fame: FameVisible(info); break;
                case CardIcon20_00.ViewMode.Cost: CostVisible(info); break;
                case CardIcon20_00.ViewMode.Love: LoveVisible(info); break;
                case CardIcon20_00.ViewMode.ExSkill: ExSkillVisible(info); break;
                case CardIcon20_00.ViewMode.None: Invisible(info); break;
            }
        }

        /// <summary>
        /// Each case hides only the widgets its mode does not own and leaves the owned ones for the
        /// display method to set; for example, Level leaves m_bottom_icon and m_lv_cost_lbl alone.
        /// The lock, leader, fusion and not-have widgets are never touched here.
        /// </summary>
        private void _Invisible()
        {
            switch (m_view_mode)
            {
                // Skill mode keeps the none, delay, skill kind and ex skill icons and m_param_lbl,
                // and hides m_disable_param_lbl even though SkillKindVisible may show it again.
                case CardIcon20_00.ViewMode.Skill:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Level:
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                // All four stat modes share m_param_lbl alone.
                case CardIcon20_00.ViewMode.Hp:
                case CardIcon20_00.ViewMode.Atk:
                case CardIcon20_00.ViewMode.Int:
                case CardIcon20_00.ViewMode.Mnd:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewMode.Rarity:
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_bottom_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                // Fame keeps m_bottom_icon and m_fame_lbl.
                case CardIcon20_00.ViewMode.Fame:
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                // Cost keeps the none icon and m_lv_cost_lbl.
                case CardIcon20_00.ViewMode.Cost:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                // Love keeps the love label and the percent and max icons.
                case CardIcon20_00.ViewMode.Love:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                // ExSkill hides m_skill_kind_icon, so ExSkillVisible never updates that sprite
                // even though it checks for it.
                case CardIcon20_00.ViewMode.ExSkill:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
                // Reached by None and any other mode; every widget in the lists above is hidden.
                default:
                    m_bottom_icon.gameObject.SetActive(false);
                    m_none_icon.gameObject.SetActive(false);
                    m_skilldelay_icon.gameObject.SetActive(false);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    m_param_lbl.gameObject.SetActive(false);
                    m_fame_lbl.gameObject.SetActive(false);
                    m_per_icon.gameObject.SetActive(false);
                    m_max_icon.gameObject.SetActive(false);
                    m_love_lbl.gameObject.SetActive(false);
                    m_rarity_icon.gameObject.SetActive(false);
                    m_disable_param_lbl.gameObject.SetActive(false);
                    break;
            }
        }

        private void SkillKindVisible(proto.CardInfo a_info)
        {
            // With no info, the previous mode's widgets stay as they were.
            if (null == a_info)
            {
                return;
            }
            _Invisible();

            // If the target is neither Normal nor Support, skill_id stays -1 and is still passed
            // to the skill lookup below.
            int skill_id = -1;
            // True shows the normal parameter label; false shows m_disable_param_lbl instead.
            bool is_hantei = true;
            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal:
                    skill_id = CardUtility.GetNormalSkillID(m_data);
                    // Same bonus-skill rule as in _setData.
                    if (m_data.GetBonusSkillID() != 0 && null != TSceneBaseBehaviourSingleton<DeckSl>.instance)
                    {
                        ARTHUR_TYPE arthur_type = m_data.GetArthurType();
                        if (arthur_type != ARTHUR_TYPE.NULL && arthur_type == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
                        {
                            skill_id = CardUtility.GetBonusSkillID(m_data);
                        }
                    }
                    m_skill_kind_icon.gameObject.SetActive(true);
                    m_ex_skill_icon.gameObject.SetActive(false);
                    break;
                case CardIcon20_00.ViewTarget.Support:
                    bool isActiveExSkill = false;
                    // The love_rate of entry 1 is the threshold below which the support skill
                    // value is shown in its disabled label.
                    SupportSkillLvupCsvData supportSkillLvupCsvData = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);
                    // With a threshold of 30 and a love percent of 20.9, the cast gives 20, so
                    // is_hantei becomes false.
                    int love = (int)m_data.getLovePer(a_info.love);
                    if (love < supportSkillLvupCsvData.love_rate)
                    {
                        is_hantei = false;
                    }

                    // Love is raised to at least the threshold so a skill ID is still found; in
                    // the example above, 30 is used instead of 20.
                    var love_per = Math.Max((int)m_data.getLovePer(a_info.love), supportSkillLvupCsvData.love_rate);
                    skill_id = CardUtility.GetSupportSkillIDForLoveRate(m_data, love_per);
                    SkillRoleCsvData skillRoleCsvData = TSingleton<SkillDataContainer>.instance.getPlayerSkillRoleCsvData(skill_id);
                    if (skillRoleCsvData != null)
                    {
                        // Only the first role decides the icon; without role data or icon data,
                        // the ex skill icon stays hidden.
                        SKILL_ROLE role = skillRoleCsvData.roles[0].role;
                        SkillTypeIconData skillTypeIconData = TSingleton<SkillTypeIconDataContainer>.instance.getSkillTypeIconData(role);
                        if (skillTypeIconData != null)
                        {
                            m_ex_skill_icon.setImage((uint)skillTypeIconData.icon_id);
                            isActiveExSkill = true;
                        }
                    }
                    m_ex_skill_icon.gameObject.SetActive(isActiveExSkill);
                    m_skill_kind_icon.gameObject.SetActive(false);
                    break;
            }

            SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skill_id);
            if (skill != null)
            {
                // The skill kind icon is active only for the Normal target, so the Support branch
                // never renames it; kind 3 gives "Card20_Skill_03".
                if (m_skill_kind_icon.gameObject.activeSelf)
                {
                    m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)skill.kind);
                }

                // 数値Textを設定.
                if (m_last_skill_data == null || m_last_skill_data != skill || m_last_lv != m_info.lv)
                {
                    // The cache key uses m_info.lv, not a_info.lv. With the same skill and level
                    // as last time, the labels keep their earlier values.
                    int param;
                    float modify_param = 0;
                    // When the plugin returns a value, it is scaled by skill_info_param_multi_num;
                    // for example, 120 times 0.5 gives 60. On failure the labels show 0.
                    if (TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillParam(out param, ref skill, m_info.lv))
                    {
                        modify_param = param * skill.skill_info_param_multi_num;
                    }
                    else
                    {
                        modify_param = 0;
                    }
                    // Both labels get the same value, so switching between them needs no
                    // recalculation.
                    m_disable_param_lbl.floatValue = modify_param;
                    m_param_lbl.floatValue = modify_param;

                    m_last_skill_data = skill;
                    m_last_lv = m_info.lv;
                }

                m_param_lbl.gameObject.SetActive(is_hantei);
                m_disable_param_lbl.gameObject.SetActive(!is_hantei);
                m_none_icon.gameObject.SetActive(false);

                // An append-card skill shows the same delay icon as a delay skill.
                var is_delay_skill = skill.isDelay();
                if (!is_delay_skill)
                {
                    is_delay_skill = skill.isAppendCard();
                }
                m_skilldelay_icon.gameObject.SetActive(is_delay_skill);
            }
            else
            {
                // When no skill data is found, every skill widget is hidden, including any ex
                // skill icon just set above.
                m_none_icon.gameObject.SetActive(false);
                m_skilldelay_icon.gameObject.SetActive(false);
                m_skill_kind_icon.gameObject.SetActive(false);
                m_param_lbl.gameObject.SetActive(false);
                m_ex_skill_icon.gameObject.SetActive(false);
                m_disable_param_lbl.gameObject.SetActive(false);
            }
        }

        private void LevelVisible(proto.CardInfo a_info)
        {
            // Returns only when both are null. Otherwise the level comes from m_info, and a null
            // m_info shows 1.
            if (a_info == null && m_data == null)
            {
                return;
            }
            _Invisible();

            m_bottom_icon.gameObject.SetActive(true);
            // m_is_max_lv is not updated by _setData, so it keeps the value from the last
            // unique-ID or partner update.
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
        }

        /// <summary>
        /// Shared by the four stat modes. Because they overwrite m_param_lbl, the skill cache is
        /// cleared so the next Skill or ExSkill redraw writes the label again.
        /// </summary>
        private void ParamVisible()
        {
            _Invisible();

            m_param_lbl.gameObject.SetActive(true);

            m_last_skill_data = null;
            m_last_lv = 0;
        }

        private void HpVisible(proto.CardInfo a_info)
        {
            if (null == a_info)
            {
                return;
            }
            ParamVisible();

            // Normal reads GetCardParam with set 0 and Support with set 2; this method takes
            // element 0, and Atk, Int and Mnd take elements 1, 2 and 3. Any other target leaves
            // the label with its previous value.
            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal: //	ノーマル表示
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 0)[0];
                    break;
                case CardIcon20_00.ViewTarget.Support: //	支援
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 2)[0];
                    break;
            }
        }
        private void AtkVisible(proto.CardInfo a_info)
        {
            if (null == a_info)
            {
                return;
            }
            ParamVisible();

            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal: //	ノーマル表示
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 0)[1];
                    break;
                case CardIcon20_00.ViewTarget.Support: //	支援
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 2)[1];
                    break;
            }
        }
        private void IntVisible(proto.CardInfo a_info)
        {
            if (null == a_info)
            {
                return;
            }

            ParamVisible();

            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal: //	ノーマル表示
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 0)[2];
                    break;
                case CardIcon20_00.ViewTarget.Support: //	支援
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 2)[2];
                    break;
            }
        }
        private void MndVisible(proto.CardInfo a_info)
        {
            if (null == a_info)
            {
                return;
            }
            ParamVisible();

            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal: //	ノーマル表示
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 0)[3];
                    break;
                case CardIcon20_00.ViewTarget.Support: //	支援
                    m_param_lbl.value = CardUtility.GetCardParam(a_info, 2)[3];
                    break;
            }
        }

        private void RarityVisible(proto.CardInfo a_info)
        {
            if (m_data == null || a_info == null)
            {
                return;
            }
            _Invisible();

            m_rarity_icon.gameObject.SetActive(true);
            // The rarity icon takes the card ID from the info, and the rarity and plus level from
            // the CSV data.
            m_rarity_icon.setCardRarity(a_info.cardid, m_data.rarity, m_data.rarity_plus);
        }

        private void FameVisible(proto.CardInfo a_info)
        {
            // No null checks, since this only switches widgets; the fame value was written earlier
            // by the setters.
            _Invisible();

            m_bottom_icon.gameObject.SetActive(true);
            m_bottom_icon.spriteName = "Card20_Bottom_02_01";
            m_fame_lbl.gameObject.SetActive(true);
        }

        private void CostVisible(proto.CardInfo a_info)
        {
            if (m_data == null)
            {
                return;
            }
            _Invisible();

            // A Normal target shows the cost of the same skill that SkillKindVisible would choose;
            // a Support target hides the cost label.
            switch (m_view_tgt)
            {
                case CardIcon20_00.ViewTarget.Normal:
                    m_none_icon.gameObject.SetActive(false);
                    int skill_id = CardUtility.GetNormalSkillID(m_data);
                    if (m_data.GetBonusSkillID() != 0 && null != TSceneBaseBehaviourSingleton<DeckSl>.instance)
                    {
                        ARTHUR_TYPE arthur_type = m_data.GetArthurType();
                        if (arthur_type != ARTHUR_TYPE.NULL && arthur_type == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
                        {
                            skill_id = CardUtility.GetBonusSkillID(m_data);
                        }
                    }
                    SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skill_id);
                    m_lv_cost_lbl.gameObject.SetActive(true);
                    m_lv_cost_lbl.value = skill.cost;
                    break;
                case CardIcon20_00.ViewTarget.Support:
                    m_none_icon.gameObject.SetActive(false);
                    m_lv_cost_lbl.gameObject.SetActive(false);
                    break;
            }
        }

        private void LoveVisible(proto.CardInfo a_info)
        {
            if (a_info == null)
            {
                return;
            }
            if (m_data == null)
            {
                return;
            }
            _Invisible();

            // Percent below 100 shows the number truncated to an integer, so 99.7 shows as 99; 100
            // or more shows the max icon instead.
            float love_per = m_data.getLovePer(a_info.love);
            if (love_per < 100)
            {
                m_love_lbl.gameObject.SetActive(true);
                m_love_lbl.updateNumber((long)(int)love_per);
                m_per_icon.gameObject.SetActive(true);
                m_max_icon.gameObject.SetActive(false);
            }
            else
            {
                m_love_lbl.gameObject.SetActive(false);
                m_per_icon.gameObject.SetActive(false);
                m_max_icon.gameObject.SetActive(true);
            }
        }

        private void ExSkillVisible(proto.CardInfo a_info)
        {
            if (a_info == null)
            {
                return;
            }
            if (m_data == null)
            {
                return;
            }

            // Works like the Support branch of SkillKindVisible, but it does not depend on the
            // view target.
            bool isActiveExSkill = false;
            bool is_hantei = true;

            _Invisible();

            SupportSkillLvupCsvData supportSkillLvupCsvData = TSingleton<SupportSkillLvupDataContainer>.instance.getSupportSkillLvupCsvData(1);
            int love = (int)m_data.getLovePer(a_info.love);
            if (love < supportSkillLvupCsvData.love_rate)
            {
                is_hantei = false;
            }

            // Same raise to the threshold as in SkillKindVisible: love 20 with a rate of 30 looks
            // up the skill at 30.
            var love_per = Math.Max(love, supportSkillLvupCsvData.love_rate);
            int skill_id = CardUtility.GetSupportSkillIDForLoveRate(m_data, love_per);
            SkillRoleCsvData skillRoleCsvData = TSingleton<SkillDataContainer>.instance.getPlayerSkillRoleCsvData(skill_id);
            if (skillRoleCsvData != null)
            {
                SKILL_ROLE role = skillRoleCsvData.roles[0].role;
                SkillTypeIconData skillTypeIconData = TSingleton<SkillTypeIconDataContainer>.instance.getSkillTypeIconData(role);
                if (skillTypeIconData != null)
                {
                    m_ex_skill_icon.setImage((uint)skillTypeIconData.icon_id);
                    isActiveExSkill = true;
                }
            }
            m_ex_skill_icon.gameObject.SetActive(isActiveExSkill);

            SkillCsvData skill = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skill_id);
            if (skill != null)
            {
                if (m_skill_kind_icon.gameObject.activeSelf)
                {
                    m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)skill.kind);
                }

                // 数値Textを設定.
                if (m_last_skill_data == null || m_last_skill_data != skill || m_last_lv != m_info.lv)
                {
                    int param;
                    float modify_param = 0;
                    if (TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillParam(out param, ref skill, m_info.lv))
                    {
                        modify_param = param * skill.skill_info_param_multi_num;
                    }
                    else
                    {
                        modify_param = 0;
                    }
                    m_disable_param_lbl.floatValue = modify_param;
                    m_param_lbl.floatValue = modify_param;

                    m_last_skill_data = skill;
                    m_last_lv = m_info.lv;
                }

                m_param_lbl.gameObject.SetActive(is_hantei);
                m_disable_param_lbl.gameObject.SetActive(!is_hantei);
                m_none_icon.gameObject.SetActive(false);

                var is_delay_skill = skill.isDelay();
                if (!is_delay_skill)
                {
                    is_delay_skill = skill.isAppendCard();
                }
                m_skilldelay_icon.gameObject.SetActive(is_delay_skill);
            }
            else
            {
                m_none_icon.gameObject.SetActive(false);
                m_skilldelay_icon.gameObject.SetActive(false);
                m_skill_kind_icon.gameObject.SetActive(false);
                m_param_lbl.gameObject.SetActive(false);
                m_ex_skill_icon.gameObject.SetActive(false);
                m_disable_param_lbl.gameObject.SetActive(false);
            }
        }

        private void Invisible(proto.CardInfo a_info)
        {
            // Mode None falls to the default branch of _Invisible, which hides every readout
            // widget.
            _Invisible();
        }
    }
}

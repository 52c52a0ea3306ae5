/*
 * One row of a deck selection list, reading from CardMgr the deck for the selected type at its own
 * index. It shows the deck name, leader card, job icon, a warning plate and one of three parameter
 * panels, and disables its button while warnings exist. The panel mode is static, so switching it
 * in one row changes every row on its next refresh, and each row's Start resets it to ATTR.
 * Warning checks and button clicks go through static delegates set from outside. The leader icon
 * loads asynchronously and triggers a second updateItem when it arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ui.common;
using UnityEngine;

namespace ui.teamsl
{
    public class TeamSlStDeckInfoListItem : ui.common.DynamicListItem
    {
        #region Outlet

        [SerializeField]
        private UILabel m_deck_name;

        [SerializeField]
        private Transform m_leader_icon_link;

        /// <summary>
        /// One panel per PARAM_MODE, indexed by the mode's value in SetDeckParam.
        /// </summary>
        [SerializeField]
        private GameObject[] m_deck_params = new GameObject[3];

        [SerializeField]
        private TeamSlStDeckInfoListItem.ATTR_LBL m_attr_label;

        [SerializeField]
        private TeamSlStDeckInfoListItem.SKILL_LBL m_skill_label;

        [SerializeField]
        private TeamSlStDeckInfoListItem.PARAM_LBL m_param_label;

        [SerializeField]
        private UIButton m_select_btn;

        [SerializeField]
        private UILabel m_btn_lbl;

        [SerializeField]
        private UISprite m_job_icon;

        [SerializeField]
        private UISprite m_select_icon;

        [SerializeField]
        private UISprite m_warning_plate;

        [SerializeField]
        private WidgetChildColorChange m_warningFilterColorTarget;

        [SerializeField]
        private Color m_warningFilterColor = Color.gray;

        #endregion Outlet

        #region Field

        private CardIcon20_00 m_leader_icon;

        private proto.DeckInfo m_now_deck_info;

        /// <summary>
        /// Warnings of the shown deck; stays empty when there is no warning plate.
        /// </summary>
        private HashSet<WARNING_TYPE> m_deck_warning_list = new HashSet<WARNING_TYPE>();

        /// <summary>
        /// WARNING_TYPE value currently shown on the plate.
        /// </summary>
        private int m_now_warning_idx;

        /// <summary>
        /// Shared by every row and written by SetDeckParam.
        /// </summary>
        private static PARAM_MODE s_now_param_mode;

        /// <summary>
        /// 現在の編成内容表示モード.
        /// </summary>
        public static PARAM_MODE NowParamMode
        {
            get { return s_now_param_mode; }
            set { s_now_param_mode = value; }
        }

        #endregion Field

        #region UnityMethod

        protected override void Awake()
        {
            createCardIcon();
            base.Awake();
        }

        /// <summary>
        /// updateItem.
        /// </summary>
        /// <returns></returns>
        protected override bool updateItem()
        {
            int arthur_type = TSingleton<CardMgr>.instance.select_deck_arthur_type;
            int deck_idx = index;

            // The row index doubles as the deck index within the selected type; both are cast to
            // sbyte.
            proto.DeckInfo deck_info = TSingleton<CardMgr>.instance.GetDeckInfo((sbyte)arthur_type, (sbyte)deck_idx);

            SetDeckInfo(deck_info);

            // 選択可か.
            m_select_btn.isEnabled = (m_deck_warning_list.Count == 0);
            // The label colour follows the button state, so a disabled row also looks disabled.
            m_btn_lbl.color = (m_select_btn.isEnabled ? m_select_btn.defaultColor : m_select_btn.disabledColor);
            return base.updateItem();
        }


        /// <summary>
        /// 初期処理.
        /// </summary>
        private void Start()
        {
            // Runs once per row, so every new row sets the shared mode back to ATTR.
            TeamSlStDeckInfoListItem.NowParamMode = PARAM_MODE.ATTR;
        }

        #endregion UnityMethod

        #region PrivateMethod

        /// <summary>
        /// テキスト切り替え.
        /// </summary>
        private void ChangeText()
        {
            // 警告がない場合は切り替え処理しない.
            if (m_deck_warning_list.Count == 0)
            {
                return;
            }
            // UNFINISHは切り替えしない.
            if (m_now_warning_idx == (int)WARNING_TYPE.UNFINISH)
            {
                return;
            }

            // Steps through WARNING_TYPE values with wrap-around until it reaches another member
            // of the set. Because it starts on a member, it ends at the latest back on the same
            // one. Example with warnings 1 and 3 and index 1: 2 is skipped and 3 is shown.
            do
            {
                m_now_warning_idx++;
                m_now_warning_idx %= (int)WARNING_TYPE.sizeof_WARNING_TYPE;
            }
            while (!m_deck_warning_list.Contains((WARNING_TYPE)m_now_warning_idx));

            m_warning_plate.spriteName = getWarningPlate((WARNING_TYPE)m_now_warning_idx);
        }

        /// <summary>
        /// リーダーアイコン生成.
        /// </summary>
        private void createCardIcon()
        {
            // Stops a second icon from loading once one exists.
            if (m_leader_icon != null)
            {
                return;
            }

            UIMgr.create2DAsync("Card/Card20_00", m_leader_icon_link, delegate(GameObject icon_obj)
            {
                if (icon_obj == null)
                {
                    return;
                }

                // The load finishes later, so the first updateItem may have run with no icon; the
                // call below redraws the row with it.
                m_leader_icon = icon_obj.GetComponentInChildren<CardIcon20_00>();
                // Turns off every collider under the icon so taps reach the list item.
                foreach (Collider col in icon_obj.GetComponentsInChildren<Collider>())
                {
                    col.enabled = false;
                }
                m_leader_icon.viewMode = CardIcon20_00.ViewMode.Rarity;
                updateItem();
            }, this);
        }

        /// <summary>
        /// ボタン押下時.
        /// </summary>
        private void OnClickButton()
        {
            if (OnClickButtonFunc != null)
            {
                // Hands the row index, which is also the deck index, to the outside handler.
                OnClickButtonFunc(index);
            }
        }

        /// <summary>
        /// 編成内容の表示切り替え.
        /// </summary>
        private void OnChangeDispState()
        {
            // Advances one mode with wrap-around, but falls back to ATTR instead of PARAM when no
            // BattlePluginMgr instance exists.
            int next_mode = ((int)TeamSlStDeckInfoListItem.NowParamMode + 1) % (int)PARAM_MODE.sizeof_PARAM_MODE;
            if (next_mode == (int)PARAM_MODE.PARAM && TSingleton<global::battle.BattlePluginMgr>.instance == null)
            {
                next_mode = (int)PARAM_MODE.ATTR;
            }
            SetDeckParam((PARAM_MODE)next_mode);
        }

        #endregion PrivateMethod

        #region PublicMethod

        /// <summary>
        /// Click.
        /// </summary>
        /// <param name="is_change">表示切り替えするか.</param>
        public override void notifyClick(bool is_change)
        {
            if (is_change)
            {
                OnChangeDispState();
            }
            // Reapplies the mode afterwards, so a click with no change still recomputes the shown
            // panel.
            SetDeckParam(TeamSlStDeckInfoListItem.NowParamMode);
        }

        /// <summary>
        /// Setter.
        /// </summary>
        /// <param name="_deck_info">Deck infomation.</param>
        public void SetDeckInfo(proto.DeckInfo _deck_info)
        {
            m_now_deck_info = _deck_info;
            int arthur_type = TSingleton<CardMgr>.instance.select_deck_arthur_type;
            int deck_idx = index;

            // リーダーアイコンの更新.
            if (m_leader_icon != null)
            {
                m_leader_icon.gameObject.SetActive(false);

                if (null != _deck_info)
                {
                    // When a deck is given, its own type and index replace the selected type and
                    // row index for the name, job icon and selection check.
                    arthur_type = _deck_info.arthur_type;
                    deck_idx = _deck_info.idx;
                    // The leader is the slot at leader_card_idx; the icon stays hidden when that
                    // card cannot be found.
                    long card_uniqid = _deck_info.card_uniqid[(int)_deck_info.leader_card_idx];
                    proto.CardInfo card_info = TSingleton<CardMgr>.instance.GetCardInfoFromUniqID(card_uniqid);

                    if (card_info != null)
                    {
                        m_leader_icon.gameObject.SetActive(true);
                        m_leader_icon.viewMode = CardIcon20_00.ViewMode.Rarity;
                        m_leader_icon.setDataFromCardInfo(card_info);
                    }
                }
            }

            if (null != _deck_info)
            {
                m_deck_name.text = _deck_info.name;
            }
            else
            {
                // Fallback name from the DECK strings using type - 1 and index + 1. Example: type
                // 2 and index 0 give 1 and 1.
                m_deck_name.text = StrTable.format(StrTable.MAIN_ID.DECK, 0, (arthur_type - 1), (deck_idx + 1));
            }

            // Example: type 2 gives TeamLo_Job02_01.
            m_job_icon.spriteName = string.Format("TeamLo_Job{0:d2}_01", (sbyte)arthur_type);

            // 編成内容の表示更新.
            SetDeckParam(TeamSlStDeckInfoListItem.NowParamMode);

            // Cleared before the check, so a row without a warning plate always enables its
            // button.
            m_deck_warning_list.Clear();
            // 警告欄の表示更新.
            if (m_warning_plate != null)
            {
                m_deck_warning_list = CheckWarningDeck(_deck_info);

                // Shows whichever warning the HashSet enumerates first, and that order is not
                // defined. With no warnings the index becomes UNFINISH, but the plate is hidden.
                m_now_warning_idx = (m_deck_warning_list.Count > 0) ? (int)m_deck_warning_list.First() : (int)WARNING_TYPE.UNFINISH;

                bool enablePlate = (m_deck_warning_list.Count > 0);
                m_warning_plate.enabled = enablePlate;

                m_warning_plate.spriteName = getWarningPlate((WARNING_TYPE)m_now_warning_idx);

                // Rows with warnings are tinted with m_warningFilterColor, and the leader icon's
                // colour filter gets the opposite flag.
                m_warningFilterColorTarget.color = enablePlate ? m_warningFilterColor : Color.white;
                m_warningFilterColorTarget.updateWidgetList(true, false);

                if (m_leader_icon != null)
                {
                    m_leader_icon.setColorFilter(!enablePlate);
                }
            }

            // The selected mark shows only when both the type and the deck index match CardMgr's
            // current selection.
            bool is_same_arthur = (sbyte)arthur_type == TSingleton<CardMgr>.instance.select_deck_arthur_type;
            bool is_same_deck_idx = (sbyte)deck_idx == TSingleton<CardMgr>.instance.select_deck_arthur_type_idx;
            bool is_select = is_same_deck_idx && is_same_arthur;

            if (m_select_icon != null)
            {
                m_select_icon.enabled = is_select;
            }
        }

        /// <summary>
        /// Setter.
        /// </summary>
        /// <param name="_mode">Deck param mode.</param>
        private void SetDeckParam(PARAM_MODE _mode)
        {
            // Hides every panel, then shows and fills only the one for _mode and stores that mode
            // as the shared one.
            for (int i = 0; i < (int)PARAM_MODE.sizeof_PARAM_MODE; i++)
            {
                m_deck_params[i].SetActive(false);
            }
            m_deck_params[(int)_mode].SetActive(true);

            switch (_mode)
            {
                case PARAM_MODE.ATTR:
                    calcAttr();
                    break;

                case PARAM_MODE.SKILL:
                    calcSkill();
                    break;

                case PARAM_MODE.PARAM:
                    calcParam();
                    break;
            }

            TeamSlStDeckInfoListItem.NowParamMode = _mode;
        }

        /// <summary>
        /// 属性の数値更新.
        /// </summary>
        private void calcAttr()
        {
            // Keeps at most the first five counts, one for each ATTR_LBL label.
            int[] values = DeckUtility.getAttrNums(m_now_deck_info).Skip(0).Take(5).ToArray();
            m_attr_label.setAttr(values);
        }

        /// <summary>
        /// スキルの数値更新.
        /// </summary>
        private void calcSkill()
        {
            int[] values = DeckUtility.getSkillKindNums(m_now_deck_info);
            m_skill_label.setSkill(values);
        }

        /// <summary>
        /// パラメタの数値更新.
        /// </summary>
        private void calcParam()
        {
            int[] values = new int[4];
            if (m_now_deck_info != null)
            {
                // Without a deck, the four labels show 0.
                values = DeckUtility.GetDeckParam(m_now_deck_info);
            }
            m_param_label.setParam(values);
        }

        /// <summary>
        /// 編成出来ていない部分のチェック.
        /// </summary>
        /// <param name="deck_info">Deck情報.</param>
        private HashSet<WARNING_TYPE> CheckWarningDeck(proto.DeckInfo deck_info)
        {
            HashSet<WARNING_TYPE> ret_warning_deck_list = new HashSet<WARNING_TYPE>();

            if (deck_info == null)
            {
                // A missing deck, or any empty slot (card id 0), gives only UNFINISH and skips the
                // outside check.
                ret_warning_deck_list.Add(WARNING_TYPE.UNFINISH);
                return ret_warning_deck_list;
            }

            for (int n_idx = 0; n_idx < deck_info.card_uniqid.Length; n_idx++)
            {
                if (deck_info.card_uniqid[n_idx] == 0)
                {
                    ret_warning_deck_list.Add(WARNING_TYPE.UNFINISH);
                    return ret_warning_deck_list;
                }
            }

            // Otherwise the outside check decides; without a hook the set stays empty and the deck
            // counts as usable.
            if (OnDeckCheckFunc != null)
            {
                ret_warning_deck_list = OnDeckCheckFunc(deck_info);
            }

            return ret_warning_deck_list;
        }

        /// <summary>
        /// 警告文言を取得します.
        /// </summary>
        /// <param name="type">警告タイプ.</param>
        /// <returns>警告文言.</returns>
        private string getWarningPlate(WARNING_TYPE type)
        {
            string temp = m_warning_plate.spriteName;
            // Keeps the sprite name's prefix and replaces its last two characters with the type
            // value + 1 as two digits. Example: value 0 gives 01.
            return string.Format("{0}{1:d2}", temp.Substring(0, temp.Length - 2), ((int)type + 1));
        }

        #endregion PublicMethod

        #region テーブルと補助関数

        /// <summary>
        /// Used by CheckWarningDeck only for decks with every slot filled.
        /// </summary>
        public static System.Func<proto.DeckInfo, HashSet<WARNING_TYPE>> OnDeckCheckFunc;
        /// <summary>
        /// Receives the row index when the row's button is pressed.
        /// </summary>
        public static System.Action<int> OnClickButtonFunc;

        /// <summary>
        /// 属性数ラベルの表示に使用.
        /// </summary>
        [Serializable]
        private struct ATTR_LBL
        {
            public UILabel fire;     // 火.

            public UILabel ice;      // 水.

            public UILabel wind;     // 風.

            public UILabel light;    // 光.

            public UILabel dark;     // 闇.

            public void setAttr(int[] values)
            {
                // All five labels go blank when more values than CardUtility.BASE_ATTR_NUM arrive;
                // otherwise entries 0 to 4 must exist.
                bool attr_invisible = (values.Length > CardUtility.BASE_ATTR_NUM);
                fire.text = attr_invisible ? string.Empty : values[0].ToString();
                ice.text = attr_invisible ? string.Empty : values[1].ToString();
                wind.text = attr_invisible ? string.Empty : values[2].ToString();
                light.text = attr_invisible ? string.Empty : values[3].ToString();
                dark.text = attr_invisible ? string.Empty : values[4].ToString();
            }
        }

        /// <summary>
        /// スキルラベルの表示に使用.
        /// </summary>
        [Serializable]
        private struct SKILL_LBL
        {
            public UILabel attack;
            public UILabel sorcery;
            public UILabel recovery;
            public UILabel support;
            public UILabel jamming;
            public UILabel deffense;

            /// <summary>
            /// スキルの値を設定.
            /// </summary>
            public void setSkill(int[] values)
            {
                // More than 8 values blank every label; otherwise each label reads the entry at
                // its SKILL_KIND index.
                bool skill_invisible = (values.Length > 8);
                attack.text = skill_invisible ? string.Empty : values[(int)SKILL_KIND.ATTACK].ToString();
                sorcery.text = skill_invisible ? string.Empty : values[(int)SKILL_KIND.SORCERY].ToString();
                recovery.text = skill_invisible ? string.Empty : values[(int)SKILL_KIND.RECOVERY].ToString();
                support.text = skill_invisible ? string.Empty : values[(int)SKILL_KIND.SUPPORT].ToString();
                jamming.text = skill_invisible ? string.Empty : values[(int)SKILL_KIND.JAMMING].ToString();
                deffense.text = skill_invisible ? string.Empty : values[(int)SKILL_KIND.DEFENSE].ToString();
            }
        }

        /// <summary>
        /// ステータスラベルの表示に使用.
        /// </summary>
        [Serializable]
        private struct PARAM_LBL
        {
            public UILabel hp;

            public UILabel atk;

            public UILabel inte;

            public UILabel mnd;

            /// <summary>
            /// ステータスの値を設定.
            /// </summary>
            /// <param name="values"></param>
            public void setParam(int[] values)
            {
                // Expects at least four values, in the order of the hp, atk, inte and mnd labels.
                hp.text = values[0].ToString();
                atk.text = values[1].ToString();
                inte.text = values[2].ToString();
                mnd.text = values[3].ToString();
            }
        }

        #endregion テーブルと補助関数
    }
}

// @file  Profile_Info.cs
// @brief プロフィール画面で個人情報表示クラス
// @date 2012/11/22 Thu
using UnityEngine;
using ui.common;
using profile;

namespace profile
{

    public class Profile_Info : INSMonoBehaviour
    {
        [SerializeField]
        private GameObject m_honor_grp_obj;
        [SerializeField]
        private UILabel m_honor_label;
        [SerializeField]
        private UILabel m_player_name;
        [SerializeField]
        private UILabel m_lv_label;
        [SerializeField]
        private GameObject m_exp_group;
        [SerializeField]
        private SpriteBar m_exp_bar;
        [SerializeField]
        private UILabel m_next_exp_num;
        [SerializeField]
        private UILabel m_comment_label;

        protected void Awake()
        {
            // Kept hidden until SetExp shows it, which only happens for the player's own profile.
            m_exp_bar.gameObject.SetActive(false);
        }

        // @brief 選択したプレイヤー情報で初期化する
        // @param[in] p_user プロフィール表示するユーザ
        // @param[in] p_data 表示するプレイヤー情報データ
        public void Setup(Profile.USER p_user, proto.UserProfileInfo p_data)
        {
            // Experience is shown only for the viewing player's own profile.
            SetActiveExpGroup(p_user == Profile.USER.Player);
            SetHonor(honor.HonorDefs.getHonorDeckName(p_data.deck_honorids));
            SetName(p_data.name);
            SetLvNum(p_data.lv);
            SetComment(p_data.comment);
        }

        // @brief 称号名を更新
        public void UpdateHonor()
        {
            // Reads the name from the player's own deck, not from the profile data used in Setup.
            SetHonor(honor.HonorDefs.getSelfHonorDeckName());
        }
        // @brief 取得経験値表示設定
        // @param[in] p_is_active 取得経験値表示フラグ
        private void SetActiveExpGroup(bool p_is_active)
        {
            m_exp_group.SetActive(p_is_active);
            if (p_is_active)
            {
                proto.UserInfo data = TSingleton<GameMgr>.instance.User;
                if (data != null)
                {
                    // The bar fill is the exp earned this level over the total needed for it. Now
                    // 30 and next 70 give 30/100 = 0.3, and 70 is shown as the remainder.
                    SetExp(data.now_lv_exp, data.now_lv_exp + data.next_lv_exp);
                    SetNextExp(data.next_lv_exp);
                    // Also hands the user data to the menu status, when a menu exists.
                    if (menu.Menu.Instance != null)
                    {
                        menu.Menu.Instance.getMenuStatus.SetParam(data);
                    }
                }
            }
        }

        // @brief 称号名設定
        // @param[in] p_name 称号名
        private void SetHonor(string p_honorName)
        {
            // A null or empty name hides the whole title group.
            if (!string.IsNullOrEmpty(p_honorName))
            {
                m_honor_grp_obj.SetActive(true);
                m_honor_label.text = p_honorName;
            }
            else
            {
                m_honor_grp_obj.SetActive(false);
            }
        }

        // @brief プレイヤー名設定
        // @param[in] p_name プレイヤー名
        private void SetName(string p_name)
        {
            m_player_name.text = p_name;
        }

        // @brief レベル値表示設定
        // @param[in] p_lv レベル値
        private void SetLvNum(int p_lv)
        {
            m_lv_label.text = p_lv.ToString();
        }

        // @brief 経験値設定
        // @param[in] p_now_exp 現レベルの経験値
        // @param[in] p_next_exp 次レベルまで
        private void SetExp(int p_now_exp, int p_next_exp)
        {
            m_exp_bar.gameObject.SetActive(true);
            // Initializes once; if initialization still fails, the bar stays visible but its value
            // is not set.
            if (!m_exp_bar.initialized)
            {
                m_exp_bar.initialize();
            }

            if (m_exp_bar.initialized)
            {
                // A zero total shows a full bar instead of dividing by zero.
                float value = p_next_exp == 0 ? 1f : (float)p_now_exp / (float)p_next_exp;
                m_exp_bar.setValue(value);
            }
        }

        // @brief 次レベル表示設定
        // @param[in] p_next_exp 次のレベルまで
        private void SetNextExp(int p_next_exp)
        {
            m_next_exp_num.text = p_next_exp.ToString();
        }

        // @brief コメント表示設定
        // @param[in] p_comment コメント
        private void SetComment(string p_comment)
        {
            m_comment_label.text = p_comment;
        }
    }
}

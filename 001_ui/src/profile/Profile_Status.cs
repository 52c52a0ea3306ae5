// @file  Profile_Status.cs
// @brief プロフィール画面でアーサー他ステータス情報表示クラス
// @date 2012/11/22 Thu

using UnityEngine;
using ui.common;
using ui.decksl;
using System;

namespace profile
{

    public class Profile_Status : INSMonoBehaviour
    {
        [SerializeField]
        private GameObject m_info_group;
        [SerializeField]
        private UILabel m_job_label;
        [SerializeField]
        private UILabel m_hp_label;
        [SerializeField]
        private UILabel m_atk_label;
        [SerializeField]
        private UILabel m_int_label;

        [SerializeField]
        private UILabel m_mnd_label;
        [SerializeField]
        private Rank m_deck_rank;

        [SerializeField]
        private UILabel m_pvp_rank_label = null;

    	//転生時のデフォ状態
        [Serializable]
        private struct PROFILE_STATUS
        {
            public GameObject statusBase;
            public UISprite arthurFace;
            public UILabel famelabel;

            /// <summary>
            /// Shows the group and swaps the face sprite for arthurType. The last five characters
            /// of the current name are replaced with the two-digit type and "_00", so "face03_00"
            /// with type 2 becomes "face02_00". The name must be at least five characters long.
            /// </summary>
            public void Set(int isRereoningFlag, int arthurType, int famePoint)
            {
                SetActive(true);
                string arthurName = arthurFace.spriteName;
                arthurFace.spriteName = string.Format("{0}{1:D2}_00", arthurName.Substring(0, (arthurName.Length - 5)), arthurType);
                famelabel.text = famePoint.ToString();
            }
            /// <summary>
            /// Toggles the base, face and fame label together.
            /// </summary>
            public void SetActive(bool isActive)
            {
                statusBase.SetActive(isActive);
                arthurFace.gameObject.SetActive(isActive);
                famelabel.gameObject.SetActive(isActive);
            }
        }

        [SerializeField]
        private PROFILE_STATUS status;

        //転生後のステータス
        [SerializeField]
        private PROFILE_STATUS status_T;

        // @brief プレイヤー情報で初期化する
        // @param[in] p_user プロフィール表示するユーザ
        // @param[in] p_data プロフィール情報データ
        public void Setup(Profile.USER p_user, proto.UserProfileInfo p_data)
        {
            // Chooses which status panel to show before the stat labels are filled.
            SetStatus(p_data.deck.is_burst, p_data.deck.arthur_type, p_data.deck.leader_card_fame);
            SetJob(p_data.deck.job_type);
            SetHpNum(p_data.hp);
            SetAtkNum(p_data.atkp);
            SetIntNum(p_data.intp);
            SetMndNum(p_data.mndp);
            SetRank(p_data.deck.deck_rank);
            SetPvPPoint(p_data.pvp_point);
        }

        // @brief 情報グループ表示設定
        // @param[in] p_is_active 情報グループ表示フラグ
        private void SetActiveInfoGroup(bool p_is_active)
        {
            m_info_group.SetActive(p_is_active);
        }

        // @brief ジョブ表示設定
        // @param[in] p_job ジョブインデックス。STR_ARTHUR.xls参照
        private void SetJob(int p_job)
        {
            // Job text comes from the ARTHUR string table, with 0 and p_job as the indices.
            m_job_label.text = StrTable.getString(StrTable.MAIN_ID.ARTHUR, 0, p_job);
        }

        // @brief HP表示設定
        // @param[in] p_hp HPの値
        private void SetHpNum(int p_hp)
        {
            m_hp_label.text = p_hp.ToString();
        }

        // @brief 攻撃力表示設定
        // @param[in] p_atk 攻撃力の値
        private void SetAtkNum(int p_atk)
        {
            m_atk_label.text = p_atk.ToString();
        }

        // @brief 知力表示設定
        // @param[in] p_int 知力の値
        private void SetIntNum(int p_int)
        {
            m_int_label.text = p_int.ToString();
        }

        // @brief 精神力表示設定
        // @param[in] p_mnd 精神力の値
        private void SetMndNum(int p_mnd)
        {
            m_mnd_label.text = p_mnd.ToString();
        }

        //その他
        private void SetRank(int p_rank)
        {
            m_deck_rank.SetRank(p_rank);
        }

        private void SetPvPPoint(int p_total_point)
        {
            // If the container or the rank row is missing, the label keeps its previous text.
            if (TSingleton<PvPRankContainer>.instance != null)
            {
                PvPRankCsvData rank_data = TSingleton<PvPRankContainer>.instance.getRankDataByTotalPoint(p_total_point);
                if (rank_data != null)
                {
                    m_pvp_rank_label.text = rank_data.rank.ToString();
                }
            }
        }

        //アーサー設定
        void SetStatus(int _isRereoningFlag, int _arthurType, int _famePoint)
        {
            // A positive is_burst value shows status_T and hides status; zero or less does the
            // reverse.
            if (_isRereoningFlag > 0)
            {
                status.SetActive(false);
                status_T.Set(_isRereoningFlag, _arthurType, _famePoint);
            }
            else
            {
                status_T.SetActive(false);
                status.Set(_isRereoningFlag, _arthurType, _famePoint);
            }
        }
    }
}

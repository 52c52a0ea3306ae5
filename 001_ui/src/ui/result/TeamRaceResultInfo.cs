/*
 * The team race result panel. initialize writes the win or loss text and the rating before and
 * after the race, both converted to strings. It then gives the reward entries to the scroll list
 * and chooses between showing that list and a no-reward label. The list's row count and the
 * label's visibility both come from the same array.
 */
using ui.common;
using UnityEngine;

namespace ui.result
{
    /// <summary>
    /// チームレース結果情報.
    /// </summary>
    public class TeamRaceResultInfo : UI_InOutObject
    {
        //------------------------------------------------------------------------------
        // serialize variables.
        //------------------------------------------------------------------------------
        #region
        [SerializeField] private UILabel            m_result_lbl        = null;
        [SerializeField] private UILabel            m_rank_lbl          = null;
        [SerializeField] private UILabel            m_no_reward_lbl     = null;
        [SerializeField] private TeamRaceResultList m_scroll_list       = null;
        #endregion

        //------------------------------------------------------------------------------
        // public methods.
        //------------------------------------------------------------------------------  
        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void initialize(ResultMgr.TeamRaceResultData result_data)
        {
            // 勝敗表示.
            m_result_lbl.text = (result_data.m_is_win) ? StrTable.getString(241, 20, 0) : StrTable.getString(241, 20, 1);
            // 変動させたレーティング情報.
            m_rank_lbl.text = string.Format(StrTable.getString(241, 20, 3)
                                           ,(convRatingToStr(result_data.m_rank_info.m_before_rank))
                                           ,(convRatingToStr(result_data.m_rank_info.m_after_rank))
                                           );
            // 獲得報酬リスト.
            m_scroll_list.setPointInfo(result_data.m_point_info_list);
            // 獲得報酬情報.
            setPointInfo(result_data.m_point_info_list);
        }

        /// <summary>
        /// 報酬リスト&情報.
        /// </summary>
        /// <param name="point_info"></param>
        public void setPointInfo(proto.TeamRaceRewardInfo[] point_info)
        {
            // The no-reward text is written on every call, whether or not the label ends up
            // visible.
            m_no_reward_lbl.text = StrTable.getString(241, 20, 2);

            // 選択可能報酬が存在しない場合.
            if (point_info == null || point_info.Length <= 0)
            {
                m_no_reward_lbl.gameObject.SetActive(true);
                m_scroll_list.gameObject.SetActive(false);
            }
            else
            {
                m_no_reward_lbl.gameObject.SetActive(false);
                m_scroll_list.gameObject.SetActive(true);
            }
        }

        //------------------------------------------------------------------------------
        // private methods.
        //------------------------------------------------------------------------------  
        private string convRatingToStr(int rating)
        {
            // レーティング群の開始id
            const int RATING_START_OFFSET = 0;

            // With an offset of 0, the rating is used directly as the index in group 241/40. For
            // example, rating 3 reads string 3.
            int string_id = RATING_START_OFFSET + rating;
            return StrTable.getString(241, 40, string_id);
        }
    }
}

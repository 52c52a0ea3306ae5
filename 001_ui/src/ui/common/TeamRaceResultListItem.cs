/*
 * One row of the team race reward list. updateItem asks the parent list for the entry at this
 * row's index. It shows the entry's reward on the RewardIcon attached to the same GameObject, and
 * sets the title to the string-table entry selected by the entry's type. A row with no entry or no
 * reward reports no content.
 */
using UnityEngine;
using ui.common;

namespace ui.common
{
    /// <summary>
    /// チームレース結果獲得報酬一覧アイテム.
    /// </summary>
    public class TeamRaceResultListItem : DynamicPickerItem
    {
        //----------------------------------------------------
        // serialize variables.
        //----------------------------------------------------    
        #region
        [SerializeField] private TeamRaceResultList m_parent    = null;
        [SerializeField] private UILabel            m_title_lbl = null;
        #endregion

        //------------------------------------------------------------------------------
        // private variables.
        //--------------------------------------------------------------------------
        private RewardIcon		m_icon;

        //------------------------------------------------------------------------------
        // public methods.
        //------------------------------------------------------------------------------  
        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The RewardIcon is looked up once here, so it must be on the same GameObject as this
            // row for updateItem to work.
            m_icon = gameObject.GetComponent<RewardIcon>();
        }

        //------------------------------------------------------------------------------
        // private methods.
        //------------------------------------------------------------------------------  
        override protected bool updateItem()
        {
            const int REWARD_CONDITION_STRING_MAIN_ID = 241;
            const int REWARD_CONDITION_STRING_SUB_ID = 110;

            // 対象アイテム確認.
            proto.TeamRaceRewardInfo teamraceinfo = m_parent.getPointInfo(m_index);
            // Returning false leaves the row unfilled when the parent has no entry for this index
            // or the entry has no reward.
            if (teamraceinfo == null || teamraceinfo.reward == null)
            {
                return false;
            }

            m_icon.setReward(teamraceinfo.reward, true, false);
            // The entry's type is used directly as the string index inside group 241/110.
            m_title_lbl.text = string.Format((StrTable.getString(REWARD_CONDITION_STRING_MAIN_ID, REWARD_CONDITION_STRING_SUB_ID, teamraceinfo.type)));

            return true;
        }
    }
}

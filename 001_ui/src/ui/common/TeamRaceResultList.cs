/*
 * A picker that owns the team race reward entries. setPointInfo stores the array, sets the row
 * count to its length and refreshes the rows. Each row then pulls its own entry through the
 * bounds-checked getPointInfo.
 */
using ui.common;
using UnityEngine;

namespace ui.common
{
    /// <summary>
    /// チームレース結果一覧.
    /// </summary>
    public class TeamRaceResultList : DynamicPicker
    {
        //------------------------------------------------------------------------------
        // private variables.
        //------------------------------------------------------------------------------  
        private proto.TeamRaceRewardInfo[] m_point_info_list = null;

        //------------------------------------------------------------------------------
        // public methods.
        //------------------------------------------------------------------------------  
        /// <summary>
        /// 獲得報酬リストのアイテム数設定.
        /// </summary>
        /// <param name="point_info"></param>
        public void setPointInfo(proto.TeamRaceRewardInfo[] point_info)
        {
            // A null array gives zero rows but keeps the previously stored array, so getPointInfo
            // can still return old entries.
            if (point_info == null)
            {
                setItemCount(0);
                return;
            }

            m_point_info_list = point_info;
            setItemCount(m_point_info_list.Length);
            updateItems();
        }

        /// <summary>
        /// 獲得報酬リストのアイテム情報取得.
        /// </summary>
        /// <returns></returns>
        public proto.TeamRaceRewardInfo getPointInfo(int index)
        {
            // Returns null for a negative or too-large index, or before any array has been stored.
            // Rows treat null as nothing to display.
            if(index < 0 || m_point_info_list == null || m_point_info_list.Length <= index)
            {
                return null;
            }

            return m_point_info_list[index];
        }
    }
}

/*
 * Holds per-model tables, set in the inspector, that map EXPLORE_TREASURE_ANIM values to clip
 * names and event animation names. Both lookups index the arrays by the enum's integer value and
 * return null for values of 4 or more.
 */
using UnityEngine;

namespace Explore
{
    /// <summary>
    /// 宝箱アニメーションデータ
    /// </summary>
    public class Explore_TreasureAnim : MonoBehaviour
    {
        [SerializeField] private string[] m_anim_name;
        [SerializeField] private string[] m_event_name;

        /// <summary> アニメーションの種類 から アニメーション名を取得 </summary>
        public string GetAnimName( EXPLORE_TREASURE_ANIM _type )
        {
            // The enum value is used as the array index, so value 2 returns m_anim_name[2]. The
            // array needs at least four entries.
            if ( 4 <= (int)_type )
            {
                return null;
            }

            return m_anim_name[(int)_type];
        }

        /// <summary> アニメーションの種類 から 再生するアニメーション名を取得 </summary>
        public string GetEventAnimName( EXPLORE_TREASURE_ANIM _type )
        {
            // Same rule as GetAnimName, applied to the event name table.
            if ( 4 <= (int)_type )
            {
                return null;
            }

            return m_event_name[(int)_type];
        }
    }
};

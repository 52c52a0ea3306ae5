/*
 * Each row shows one reward from CmnWindowContinue.Instance.rewardinfo_list, chosen by the row's
 * m_index. updateItem checks the instance and the index. It then loads an item icon under
 * m_link_item asynchronously, or refreshes the icon already loaded. OnSetupItemIcon picks the
 * picture ID and sets image and count, and the row destroys its icon in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    namespace cmn
    {
        public class CmnWindowContinueListItem : ui.common.DynamicListItem
        {

            /// <summary>
            /// Parent transform for the asynchronously loaded icon.
            /// </summary>
            [SerializeField] protected GameObject m_link_item;     // アイテムのリンク
            /// <summary>
            /// Null until the asynchronous load completes.
            /// </summary>
            protected ui.common.ItemIcon10_00 m_item_icon = null;       // アイテムアイコン情報

            protected override void OnDestroy()
            {
                if(m_item_icon != null)
                {
                    // The icon belongs to this row and is destroyed with it.
                    Destroy(m_item_icon.gameObject);
                    m_item_icon = null;
                }
                base.OnDestroy();
            }

            //--------------------------------------------------------------------------------------------------
            //! @brief    アイテムの数セット
            //! @param    
            //! @return   
            //--------------------------------------------------------------------------------------------------
            void setItemNum(int a_num)
            {
                if (m_item_icon != null)
                {
                    m_item_icon.setNum(a_num);
                }
            }

            //--------------------------------------------------------------------------------------------------
            //! @brief    データ更新
            //! @param    
            //! @return   
            //--------------------------------------------------------------------------------------------------
            protected override bool updateItem()
            {
                // Returns false when the window is gone or the index is past the end of the list;
                // an index equal to Count is rejected.
                if (CmnWindowContinue.Instance == null) {
                    return false;
                }
                if( m_index >= CmnWindowContinue.Instance.rewardinfo_list.Count)
                {
                    return false;
                }

                proto.RewardInfo item_info = CmnWindowContinue.Instance.rewardinfo_list[m_index];

                if (m_item_icon == null)
                {
                    // The load finishes later, in OnCreateItemIcon.
                    UIMgr.create2DAsync("Item/Item10_00", m_link_item.transform, OnCreateItemIcon, this);
                }
                else
                {
                    OnSetupItemIcon();
                }

                // On the first update the icon is not there yet, so the number is set once the icon
                // has loaded.
                setItemNum(item_info.num);

                return true;
            }

            private void OnCreateItemIcon(GameObject a_obj)
            {
                if (a_obj == null)
                {
                    return;
                }

                // A second load finishing after the first one (updateItem ran again before the
                // first returned) is discarded, and the existing icon is refreshed.
                if (m_item_icon != null)
                {
                    Destroy(a_obj);
                    OnSetupItemIcon();
                    return;
                }

                // Disables the icon's collider.
                a_obj.GetComponent<Collider>().enabled = false;
                m_item_icon = a_obj.GetComponent<ui.common.ItemIcon10_00>();
                OnSetupItemIcon();
            }

            private void OnSetupItemIcon()
            {
                // Re-reads the entry by m_index at setup time, so an icon that finishes loading
                // late shows the row's current entry.
                proto.RewardInfo item_info = CmnWindowContinue.Instance.rewardinfo_list[m_index];

                // アイテム情報の取得
                ItemDataContainer item_container = TSingleton<ItemDataContainer>.instance;
                ItemCsvData item_csv_data = item_container.getItemCsvData(item_info.reward_typeid);
                // Uses the item CSV pict_id when the item exists, otherwise asks TextureMgr using
                // the reward type.
                int pict_id = item_info.reward_typeid;
                // pict_id取得
                if (item_csv_data != null) {
                    pict_id = item_csv_data.pict_id;
                }
                else {
                    pict_id = TextureMgr.getRewardPictID((REWARD_TYPE)item_info.type, item_info.reward_typeid);
                }

                m_item_icon.setImageFromPictID(pict_id);
                // Setting the count here covers the first update, when the icon did not yet exist.
                setItemNum(item_info.num);
            }
        }
    }
}

/*
 * Row of a dynamic item inventory list. Awake finds the ItemInventory in the scene and the item
 * data container. It then reuses an ItemIcon10_00 under the icon link, or loads one asynchronously
 * and refreshes once it arrives. updateItem asks the static OnGetItemDataFunc for this row's data
 * by index and hides labels and buttons when anything is missing. Otherwise it fills icon, name,
 * count and description and shows a use button, an exchange button or neither. Button clicks are
 * forwarded to the inventory by message with the row index.
 */
using System;
using ui.common;
using UnityEngine;

namespace ui.item
{
    public class ItemInventoryListItem : DynamicPickerItem
    {
        [SerializeField]
        private Transform m_icon_link = null;
        [SerializeField]
        private UILabel m_name_label = null;
        [SerializeField]
        private UILabel m_have_label = null;
        [SerializeField]
        private UILabel m_have_num_label = null;
        [SerializeField]
        private UILabel m_desc_label = null;
        [SerializeField]
        private GameObject m_use_button = null;
        [SerializeField]
        private GameObject m_exchange_button = null;

        private ItemIcon10_00 m_item_icon = null;
        private ItemInventory m_ivem_inve = null;

        private ItemDataContainer m_item_container = null;

        /// <summary>
        /// Static, so one subscriber supplies data for all rows; with several subscribers only the
        /// last one's return value is used.
        /// </summary>
        public static event Func<int, ItemInventory.ItemListData> OnGetItemDataFunc;

        protected override void OnDestroy()
        {
            if (m_item_icon != null)
            {
                GameObject.Destroy(m_item_icon.gameObject);
                m_item_icon = null;
            }

            base.OnDestroy();
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_ivem_inve == null)
            {
                m_ivem_inve = GameObject.FindObjectOfType<ItemInventory>();
            }

            if (m_item_container == null)
            {
                m_item_container = TSingleton<ItemDataContainer>.Instance;
            }

            // An icon already under the link is reused, so no second one is loaded.
            m_item_icon = m_icon_link.GetComponentInChildren<ItemIcon10_00>();

            if (m_item_icon == null)
            {

                UIMgr.create2DAsync("Item/Item10_00", m_icon_link, delegate (GameObject obj)
                {
                    if (obj == null)
                    {
                        return;
                    }

                    m_item_icon = obj.GetComponent<ItemIcon10_00>();

                    // Refreshes the row once the icon exists, since an earlier updateItem call
                    // would have shown the error state.
                    updateItem();
                }, this);
            }
        }

        protected override bool updateItem()
        {
            // Each missing piece returns false and hides the row's contents rather than showing
            // stale values.
            if (m_item_icon == null)
            {
                SetErrorDisplay();
                return false;
            }

            if (OnGetItemDataFunc == null)
            {
                SetErrorDisplay();
                return false;
            }

            ItemInventory.ItemListData _data = OnGetItemDataFunc(index);

            if (_data == null)
            {
                SetErrorDisplay();
                return false;
            }

            if (_data.item_info == null)
            {
                SetErrorDisplay();
                return false;
            }

            SetActiveLabels();

            ItemCsvData _item_data = m_item_container.getItemCsvData(_data.item_info.itemid);

            m_item_icon.gameObject.SetActive(true);
            m_item_icon.setData(_item_data);

            m_name_label.text = _item_data.name;
            m_have_num_label.text = _data.item_info.num.ToString();
            m_desc_label.text = _item_data.description;

            // Usable items get the use button. Otherwise the exchange button shows only for an
            // item with a nonzero event id whose is_appear_event is 0.
            if (_item_data.IsUseItem())
            {
                m_use_button.SetActive(true);
                m_exchange_button.SetActive(false);
            }
            else if (_data.item_info.exchange.eventid != 0 && _data.item_info.exchange.is_appear_event == 0)
            {
                m_use_button.SetActive(false);
                m_exchange_button.SetActive(true);
            }
            else
            {
                m_use_button.SetActive(false);
                m_exchange_button.SetActive(false);
            }

            return true;
        }

        void OnUseButton(GameObject obj)
        {
            // DontRequireReceiver keeps the send silent if the inventory has no such handler.
            m_ivem_inve.SendMessage("OnUseButton", index, SendMessageOptions.DontRequireReceiver);
        }

        void OnExchangeButton(GameObject obj)
        {
            m_ivem_inve.SendMessage("OnExchangeButton", index, SendMessageOptions.DontRequireReceiver);
        }

        void SetActiveLabels()
        {
            m_name_label.gameObject.SetActive(true);
            m_have_label.gameObject.SetActive(true);
            m_have_num_label.gameObject.SetActive(true);
            m_desc_label.gameObject.SetActive(true);
        }

        /// <summary>
        /// Buttons are hidden too, so a row in this state cannot trigger use or exchange.
        /// </summary>
        void SetErrorDisplay()
        {
            m_name_label.gameObject.SetActive(false);
            m_have_label.gameObject.SetActive(false);
            m_have_num_label.gameObject.SetActive(false);
            m_desc_label.gameObject.SetActive(false);
            m_use_button.SetActive(false);
            m_exchange_button.SetActive(false);
        }
    }
}

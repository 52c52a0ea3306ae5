/*
 * Drives one row of the love-up item list. The row reads the shared
 * CardLoveUpWindow.Instance.ItemDataList entry at itemIndex and draws an item icon, the selected
 * count and an enabled or grey tint from it. It turns taps and press-and-drag gestures into
 * selection calls on that window. A tap goes to onClickUseItem, while holding and dragging over
 * the row makes Update call onDragUseItem again and again. The pointer callbacks share m_is_over,
 * m_is_press and m_drag_exec_count with Update, and a click that ends a drag is swallowed so it
 * adds nothing extra.
 */
using UnityEngine;

namespace ui.cardinfo
{
    public class CardLoveUpListItem : ui.common.DynamicListItem
    {
        private const float INTERVAL_TIME = 0.05f;	// ドラッグでプラス時間
        /// <summary>
        /// After this many drag additions, each further addition adds 10 instead of 1. With the
        /// 0.05 s interval that happens after about one second of dragging.
        /// </summary>
        private const int DRAG_EXEC_COUNT_BORDER = 20;	// ドラッグでアイテム数プラス閾値

        private static readonly Color ENABLE_COLOR = Color.white;
        private static readonly Color DISABLE_COLOR = Color.gray;

        [SerializeField]
        private Transform m_link_item = null;           // Item10_00Link
        [SerializeField]
        private GameObject m_select_obj = null;             // 選択フレーム木
        [SerializeField]
        private UILabel m_select_lbl = null;                // 選択数ラベル
        [SerializeField]
        private WidgetChildColorChange m_colorchange = null;	// 色変更

        private ui.common.ItemIcon10_00 m_item_icon = null;	// アイテム10_00
        private bool m_is_over = false;						// マウスオーバー中か
        private bool m_is_press = false;					// 押してるか
        private float m_interval_time = 0.0f;				// 時間加算
        private int m_drag_exec_count = 0;					// [ドラッグ使用]実行回数
        private Vector3 pressPos = Vector3.zero;			// マウスオーバー開始位置
        private bool m_is_selectable = true;                // 選択可能時か
        private bool m_is_icon_loading = false;             // アイコン読み込み中か
        private CardLoveUpWindow.ListItemData m_icon_item_data = null;	// アイコンに反映するデータ

		// =============================================
		// MonoBehaviour.
		// =============================================
		public override void notifyClick( bool is_inner )
        {
            if (is_inner)
            {
                // ドラッグ中
                if (m_drag_exec_count != 0)
                {
                    // A nonzero count means Update already added items during this press, so the
                    // release click only resets the counter instead of adding one more.
                    m_drag_exec_count = 0;
                    return;
                }
                // 選択不可
                if (!m_is_selectable)
                {
                    return;
                }
                // Ignores an index past the end of the window's data list, which the window
                // rebuilds on its own schedule.
                if (itemIndex >= CardLoveUpWindow.Instance.ItemDataList.Count)
                {
                    return;
                }
                CardLoveUpWindow.Instance.onClickUseItem(CardLoveUpWindow.Instance.ItemDataList[itemIndex]);
            }
        }

        public override void notifyMouseOver()
        {
            m_is_over = true;

            // Remembers where the pointer entered, so notifyScroll can measure how far it has
            // moved since.
            this.pressPos = TSingleton<InputMgr>.Instance.getLastPos(0);
        }

        public override void notifyMouseOut()
        {
            m_is_over = false;

            // 押しているフラグ落とす
            m_is_press = false;
        }

        public override void notifyPress(bool is_inner)
        {
            if (is_inner)
            {
                m_is_press = true;
                m_drag_exec_count = 0;
                // Starting the interval at zero makes the first Update tick of a drag add at once.
                // Resetting the count restarts the one-per-step phase.
                m_interval_time = 0f;
            }
        }

        public override void notifyRelease(bool is_inner)
        {
            m_is_over = false;

            // 押しているフラグ落とす
            m_is_press = false;
        }

        public override void notifyScroll()
        {
            base.notifyScroll();

            if (m_is_over)
            {
                if (!TSingleton<InputMgr>.Instance.isPush())
                {
                    // The squared distance is compared with 100, which means the pointer has moved
                    // at least 10 units from where it entered while the input is not reported as
                    // pushed. The row then drops its over and press flags, so a list scroll does
                    // not keep selecting items.
                    if ((Vector3.SqrMagnitude(TSingleton<InputMgr>.Instance.getLastPos(0) - pressPos) >= 100.0))
                    {
                        m_is_over = false;
                        m_is_press = false;
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            if (m_item_icon != null)
            {
                Destroy(m_item_icon);
                m_item_icon = null;
            }
            base.OnDestroy();
        }

        private void Update()
        {
            if ( m_is_over == false )
            {
                return;
            }

            // Items are added only while the pointer is still over this row, was pressed on it,
            // and the input manager reports a drag.
            if (m_is_press && TSingleton<InputMgr>.Instance.isDrag())
            {
                // 時間減算
                m_interval_time -= Time.deltaTime;
                if (m_interval_time <= 0.0f)
                {
                    // 選択不可
                    if (!m_is_selectable)
                    {
                        // Returning here leaves m_interval_time at or below zero, so the same
                        // checks run again on every following frame.
                        return;
                    }
                    if (itemIndex >= CardLoveUpWindow.Instance.ItemDataList.Count)
                    {
                        return;
                    }
                    // 使った
                    int plus = 0;
                    // Example: ticks 1 to 20 add one each, and from the 21st tick on each adds 10.
                    // onDragUseItem still stops at the owned count, or once the preview love
                    // reaches 100%.
                    if (m_drag_exec_count < DRAG_EXEC_COUNT_BORDER)
                    {
                        plus = 1;
                    }
                    else
                    {
                        plus = 10;
                    }
                    CardLoveUpWindow.Instance.onDragUseItem(CardLoveUpWindow.Instance.ItemDataList[itemIndex], plus);
                    m_interval_time = INTERVAL_TIME;
                    // ドラッグしたから増やす
                    m_drag_exec_count++;
                }
            }
        }

        // =============================================
        // Protected methods.
        // =============================================
        protected override bool updateItem()
        {
            if (itemIndex >= CardLoveUpWindow.Instance.ItemDataList.Count)
            {
                return false;
            }
            CardLoveUpWindow.ListItemData item_data = CardLoveUpWindow.Instance.ItemDataList[itemIndex];
            if (item_data == null)
            {
                return false;
            }

            m_icon_item_data = item_data;
            if (m_item_icon == null && !m_is_icon_loading)
            {
                // The icon loads asynchronously once and is set up with the latest item data
                // recorded by updateItem when the callback runs.
                m_is_icon_loading = true;
                UIMgr.create2DAsync("Item/Item10_00", m_link_item, (GameObject a) =>
                {
                    m_is_icon_loading = false;
                    if (a != null)
                    {
                        m_item_icon = a.GetComponent<ui.common.ItemIcon10_00>();
                        m_item_icon.initialize(1, 0);
                        m_item_icon.setNumType(ui.common.ItemIcon10_00.NUM_TYPE.COMMON);
                        m_item_icon.setDataFromID(m_icon_item_data.item_info.itemid);
                        m_item_icon.setNum(m_icon_item_data.item_info.num);
                    }
                }, this);
            }
            else if (m_item_icon != null)
            {
                // Once the icon exists, later refreshes update it in place. While a load is
                // pending neither branch runs, and the load callback applies the latest data
                // instead.
                m_item_icon.setDataFromID(item_data.item_info.itemid);
                m_item_icon.setNum(item_data.item_info.num);
            }

            // The selection frame and the count label show only for items with a nonzero use
            // count.
            m_select_obj.SetActive(item_data.use_num != 0);
            if (item_data.use_num != 0)
            {
                m_select_lbl.text = item_data.use_num.ToString();
            }

            // This is recomputed on every refresh because selectability depends on window-wide
            // totals, not only on this item.
            m_is_selectable = isSelectable(item_data);
            if (m_colorchange != null)
            {
                if (m_is_selectable)
                {
                    m_colorchange.color = ENABLE_COLOR;
                }
                else
                {
                    m_colorchange.color = DISABLE_COLOR;
                }
            }
            return true;
        }

        // 選択可能かどうか
        private bool isSelectable(CardLoveUpWindow.ListItemData data)
        {
            if (data == null)
            {
                return false;
            }
            // Once the preview love reaches 100%, only items already in use stay selectable, and a
            // tap on one of them resets it to zero.
            if (CardLoveUpWindow.Instance.isAfterLoveMax())
            {
                if (data.use_num > 0)
                {
                    return true;
                }
            }
            else
            {
                // Otherwise any item is selectable until the number of distinct items in use
                // reaches the limit. After that, only the items already chosen can be changed.
                if (!CardLoveUpWindow.Instance.isUseItemMax())
                {
                    return true;
                }
                if (data.use_num > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Runs a horizontally scrolling, looping list of arthur entries laid out on a grid of fixed-size
 * cells. updateScroll lets the base class move the list and then raises OnChangedIndexFunc when
 * the centred column changes. applyScroll places the pooled items on the visible cells, and
 * calcItemIndex picks the column nearest the scroll position. The left and right handlers step the
 * index only once scrolling has stopped.
 */
using System;
using System.Linq;
using CSharpExtension;
using ui.common;
using UnityEngine;

namespace ui.decksl
{
    public class DeckArthurList : DynamicList
    {
        public event Action<int> OnChangedIndexFunc;

        protected override void updateScroll()
        {
            // The index is saved before the base update so a change can be detected; the event
            // fires only for an index from 0 to item_count minus 1.
            int item_index_x = this.item_index_x;
            base.updateScroll();
            if (item_index_x != this.item_index_x && 0 <= this.item_index_x && this.item_index_x < this.item_count && this.OnChangedIndexFunc != null)
            {
                this.OnChangedIndexFunc(this.item_index_x);
            }
        }

        protected override void applyScroll()
        {
            if (m_items == null)
            {
                return;
            }
            updateScrollBar();
            int startX = 0;
            int startY = 0;
            Vector3 scrollPos = getScrollPos();
            float offsetX = 0f - scrollPos.x + (0f - m_patting.x);
            float offsetY = scrollPos.y + m_patting.y;
            // The first visible column is the scroll offset divided by the cell pitch, rounded
            // down; a zero item width or a negative offset gives 0. For example, an offset of 250
            // with a pitch of 100 starts at column 2.
            startX = ((!(m_item_w != 0f)) ? 0 : (((!(offsetX >= 0f)) ? 0 : ((int)(offsetX / m_im_w)))));
            startY = ((!(m_item_h != 0f)) ? 0 : (((!(offsetY >= 0f)) ? 0 : ((int)(offsetY / m_im_h)))));
            // Keep the visible window inside the column count, and fall back to 0 when there are
            // fewer items than visible slots.
            if (startX + m_item_show_count_x > m_item_count_x)
            {
                startX = m_item_count_x - m_item_show_count_x;
            }
            if (startX + m_item_show_count_x > item_count)
            {
                startX = 0;
            }
            if (startY + m_item_show_count_y > item_count_y)
            {
                startY = item_count_y - m_item_show_count_y;
            }
            if (startY + m_item_show_count_y > item_count)
            {
                startY = 0;
            }
            DynamicListItem[] items = m_items as DynamicListItem[];
            for (int i = 0; i < item_show_count; i++)
            {
                int column = startX + i % m_item_show_count_x;
                int row = startY + i / m_item_show_count_x;
                int index = m_item_count_x * row + column;
                // Slots past the end wrap back before the first visible index, so the carousel
                // loops. For example, with 5 items, startX 3 and 3 shown, slot index 5 becomes 3 - (5
                // - 5 + 1) = 2.
                if (index >= m_item_count)
                {
                    index = m_item_count_x * startY + startX - (index - m_item_count + 1);
                    column = index % m_item_show_count_x;
                    row = index / m_item_show_count_x;
                }
                // Columns grow to the right and rows grow downward, hence the negated y.
                Vector2 position = new Vector2(m_im_w * (float)column, 0f - m_im_h * (float)row);
                DynamicListItem dynamicListItem = items.FirstOrDefault((DynamicListItem a) => a.item_index == index);
                // No pooled item already shows this index, so the slot is queued for a free item
                // in the second pass.
                if (dynamicListItem == null)
                {
                    m_not_find_index_list.Add(new CSharpExtension.Tuple<int, Vector2>(index, position));
                    continue;
                }
                dynamicListItem.item_index = index;
                dynamicListItem.pos = (Vector3)(position + m_patting + m_base_pos) + getScrollPos();
                dynamicListItem.notifyScroll();
                m_exec_list.Add(dynamicListItem);
            }
            // Items not placed in the first pass are paired in order with the queued slots;
            // surplus items are skipped and then hidden below.
            foreach (var item in items.Where((DynamicListItem a) => !m_exec_list.Contains(a)).Select((DynamicListItem a, int idx) => new { item = a, idx = idx }))
            {
                if (item.idx >= m_not_find_index_list.Count)
                {
                    continue;
                }
                DynamicListItem freeItem = item.item;
                freeItem.item_index = m_not_find_index_list[item.idx].item1;
                freeItem.pos = (Vector3)(m_not_find_index_list[item.idx].item2 + m_patting + m_base_pos) + getScrollPos();
                freeItem.notifyScroll();
                m_exec_list.Add(freeItem);
            }
            foreach (DynamicListItem leftoverItem in items.Where((DynamicListItem a) => !m_exec_list.Contains(a)))
            {
                leftoverItem.gameObject.SetActive(value: false);
            }
            // Both lists are fields reused by every call, so they are emptied for the next one.
            m_exec_list.Clear();
            m_not_find_index_list.Clear();
        }

        protected override void calcItemIndex()
        {
            Vector3 scrollPos = getScrollPos();
            float offsetX = 0f - scrollPos.x + (0f - m_patting.x);
            float offsetY = scrollPos.y + m_patting.y;
            // Adding half a cell rounds to the nearest column: an offset of 240 with pitch 100
            // gives (240 + 50) / 100, truncated to 2, while 260 gives 3. The result is then
            // clamped to the last column.
            m_item_index_x = ((!(m_item_w != 0f)) ? 0 : (((!(offsetX >= 0f)) ? 0 : ((int)((offsetX + m_im_w * 0.5) / m_im_w)))));
            m_item_index_y = ((!(m_item_h != 0f)) ? 0 : (((!(offsetY >= 0f)) ? 0 : ((int)((offsetY + m_im_h * 0.5) / m_im_h)))));
            if (m_item_index_x >= m_item_count_x)
            {
                m_item_index_x = m_item_count_x - 1;
            }
            if (m_item_index_y >= item_count_y)
            {
                m_item_index_y = item_count_y - 1;
            }
        }

        private void OnLeftButton(GameObject obj)
        {
            if (isScrollStop())
            {
                // At column 0 the left step wraps to item_count minus 1, the last entry.
                if (this.item_index_x == 0)
                {
                    setItemIndex(this.item_index_x + this.item_count - 1, true);
                }
                else
                {
                    setItemIndex(this.item_index_x - 1, true);
                }
            }
        }

        private void OnRightButton(GameObject go)
        {
            if (isScrollStop())
            {
                if (this.item_index_x == this.item_count - 1)
                {
                    setItemIndex(this.item_index_x - this.item_count - 1, true);
                }
                else
                {
                    setItemIndex(this.item_index_x + 1, true);
                }
            }
        }
    }
}

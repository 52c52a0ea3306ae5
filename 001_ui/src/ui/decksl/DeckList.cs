/*
 * Runs a looping card list on the same grid layout as the arthur carousel, built on
 * CardClCardList. updateScroll raises OnChangedIndexFunc when the centred column changes,
 * applyScroll places pooled items on the visible cells, and calcItemIndex rounds the scroll
 * position to the nearest column. Pressing notifies every item, and releasing after a flick sets a
 * scroll target pushed further by a decaying glide.
 */
using System;
using System.Linq;
using CSharpExtension;
using ui.cardcl;
using ui.common;
using UnityEngine;

namespace ui.decksl
{
    public class DeckList : ui.cardcl.CardClCardList
    {
        public event Action<int> OnChangedIndexFunc;

        protected override void updateScroll()
        {
            // The index is captured before the base update; the event fires only when the column
            // changed and lies within the item count.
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
            // Start cells are the offset divided by the cell pitch, truncated; a zero item size or
            // a negative offset starts at 0.
            startX = ((!(m_item_w != 0f)) ? 0 : (((!(offsetX >= 0f)) ? 0 : ((int)(offsetX / m_im_w)))));
            startY = ((!(m_item_h != 0f)) ? 0 : (((!(offsetY >= 0f)) ? 0 : ((int)(offsetY / m_im_h)))));
            // Clamp the window to the column count, and reset to 0 when there are fewer items than
            // visible slots.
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
                // Overflowing slots wrap behind the first visible index so the list loops. With 5
                // items, startX 3 and 3 shown, index 5 maps to 2.
                if (index >= m_item_count)
                {
                    index = m_item_count_x * startY + startX - (index - m_item_count + 1);
                    column = index % m_item_show_count_x;
                    row = index / m_item_show_count_x;
                }
                Vector2 position = new Vector2(m_im_w * (float)column, 0f - m_im_h * (float)row);
                // Items that already show this index are moved in place; unmatched slots wait for
                // a free item.
                DynamicListItem dynamicListItem = items.FirstOrDefault((DynamicListItem a) => a.item_index == index);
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
            // Leftover items take the queued slots in order, receive the new index and position,
            // and are notified of the scroll.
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
            // Any item still unplaced has no visible cell and is hidden.
            foreach (DynamicListItem leftoverItem in items.Where((DynamicListItem a) => !m_exec_list.Contains(a)))
            {
                leftoverItem.gameObject.SetActive(value: false);
            }
            m_exec_list.Clear();
            m_not_find_index_list.Clear();
        }

        protected override void calcItemIndex()
        {
            Vector3 scrollPos = getScrollPos();
            float offsetX = 0f - scrollPos.x + (0f - m_patting.x);
            float offsetY = scrollPos.y + m_patting.y;
            // Half a cell is added before truncating, so offset 260 with pitch 100 lands on column
            // 3 and offset 240 on column 2; the result is capped at the last column.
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

        public override void onPress()
        {
            // The flag lets onRelease ignore a release that had no matching press.
            m_is_press = true;
            for (int i = 0; i < m_items.Length; i++)
            {
                m_items[i].notifyPress(true);
            }
        }

        public override void onRelease()
        {
            if (!m_is_press)
            {
                return;
            }
            m_is_press = false;
            if (TSingleton<InputMgr>.instance.isFlick())
            {
                Vector3 flickStep = TSingleton<InputMgr>.instance.getMove();
                Vector3 glideDistance = Vector3.zero;
                // Each flick step is added and then scaled by DECAY_SCALE until its length is 1 or
                // less, so the loop ends only if the scale's size is below 1. With a move of 10
                // and a scale of 0.5, the glide is 10 + 5 + 2.5 + 1.25 + 0.625 = 19.375. The last
                // step is still added because the check comes after the addition.
                while (flickStep != Vector3.zero)
                {
                    glideDistance += flickStep;
                    flickStep = ((!(flickStep.sqrMagnitude > 1f)) ? Vector3.zero : (flickStep * DECAY_SCALE));
                }
                setTarget(getScrollPos() + glideDistance);
            }
            for (int i = 0; i < m_items.Length; i++)
            {
                // Items are notified of the release whether or not a flick happened.
                m_items[i].notifyRelease(false);
            }
        }
    }
}

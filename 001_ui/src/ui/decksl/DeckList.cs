using System;
using System.Linq;
using CSharpExtension;
using ui.cardcl;
using ui.common;
using UnityEngine;

namespace ui.decksl
{
    /// <summary>
    /// Card list with the same looping layout and index notification as DeckArthurList, plus its
    /// own flick handling.
    /// </summary>
    public class DeckList : ui.cardcl.CardClCardList
    {
        public event Action<int> OnChangedIndexFunc;

        protected override void updateScroll()
        {
            // Captured before the base update so listeners hear only real in-range changes.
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
            int num = 0;
            int num2 = 0;
            Vector3 scrollPos = getScrollPos();
            float num3 = 0f - scrollPos.x + (0f - m_patting.x);
            float num4 = scrollPos.y + m_patting.y;
            // Pixel offset to the first visible column and row; zero item size or a negative
            // offset pins it to 0.
            num = ((!(m_item_w != 0f)) ? 0 : (((!(num3 >= 0f)) ? 0 : ((int)(num3 / m_im_w)))));
            num2 = ((!(m_item_h != 0f)) ? 0 : (((!(num4 >= 0f)) ? 0 : ((int)(num4 / m_im_h)))));
            if (num + m_item_show_count_x > m_item_count_x)
            {
                num = m_item_count_x - m_item_show_count_x;
            }
            if (num + m_item_show_count_x > item_count)
            {
                num = 0;
            }
            if (num2 + m_item_show_count_y > item_count_y)
            {
                num2 = item_count_y - m_item_show_count_y;
            }
            if (num2 + m_item_show_count_y > item_count)
            {
                num2 = 0;
            }
            DynamicListItem[] array = m_items as DynamicListItem[];
            for (int i = 0; i < item_show_count; i++)
            {
                int num5 = num + i % m_item_show_count_x;
                int num6 = num2 + i / m_item_show_count_x;
                int num7 = m_item_count_x * num6 + num5;
                // Overflowing slots wrap behind the first visible index so the list loops. With 5
                // items, num 3 and 3 shown, index 5 maps to 2.
                if (num7 >= m_item_count)
                {
                    num7 = m_item_count_x * num2 + num - (num7 - m_item_count + 1);
                    num5 = num7 % m_item_show_count_x;
                    num6 = num7 / m_item_show_count_x;
                }
                Vector2 vector = new Vector2(m_im_w * (float)num5, 0f - m_im_h * (float)num6);
                // Items keep their bound index when possible; the rest are rebound below from the
                // unmatched slots.
                DynamicListItem dynamicListItem = array.FirstOrDefault((DynamicListItem a) => a.item_index == num7);
                if (dynamicListItem == null)
                {
                    m_not_find_index_list.Add(new CSharpExtension.Tuple<int, Vector2>(num7, vector));
                    continue;
                }
                dynamicListItem.item_index = num7;
                dynamicListItem.pos = (Vector3)(vector + m_patting + m_base_pos) + getScrollPos();
                dynamicListItem.notifyScroll();
                m_exec_list.Add(dynamicListItem);
            }
            // Free items take the unmatched slots in order, and any that are left over are hidden
            // next.
            foreach (var item in array.Where((DynamicListItem a) => !m_exec_list.Contains(a)).Select((DynamicListItem a, int idx) => new { item = a, idx = idx }))
            {
                if (item.idx >= m_not_find_index_list.Count)
                {
                    continue;
                }
                DynamicListItem item2 = item.item;
                item2.item_index = m_not_find_index_list[item.idx].item1;
                item2.pos = (Vector3)(m_not_find_index_list[item.idx].item2 + m_patting + m_base_pos) + getScrollPos();
                item2.notifyScroll();
                m_exec_list.Add(item2);
            }
            foreach (DynamicListItem item3 in array.Where((DynamicListItem a) => !m_exec_list.Contains(a)))
            {
                item3.gameObject.SetActive(value: false);
            }
            m_exec_list.Clear();
            m_not_find_index_list.Clear();
        }

        protected override void calcItemIndex()
        {
            Vector3 scrollPos = getScrollPos();
            float num = 0f - scrollPos.x + (0f - m_patting.x);
            float num2 = scrollPos.y + m_patting.y;
            // Half-width rounding picks the nearest item: with width 100 and offset 240 the result
            // is (240 + 50) / 100, item 2.
            m_item_index_x = ((!(m_item_w != 0f)) ? 0 : (((!(num >= 0f)) ? 0 : ((int)((num + m_im_w * 0.5) / m_im_w)))));
            m_item_index_y = ((!(m_item_h != 0f)) ? 0 : (((!(num2 >= 0f)) ? 0 : ((int)((num2 + m_im_h * 0.5) / m_im_h)))));
            if (m_item_index_x >= m_item_count_x)
            {
                m_item_index_x = m_item_count_x - 1;
            }
            if (m_item_index_y >= item_count_y)
            {
                m_item_index_y = item_count_y - 1;
            }
        }

        /// <summary>
        /// Every item is told about the press, so items can react while the list is held.
        /// </summary>
        public override void onPress()
        {
            m_is_press = true;
            for (int i = 0; i < m_items.Length; i++)
            {
                m_items[i].notifyPress(true);
            }
        }

        /// <summary>
        /// Ignores a release without a matching press.
        /// </summary>
        public override void onRelease()
        {
            if (!m_is_press)
            {
                return;
            }
            m_is_press = false;
            if (TSingleton<InputMgr>.instance.isFlick())
            {
                Vector3 vector = TSingleton<InputMgr>.instance.getMove();
                Vector3 zero = Vector3.zero;
                // Sums a decaying flick, scaling by DECAY_SCALE until the step length drops to 1
                // or less, to get the total glide distance for the target.
                while (vector != Vector3.zero)
                {
                    zero += vector;
                    vector = ((!(vector.sqrMagnitude > 1f)) ? Vector3.zero : (vector * DECAY_SCALE));
                }
                setTarget(getScrollPos() + zero);
            }
            for (int i = 0; i < m_items.Length; i++)
            {
                m_items[i].notifyRelease(false);
            }
        }
    }
}

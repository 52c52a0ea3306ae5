/*
 * Turns DynamicList into an endless loop: scroll positions wrap modulo m_range, so scrolling past
 * the last row or column continues from the first. setTarget jumps at once through updateScroll
 * unless skipped. runScroll eases toward the target and shifts the target along with each wrap.
 * applyScroll walks grid cells with modulo, so copies past the seam sit one whole range further
 * on. createShowItem rebuilds the pool from scratch each time it runs.
 */
using UnityEngine;

namespace ui.common {
/// <summary>
/// ループするリストスクロールクラス
/// </summary>
public class DynamicLoopList : DynamicList
{
    /// <summary>
    /// Replaces the base setTarget: axes the scroll mode does not use are zeroed, and the target is
    /// stored without clamping; setScrollPos wraps it later.
    /// </summary>
    public override void setTarget(Vector3 target, bool is_expectation = true, bool is_skip = false)
    {
        if (m_initialized == false)
        {
            initialize();
        }

        Vector3 adjust = target;
        switch (scroll)
        {
            case SCROLL.H:
                adjust.Set(adjust.x, 0, 0);
                break;
            case SCROLL.V:
                adjust.Set(0, adjust.y, 0);
                break;
            case SCROLL.HV:
                adjust.Set(adjust.x, adjust.y, 0);
                break;
        }

        m_target = adjust;

        // Unless skipped, the list moves onto the target immediately, because runScroll jumps
        // instead of easing while m_is_skip is raised.
        if (is_skip == false)
        {
            m_is_skip = true;
            updateScroll();
            m_is_skip = false;
        }
        m_is_snaped = false;
    }

    /// <summary>
    /// Unlike the base overload, the index is not mirrored for reversed lists.
    /// </summary>
    public override void setItemIndex(int _index, bool _is_skip = false)
    {
        // This passes the column as X and the row as Y; the 2D overload clamps X only when
        // _is_skip is false.
        int x = _index % item_count_x;
        int y = _index / item_count_x;
        setItemIndex(x, y, _is_skip);
    }

    public override void setItemIndex(int _index_x, int _index_y, bool _is_skip = false)
    {
        if (m_initialized == false)
        {
            initialize();
        }

        if (_is_skip == false)
        {
            if (_index_x >= item_count_x)
            {
                _index_x = item_count_x - 1;
            }

            if (_index_y >= item_count_y)
            {
                _index_y = item_count_y - 1;
            }
        }

        setTarget(new Vector3(-(m_im_w * _index_x), (m_im_h * _index_y)), true);

        // Unlike the base, there is no OnChangeItemIndex call here; only calcItemIndex inside
        // updateScroll can raise it.
        if (_is_skip == false)
        {
            m_item_index_x = _index_x;
            m_item_index_y = _index_y;
            m_is_skip = true;
            updateScroll();
            m_is_skip = false;
        }
    }

    protected override void setScrollPos(Vector3 _pos)
    {
        // Wraps x into (-m_range.x, 0] and y into [0, m_range.y); an axis with zero range is
        // pinned to 0. Example: range.y 550 turns 600 into 50 and -30 into 520.
        if (m_range.x != 0)
        {
            while (-_pos.x < 0)
            {
                _pos.x += -m_range.x;
            }

            while (-_pos.x >= m_range.x)
            {
                _pos.x -= -m_range.x;
            }
        }
        else
        {
            _pos.x = 0;
        }
        if (m_range.y != 0)
        {
            while (_pos.y < 0)
            {
                _pos.y += m_range.y;
            }

            while (_pos.y >= m_range.y)
            {
                _pos.y -= m_range.y;
            }
        }
        else
        {
            _pos.y = 0;
        }
        m_pos = _pos;
    }

    protected override void runScroll()
    {
        // While pressed or skipping, the position jumps to the target and the wrapped result
        // becomes the new target.
        if (m_is_press == true || m_is_skip == true)
        {
            setScrollPos(m_target);
            m_target = getScrollPos();
        }
        else
        {
            // Otherwise it moves by the remaining distance scaled by MOVE_SCALE, capped at
            // m_speed_limit when that is nonzero.
            Vector3 offset = m_target - getScrollPos();
            offset *= MOVE_SCALE;
            if (m_speed_limit != 0 && offset.sqrMagnitude > m_speed_limit * m_speed_limit)
            {
                offset.Normalize();
                offset *= m_speed_limit;
            }

            // While a step is longer than 1 unit, the new position is wrapped and the target is
            // shifted by the same amount, so the remaining distance survives the wrap. With
            // range.y 550, position 540, target 600 and a 20 step, the position becomes 10 and the
            // target 50.
            if (offset.sqrMagnitude > 1.0f)
            {
                Vector3 new_pos = getScrollPos() + offset;
                if (m_range.x != 0)
                {
                    while (-new_pos.x < 0)
                    {
                        new_pos.x += -m_range.x;
                        m_target.x += -m_range.x;
                    }

                    while (-new_pos.x >= m_range.x)
                    {
                        new_pos.x -= -m_range.x;
                        m_target.x -= -m_range.x;
                    }
                }
                else
                {
                    new_pos.x = 0;
                    m_target.x = 0;
                }
                if (m_range.y != 0)
                {
                    while (new_pos.y < 0)
                    {
                        new_pos.y += m_range.y;
                        m_target.y += m_range.y;
                    }

                    while (new_pos.y >= m_range.y)
                    {
                        new_pos.y -= m_range.y;
                        m_target.y -= m_range.y;
                    }
                }
                else
                {
                    new_pos.y = 0;
                    m_target.y = 0;
                }
                setScrollPos(new_pos);
            }
            else
            {
                // Short steps settle exactly on the wrapped target.
                setScrollPos(m_target);
                m_target = getScrollPos();
            }
        }
    }

    protected override void applyScroll()
    {
        if (m_items == null)
        {
            return;
        }

        updateScrollBar();

        int start_x = m_item_index_x;
        int start_y = m_item_index_y;
        
        int count = 0;
        int i = 0;
        // Walks cells from the first visible column and row until every pooled item is placed.
        // Cells whose index falls past the last entry of a partial row are skipped without using
        // an item.
        while (i < m_items.Length)
        {
            int x = start_x + (count % m_item_show_count_x);
            int y = start_y + (count / m_item_show_count_x);
            int real_x = x % item_count_x;
            int real_y = y % item_count_y;
            int index = item_count_x * real_y + real_x;
            if (index >= item_count)
            {
                ++count;
                continue;
            }

            var item = (DynamicListItem)m_items[i];
            Vector2 pos = Vector3.zero;
            // Cells beyond the grid are drawn one whole range further on. With 5 rows, cell row 6
            // becomes row 1 shifted down by m_range.y, so the first rows reappear after the last.
            while (x >= item_count_x)
            {
                x -= item_count_x;
                pos.x += m_range.x;
            }
            while (y >= item_count_y)
            {
                y -= item_count_y;
                pos.y -= m_range.y;
            }
            pos.x += m_im_w * x;
            pos.y += -(m_im_h * y);

            // Items take cells in pool order rather than being matched by their current index, and
            // none are hidden. The scroll position is added without reversed-list mirroring.
            item.index = item_count_x * y + x;
            item.pos = (Vector3)(pos + m_patting + m_base_pos);
            item.pos = item.pos + getScrollPos();
            item.notifyScroll();
            ++i;
            ++count;
        }
    }

    protected override void createShowItem()
    {
        // Every active DynamicListItem below this object is destroyed; the inactive template is
        // not returned, so it survives. Each one is deactivated first because Destroy takes effect
        // later, and the final GetComponentsInChildren must not collect it.
        m_items = GetComponentsInChildren<DynamicListItem>();

        if (m_items != null)
        {
            for (int i = 0; i < m_items.Length; ++i)
            {
                GameObject obj = m_items[i].gameObject;
                obj.SetActive(false);
                Destroy(obj);
            }
            m_items = null;
        }

        // Visible counts follow the base rule but are not capped by the grid size, since wrapped
        // cells reuse entries; only a minimum of 1 applies.
        if (m_im_w != 0)
        {
            m_item_show_count_x = (int)(m_size.x / m_im_w);
            if (m_size.x > (m_im_w * m_item_show_count_x))
            {
                ++m_item_show_count_x;
            }
            if (isScrollH() == true)
            {
                ++m_item_show_count_x;
            }
        }
        if (m_item_show_count_x < 1)
        {
            m_item_show_count_x = 1;
        }

        if (m_im_h != 0)
        {
            m_item_show_count_y = (int)(m_size.y / m_im_h);
            if (m_size.y > (m_im_h * m_item_show_count_y))
            {
                ++m_item_show_count_y;
            }
            if (isScrollV() == true)
            {
                ++m_item_show_count_y;
            }
        }
        if (m_item_show_count_y < 1)
        {
            m_item_show_count_y = 1;
        }

        m_item_show_count = m_item_show_count_x * m_item_show_count_y;

        // With no entries, no clones are made.
        if (m_item_count == 0)
        {
            m_item_show_count = 0;
        }

        for (int i = 0; i < item_show_count; ++i)
        {
            var obj = Instantiate(m_org_item.gameObject);
            GameObjectMgr.setTransform(ref obj, m_connect_obj.transform);
            obj.gameObject.SetActive(true);
        }
        // The new pool is collected from the active children just created.
        m_items = GetComponentsInChildren<DynamicListItem>();
    }

    /// <summary>
    /// スナップスクロール機構
    /// </summary>
    protected override void snapItem()
    {
        // Uses the same rounding as the base snapItem but has no far-end case; a target outside
        // the range is wrapped later when the scroll runs.
        if (is_snap == false)
        {
            return;
        }

        if (m_is_snaped == true)
        {
            return;
        }

        if (m_item_w == 0 || m_item_h == 0)
        {
            return;
        }

        int x, y;
        var pos = getScrollPos();

        float length_x = -m_target.x;
        x = (int)(length_x / m_im_w);
        if (length_x > -pos.x)
        {
            if (length_x > m_im_w * x)
            {
                ++x;
            }
        }
        else if (length_x == -pos.x)
        {
            if (length_x > m_im_w * x + m_im_w * 0.5f)
            {
                ++x;
            }
        }

        var length_y = m_target.y;
        y = (int)(length_y / m_im_h);
        if (length_y > pos.y)
        {
            if (length_y > m_im_h * y)
            {
                ++y;
            }
        }
        else if (length_y == pos.y)
        {
            if (length_y > (m_im_h * y) + (m_im_h * 0.5f))
            {
                ++y;
            }
        }

        setTarget(new Vector3(-(m_im_w * x), (m_im_h * y), 0f), true);
        m_is_snaped = true;
    }
}
}

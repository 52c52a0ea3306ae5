/*
 * Repositions a fixed pool of picker items over a scrolled grid, keeping each item on the index it
 * already showed where possible. applyScroll clamps the visible window, works out the index and
 * position of each visible cell, moves items that match a cell, and then hands the leftover cells
 * to unmatched items.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui {
namespace gacha {

public class GachaRe_RewardPicker : ui.common.DynamicPicker {
	private class ItemInfo
	{
		public int index;
		public Vector3 pos;

		public ItemInfo(int _index, Vector3 _pos)
		{
			index = _index;
			pos = _pos;
		}
	}

	protected override void applyScroll()
	{
		updateScrollBar();
		int startX = m_item_index_x;
		int startY = m_item_index_y;
		if (startX + m_item_show_count_x > m_item_count_x)
		{
			startX = m_item_count_x - m_item_show_count_x;
		}
		// If the window would still pass the item count, the start falls back to 0.
		if (startX + m_item_show_count_x > m_item_count)
		{
			startX = 0;
		}
		if (startY + m_item_show_count_y > item_count_y)
		{
			startY = item_count_y - m_item_show_count_y;
		}
		if (startY + m_item_show_count_y > m_item_count)
		{
			startY = 0;
		}
		if (m_items == null || m_items.Length <= 0)
		{
			return;
		}
		List<ItemInfo> list = new List<ItemInfo>();
		for (int i = 0; i < m_items.Length; i++)
		{
			int column = startX + i % m_item_show_count_x;
			int row = startY + i / m_item_show_count_x;
			// Cells fill rows of m_item_show_count_x: with startX 2, startY 0, three visible
			// columns and five columns in all, item 4 lands at column 3, row 1, index 8.
			int index = m_item_count_x * row + column;
			Vector2 offset = new Vector2(m_im_w * (float)column, -(m_im_h * (float)row));
			Vector3 pos = offset + m_patting + m_base_pos;
			pos += getScrollPos();
			list.Add(new ItemInfo(index, pos));
		}
		List<ui.common.DynamicPickerItem> unmatchedItems = new List<ui.common.DynamicPickerItem>();
		for (int j = 0; j < m_items.Length; j++)
		{
			ui.common.DynamicPickerItem dynamicPickerItem = (ui.common.DynamicPickerItem)m_items[j];
			ItemInfo itemInfo = null;
			foreach (ItemInfo current in list)
			{
				if (dynamicPickerItem.index == current.index)
				{
					dynamicPickerItem.pos = current.pos;
					dynamicPickerItem.notifyScroll();
					itemInfo = current;
					break;
				}
			}
			// An item already showing a needed index only moves, so its content is kept; the rest
			// are collected for reuse.
			if (itemInfo == null)
			{
				unmatchedItems.Add(dynamicPickerItem);
			}
			else
			{
				list.Remove(itemInfo);
			}
		}
		foreach (ui.common.DynamicPickerItem freeItem in unmatchedItems)
		{
			if (list.Count <= 0)
			{
				break;
			}
			ItemInfo itemInfo2 = list[0];
			// Reused items take the remaining cells in list order, getting the new index before
			// notifyScroll runs.
			freeItem.index = itemInfo2.index;
			freeItem.pos = itemInfo2.pos;
			freeItem.notifyScroll();
			list.Remove(itemInfo2);
		}
	}
}
}
}

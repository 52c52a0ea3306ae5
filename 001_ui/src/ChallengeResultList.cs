/*
 * Lays out a vertical list of result rows whose heights differ from row to row, built on a dynamic
 * list base. createShowItem makes one column of maxShowCount row objects from the template and
 * reuses any rows already made. calcLength adds up the real heights of up to maxShowCount rows to
 * get the content height, the scroll length and the scrollbar range. applyScroll then restacks
 * those rows downward from the first row's y. UpdateList calls calcLength before applyScroll, so
 * the ranges already reflect the current row sizes when the rows are placed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChallengeResultList : ui.common.DynamicList
{
	// 同時に表示する行数(行の高さが行ごとに違うので、表示サイズからは求めない)
	[UnityEngine.SerializeField] protected int maxShowCount = 1;


	public void UpdateList()
	{
		calcLength();
		applyScroll();
	}

	/// <summary>
	/// Only the shortfall is created: with 2 existing rows and maxShowCount 5, crate_cnt is 3. If
	/// more rows exist than needed, crate_cnt is negative, the loop is skipped and the extra rows
	/// are kept.
	/// </summary>
	protected override void createShowItem()
	{
		m_item_show_count_x = 1;
		m_item_show_count_y = maxShowCount;

		m_item_show_count = (m_item_show_count_x * m_item_show_count_y);
		//既に生成済みで数が合っていればそのまま使う
		int crate_cnt = m_item_show_count - (m_items == null ? 0 : m_items.Length);

		//項目を作成
		System.Collections.Generic.List<ui.common.DynamicListItem> item = new System.Collections.Generic.List<ui.common.DynamicListItem>();
		if (m_items != null)
		{
			item.AddRange(m_items as ui.common.DynamicListItem[]);
		}
		for (int i = 0; i < crate_cnt; ++i)
		{
			//コピーを作成
			GameObject itemObj;
			itemObj = UnityEngine.Object.Instantiate(m_org_item.gameObject);
			
			GameObjectMgr.setTransform(ref itemObj, m_connect_obj.transform, true, true);
			item.Add(itemObj.gameObject.GetComponent<ui.common.DynamicListItem>());
		}
		m_items = item.ToArray();
		
		//アクティブにする
		foreach (ui.common.CtrlClipItem li in m_items)
		{
			li.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Restacks the visible rows downward from the first row's y, each step being that row's own
	/// height plus the vertical margin. Rows past min(item_count_y, maxShowCount) keep their
	/// position.
	/// </summary>
	protected override void applyScroll()
	{
		base.applyScroll();
	
		int l = (item_count_y < maxShowCount) ? item_count_y : maxShowCount;

		float yPos = 0;
		if (m_items != null && m_items.Length > 0)
		{
			// Stacking starts wherever the first row now sits. With rows 100 and 150 high, a
			// margin of 10 and a first y of 0, the rows land at 0 and -110, and a third would go
			// to -270.
			yPos = m_items[0].transform.localPosition.y;

			for (int s = 0; s < m_items.Length; ++s)
			{
				if (s < l)
				{
					m_items[s].gameObject.transform.localPosition = new Vector3(m_items[s].gameObject.transform.localPosition.x, yPos, m_items[s].gameObject.transform.localPosition.z);

					yPos -= (m_items[s].size.y + m_margin.y);
				}
			}
		}
	}

	protected override void calcLength()
	{
		int max = (m_item_count_x < maxShowCount) ? m_item_count_x : maxShowCount;
		int num = (item_count_y < maxShowCount) ? item_count_y : maxShowCount;

		if (m_org_item == null)
		{
			return;
		}
		// Padding is the template's offset from the base position, and it is counted on both sides
		// of each range.
		m_patting.Set(
			m_org_item.transform.localPosition.x - m_base_pos.x,
			m_org_item.transform.localPosition.y - m_base_pos.y);

		m_item_w = m_org_item.size.x;
		m_item_h = m_org_item.size.y;

		m_im_w = m_item_w + m_margin.x;
		m_range.x = m_im_w * (m_item_count_x) - m_margin.x + (m_patting.x + m_patting.x);
		m_item_range.x = m_im_w * max - m_margin.x + (m_patting.x + m_patting.x);
		if (m_size.x <= m_item_range.x)	m_length.x = (m_item_range.x - m_size.x);
		else				m_length.x = 0;

		m_im_h = m_item_h + m_margin.y;
		// When items exist, the height is summed from each row's actual size. m_range.y is reset
		// before being summed.
		if (m_items != null)
		{
			m_range.y = 0f;
			m_item_range.y = 0f;
			for (short channelIdx = 0; channelIdx < m_items.Length; channelIdx++)
			{
				if (channelIdx < num)
				{
					// Each counted row adds the margin minus twice the padding, plus its own
					// height. Rows of 100 and 150 with margin 10 and padding 5 give
					// (10-10+100)+(10-10+150) = 250.
					m_range.y += m_margin.y - (m_patting.y + m_patting.y);
					m_range.y += m_items[channelIdx].size.y;

					m_item_range.y += m_margin.y - (m_patting.y + m_patting.y);
					m_item_range.y += m_items[channelIdx].size.y;
				}
			}
		}
		else
		{
			// Without items, every row is assumed to have the template's height.
			m_range.y = m_im_h * (item_count_y) - m_margin.y - (m_patting.y + m_patting.y);
			m_item_range.y = m_im_h * num - m_margin.y - (m_patting.y + m_patting.y);
		}
		if (m_size.y <= m_item_range.y) m_length.y = (m_item_range.y - m_size.y);
		else			 m_length.y = 0;

		if (m_scrollbar != null)
		{
			if (m_scrollbar.isDirH())
			{
				// The range is never smaller than the view size, so a short list still fills one
				// page.
				m_scrollbar.setRange(0f, (m_size.x < m_item_range.x) ? m_item_range.x : m_size.x, false);
				m_scrollbar.setPage(m_size.x, false);
			}
			else if (m_scrollbar.isDirV())
			{
				m_scrollbar.setRange(0f, (m_size.y < m_item_range.y) ? m_item_range.y : m_size.y, false);
				m_scrollbar.setPage(m_size.y, false);
			}

			// The scrollbar is hidden when its whole range is 0.
			m_scrollbar.gameObject.SetActive(m_scrollbar.whole > 0f);
		}
	}

}

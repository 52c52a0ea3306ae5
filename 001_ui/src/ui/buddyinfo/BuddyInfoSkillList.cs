/*
 * Sizes and stacks BuddyInfoList's burst skill rows. createShowItem keeps one column with a row
 * per item and clones the template for missing rows. applyScroll restacks the rows top-down from
 * the first row's y, and calcLength sums row heights for the vertical range and scrollbar.
 * UpdateList runs calcLength and then applyScroll, and getTotalHeight gives the caller the list's
 * height for its section size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.buddyinfo
{
	/// <summary>
	/// Vertical skill list whose rows may differ in height; heights come from each item's size.y
	/// rather than a fixed row size.
	/// </summary>
	public class BuddyInfoSkillList : ui.common.DynamicList
	{
		/// <summary>
		/// Sums every item, including any beyond the restacked count.
		/// </summary>
		public	float	getTotalHeight()
		{
			float totalHeight = 0f;
			foreach (var current in this.m_items) {
				totalHeight += current.size.y;
			}
			return totalHeight;
		}

		public	void	UpdateList()
		{
			this.calcLength();
			this.applyScroll();
		}

		/// <summary>
		/// Grows the item array to m_item_count by cloning m_org_item under m_connect_obj. A
		/// smaller count removes no existing items, since missingCount is then negative and the
		/// loop does nothing. All items end up active.
		/// </summary>
		protected override	void createShowItem()
		{
			this.m_item_show_count_x	= 1;
			this.m_item_show_count_y	= m_item_count;
			this.m_item_show_count 	= m_item_count;
			int missingCount = this.m_item_show_count - ((this.m_items == null) ? 0 : this.m_items.Length);
			List<ui.common.DynamicListItem> list = new List<ui.common.DynamicListItem>();
			if (this.m_items != null)
			{
				list.AddRange(this.m_items as ui.common.DynamicListItem[]);
			}
			for (int i = 0; i < missingCount; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(this.m_org_item.gameObject) as GameObject;
				GameObjectMgr.setTransform(ref gameObject, this.m_connect_obj.transform, true, true);
				list.Add(gameObject.gameObject.GetComponent<ui.common.DynamicListItem>());
			}
			this.m_items = list.ToArray();
			foreach (var current in this.m_items)
			{
				current.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Example: rows of 80 and 120 starting at y 0 end up at 0 and -80, each row sitting
		/// directly below the previous one.
		/// </summary>
		protected override void applyScroll()
		{
			base.applyScroll();
			// Only the first min(itemRealCount, m_item_count) items are restacked; the rest keep
			// their positions.
			int stackCount = (this.item_count_y < this.m_item_count) ? this.item_count_y : this.m_item_count;
			float ypos = 0f;
			if (this.m_items != null && this.m_items.Length > 0) {
				ui.common.CtrlClipItem[] items = this.m_items;
				ypos = items[0].transform.localPosition.y; 
				for (int i = 0; i < this.m_items.Length; i++)
				{
					if (i < stackCount) {
						ui.common.CtrlClipItem ctrlClipItem = this.m_items[i];
						ctrlClipItem.gameObject.transform.localPosition = new Vector3(ctrlClipItem.gameObject.transform.localPosition.x, ypos, ctrlClipItem.gameObject.transform.localPosition.z);
						ypos -= ctrlClipItem.size.y;
					}
				}
			}
		}

		protected override void calcLength()
		{
			// Counts are clamped to m_item_count; a missing template then returns without touching
			// any range.
			int shownColumns = (this.m_item_count_x < this.m_item_count) ? this.m_item_count_x : this.m_item_count;
			int shownRows = (this.item_count_y < this.m_item_count) ? this.item_count_y : this.m_item_count;
			if (this.m_org_item == null)
			{
				return;
			}
			this.m_patting.Set(this.m_org_item.transform.localPosition.x - this.m_base_pos.x, this.m_org_item.transform.localPosition.y - this.m_base_pos.y);
			this.m_item_w = this.m_org_item.size.x;
			this.m_item_h = this.m_org_item.size.y;
			this.m_im_w = this.m_item_w + this.m_margin.x;
			this.m_range.x = this.m_im_w * (float)this.m_item_count_x + -this.m_margin.x + (this.m_patting.x + this.m_patting.x);
			this.m_item_range.x = this.m_im_w * (float)shownColumns + -this.m_margin.x + (this.m_patting.x + this.m_patting.x);
			if (this.m_size.x <= this.m_item_range.x)
			{
				this.m_length.x = this.m_item_range.x - this.m_size.x;
			}
			else
			{
				this.m_length.x = 0f;
			}
			this.m_im_h = this.m_item_h + this.m_margin.y;
			// With items, the vertical range is the summed heights of the first shownRows items
			// minus the margin and twice the padding. Without items, it falls back to the template
			// height times the row count.
			if (this.m_items != null) {
				this.m_range.y = -this.m_margin.y + -(this.m_patting.y + this.m_patting.y);
				this.m_item_range.y = -this.m_margin.y + -(this.m_patting.y + this.m_patting.y);
				for (int i = 0; i < this.m_items.Length; i++)
				{
					if (i < shownRows) {
						this.m_range.y += this.m_items[i].size.y;
						this.m_item_range.y += this.m_items[i].size.y;
					}
				}
			} else {
				this.m_range.y = this.m_im_h * (float)this.item_count_y + -this.m_margin.y + -(this.m_patting.y + this.m_patting.y);
				this.m_item_range.y = this.m_im_h * (float)shownRows + -this.m_margin.y + -(this.m_patting.y + this.m_patting.y);
			}
			// m_length is how far the content exceeds the view, or 0 when it fits; the scrollbar
			// is shown only when its length is positive.
			if (this.m_size.y <= this.m_item_range.y)
			{
				this.m_length.y = this.m_item_range.y - this.m_size.y;
			}
			else
			{
				this.m_length.y = 0f;
			}
			if (this.m_scrollbar != null)
			{
				if (this.m_scrollbar.isDirH()) {
					// The scrollbar range is the larger of content and view, with the view as one
					// page.
					this.m_scrollbar.setRange(0f, (this.m_item_range.x > this.m_size.x) ? this.m_item_range.x : this.m_size.x, false);
					this.m_scrollbar.setPage(this.m_size.x, false);
				} else {
					if (this.m_scrollbar.isDirV()) {
						this.m_scrollbar.setRange(0f, (this.m_item_range.y > this.m_size.y) ? this.m_item_range.y : this.m_size.y, false);
						this.m_scrollbar.setPage(this.m_size.y, false);
					}
				}
				this.m_scrollbar.gameObject.SetActive(this.m_scrollbar.length > 0f && true);
			}
		}
	}
}

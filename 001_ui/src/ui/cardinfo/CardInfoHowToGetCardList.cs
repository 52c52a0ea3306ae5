/*
 * Lays out how-to-get list items in one column whose rows may differ in height. createShowItem
 * makes one live item per entry, and calcLength sums the shown items' heights to size the scroll
 * range and scrollbar. applyScroll stacks the items downward from the first one's position, and
 * UpdateList runs calcLength and then applyScroll. onClick raycasts the touch start point to find
 * the tapped button and notifies each item whether it was the one hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.cardinfo
{
	//-----------------------------------------------------------------------
	/** 「どこで交換できる？」ボタンリスト
	 */
	//-----------------------------------------------------------------------
	public class CardInfoHowToGetCardList : ui.common.DynamicList
	{

		//-------------------------------------------------------------
		/** リストを更新 */
		//-------------------------------------------------------------
		public void UpdateList()
		{
			calcLength();
			applyScroll();
		}
		//-------------------------------------------------------------
		/** アイテムを検索 */
		//-------------------------------------------------------------
		protected virtual CardInfoHowToGetCardButtonListItem findItem(Vector3 span)
		{
			if (m_items == null) return null;

			if (m_items.Length <= 0) return null;

			CardInfoHowToGetCardButtonListItem result_item = null;

			RaycastHit hit_info = new RaycastHit();

			// The list's own box collider is switched off during the raycast so the hit can reach
			// the items behind it, then restored to its earlier state.
			bool save_collider_enable = m_boxcollider.enabled;

			m_boxcollider.enabled = false;

			if (UICamera.Raycast(span, ref hit_info))
				result_item = hit_info.collider.gameObject.GetComponentInParent<CardInfoHowToGetCardButtonListItem>();

			m_boxcollider.enabled = save_collider_enable;

			return result_item;
		}

		//-------------------------------------------------------------
		/** クリックしたアイテムを通知 */
		//-------------------------------------------------------------
		public override void onClick()
		{
			// A touch that has moved out of the click rectangle while the list can scroll counts
			// as a drag and is ignored.
			if (!TSingleton<InputMgr>.instance.isInClickRect() && m_scroll != SCROLL.NONE) return;

			Vector3 span = TSingleton<InputMgr>.instance.getOrgPosForFingerID(UICamera.currentTouchID);

			CardInfoHowToGetCardButtonListItem hit_item = findItem(span);

			if (hit_item != null)
			{
				hit_item.notifyClick( true );

				for (int ii = 0; ii < m_items.Length; ++ii)
				{
					if (m_items[ii] != hit_item)
					{
						m_items[ii].notifyClick( false );
					}
				}
			}
		}
		//---------------
		/** アイテムの表示数を生成する */
		//---------------
		protected override void createShowItem()
		{
			// Every entry gets its own item in a single column, with no reuse of rows while
			// scrolling.
			m_item_show_count_x = 1;
			m_item_show_count_y = m_item_count;
			m_item_show_count = m_item_count;

			// Only the shortfall is cloned: five entries with three existing items create two
			// clones; surplus items are kept, and the loop does not run.
			int create_count = m_item_show_count - ((m_items != null) ? m_items.Length : 0);

			List<ui.common.DynamicListItem> list = new List<ui.common.DynamicListItem>();

			if (m_items != null)
				list.AddRange(m_items as ui.common.DynamicListItem[]);

			for (int ii = 0; ii < create_count; ++ii)
			{
				GameObject clone_obj = GameObject.Instantiate(m_org_item.gameObject);

				GameObjectMgr.setTransform(ref clone_obj, m_connect_obj.transform);

				list.Add(clone_obj.gameObject.GetComponent<ui.common.DynamicListItem>());
			}

			m_items = list.ToArray();

			foreach (var item in m_items)
			{
				item.gameObject.SetActive(true);
			}
		}

		//-------------------------------------------------------
		/** スクロールを適用 */
		//-------------------------------------------------------
		protected override void applyScroll(){
			base.applyScroll();

			int item_count = Mathf.Min( item_count_y, m_item_count);
			{
				float offset_y = 0.0f;

				if (m_items != null && m_items.Length > 0){
					// The first item's current y is the anchor. Example: heights 120 and 80 from y
					// 0 place the second item at -120 and a third at -200.
					offset_y = m_items[ 0].transform.localPosition.y;

					for (int ii = 0; ii < m_items.Length; ii++){
						
						if( ii < item_count){
						    m_items[ii].gameObject.transform.localPosition = new Vector3(
						        m_items[ii].gameObject.transform.localPosition.x,
						        offset_y,
						        m_items[ii].gameObject.transform.localPosition.z
						    );
						    offset_y -= m_items[ii].size.y;
						}
					}
				}
			}
		}
		
		protected override void calcLength()
		{
			int draw_item_total_count = Mathf.Min( this.item_count_y, this.m_item_count);		// 表示しているアイテム数
			int draw_item_model_count = Mathf.Min( this.m_item_count_x, this.m_item_count);			// こっちは Itemのコンポーネント数に依存
			if (this.m_org_item == null) return;
			
			// m_patting is the template's offset from the list's base position; it counts twice in
			// each range, added along x and subtracted along y.
			m_patting.Set( this.m_org_item.transform.localPosition.x - m_base_pos.x, this.m_org_item.transform.localPosition.y - m_base_pos.y);

			m_item_w = m_org_item.size.x;
			m_item_h = m_org_item.size.y;
			
			m_im_w = m_item_w + m_margin.x;
			m_range.x = ((m_im_w * this.m_item_count_x) + -m_margin.x + (m_patting.x + m_patting.x));
			m_item_range.x =( (m_im_w * draw_item_model_count) + -m_margin.x + (m_patting.x + m_patting.x));
			
			if (m_size.x <= m_item_range.x){
				m_length.x = m_item_range.x - m_size.x;
			}
			else{
				m_length.x = 0.0f;
			}
			
			m_im_h = m_item_h + m_margin.y;
			if( this.m_items != null)
			{
				// With live items, the height is the sum of the shown items' own heights: margin
				// 10, m_patting 5 and heights 100 and 150 give 250 - 10 - 10 = 230.
				this.m_range.y = -m_margin.y - (m_patting.y + m_patting.y);
				this.m_item_range.y = -m_margin.y - (m_patting.y + m_patting.y);
				
				for(int ii = 0; ii < this.m_items.Length; ++ii )
				{
					if( ii < draw_item_total_count)
					{
						this.m_range.y		+= m_items[ ii].size.y;
						this.m_item_range.y += m_items[ ii].size.y;
					}
				}
			}
			else
			{
				// With no items, every row is taken to be the template height plus margin.
				this.m_range.y		= m_im_h * this.item_count_y - m_margin.y - (m_patting.y + m_patting.y);
				this.m_item_range.y = m_im_h * draw_item_total_count - m_margin.y - (m_patting.y + m_patting.y);
			}
			
			// The scroll length is how far the content exceeds the view, or zero when it fits.
			if (m_size.y <= m_item_range.y){
				m_length.y = m_item_range.y - m_size.y;
			}
			else{
				m_length.y = 0.0f;
			}
			
			if (m_scrollbar != null){
				if (m_scrollbar.isDirH()){
					m_scrollbar.setRange(0.0f, (m_item_range.x > m_size.x) ? m_item_range.x : m_size.x);
					m_scrollbar.setPage(m_size.x);
				}
				else if (m_scrollbar.isDirV()){
					m_scrollbar.setRange(0.0f, (m_item_range.y > m_size.y) ? m_item_range.y : m_size.y);
					m_scrollbar.setPage(m_size.y);
				}
				
				// The scrollbar is shown only when its length is positive.
				m_scrollbar.gameObject.SetActive(m_scrollbar.length > 0.0f);
			}
		}


	}// class CardInfoHowToGetCardList
}; // ui.cardinfo

/*
 * Scrolls a grid of reused list items. applyScroll clamps the first visible column and row so the
 * visible window stays inside the grid, then computes the data index and local position of each
 * visible slot. Items that already show one of those indices are only moved. The remaining items
 * take the remaining slots in order, and each moved item is notified through notifyScroll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.common {
	public class Present_DynamicList : DynamicPicker {
		private class ItemInfo {
			public int index;
			public Vector3 pos;
			public ItemInfo( int _idx, Vector3 _pos ) { index = _idx; pos = _pos; }
		}

		protected override void applyScroll() {
			updateScrollBar();

			int item_idx_x = m_item_index_x;
			int item_idx_y = m_item_index_y;
			// Clamping example: with 5 columns, 3 visible and a start of 4, the start becomes 2;
			// if there are fewer items than visible slots, the next check resets it to 0.
			if( item_idx_x + m_item_show_count_x > m_item_count_x ) {
				item_idx_x = m_item_count_x - m_item_show_count_x;
			}

			if( item_idx_x + m_item_show_count_x > m_item_count ) {
				item_idx_x = 0;
			}

			if( item_idx_y + m_item_show_count_y > item_count_y ) {
				item_idx_y = item_count_y - m_item_show_count_y;
			}

			if( item_idx_y + m_item_show_count_y > m_item_count ) {
				item_idx_y = 0;
			}

			if( m_items != null && m_items.Length > 0 ) {
				List<ItemInfo> exist_item_infos = new List<ItemInfo>();
                for( int i=0; i<m_items.Length; ++i ) {
                    // Slot i is filled row by row: with 2 visible columns, a grid 3 wide and a
                    // start at (0,1), slot 3 gives x 1, y 2 and index 3*2+1 = 7.
                    int x = item_idx_x + (i % m_item_show_count_x);
                    int y = item_idx_y + (i / m_item_show_count_x);
					int idx = m_item_count_x * y + x;
                    Vector2 pos = new Vector2(
						m_im_w * x,
						-( m_im_h * y )
						);
                    // Rows go downward, so y is negated; the padding, base position and current
                    // scroll offset are added on top.
                    Vector3 local_pos = pos + m_patting + m_base_pos;
					local_pos += getScrollPos();
					
					exist_item_infos.Add( new ItemInfo( idx, local_pos ) );
                }


                List<DynamicPickerItem> empty_items = new List<DynamicPickerItem>();

				for( int i=0; i<m_items.Length; ++i ) {
					DynamicPickerItem item_info = (DynamicPickerItem)m_items[ i ];
					ItemInfo finded_index = null;

					foreach( ItemInfo info in exist_item_infos ) {
						// An item already showing a visible index keeps its index and only moves,
						// and the matched slot is removed so that no two items take it.
						if( item_info.index == info.index ) {
							item_info.pos = info.pos;
							item_info.notifyScroll();
							finded_index = info;
							break;
						}
					}

					if( finded_index != null ) {
						exist_item_infos.Remove( finded_index );
					}
					else {
						empty_items.Add( item_info );
					}
				}

				// Unmatched items take the remaining slots in order; items left over once the
				// slots run out keep their old index and position.
				foreach( DynamicPickerItem item in empty_items ) {
					if( exist_item_infos.Count <= 0 ) {
						break;
					}
					ItemInfo exist_item = exist_item_infos[ 0 ];

					item.index = exist_item.index;
					item.pos = exist_item.pos;

					item.notifyScroll();
					exist_item_infos.Remove( exist_item );
				}
			}
		}
	}
}

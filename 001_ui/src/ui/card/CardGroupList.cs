/*
 * Scrolling list of group buttons, laid out in wrapped rows of items with varying widths.
 * _initialize hides the child template item, and createShowItem clones it, growing or shrinking
 * m_items to m_item_count and refreshing each item. applyScroll places the items left to right and
 * counts rows in m_line_count. calcLength then turns that row count into content height, scroll
 * length and scrollbar range, which is why setItemCount runs them in that order. updateItems,
 * setItemCount and the two-argument setItemIndex initialize the list on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;
namespace ui.card {
    public class CardGroupList : ui.common.CtrlClip {

       [SerializeField] protected Vector2 m_margin;


        protected CardGroupListItem m_org_item;
        protected int m_item_count = 0;
        protected int m_line_count = 0;


        //---------------------------------.
        protected override bool _initialize() {
            m_org_item = GetComponentInChildren< CardGroupListItem >();
            if( m_org_item == null ) {
                Dbg.LogWarning( "DynamicList::initialize : not found! org_item" );
                return false;
            }
            m_org_item.gameObject.SetActive( false );

            if( !base._initialize() ) {
                return false;
            }

            // With an AtlasSettings parent, item creation waits for the setAtlas callback. If the
            // list is initialized by then, the callback runs a full setItemCount with the stored
            // count; otherwise it runs only createShowItem. Without such a parent, items are
            // created at once.
            ui.common.AtlasSettings settings = NGUITools.FindInParents< ui.common.AtlasSettings >( base.gameObject );
            if( settings != null ) {
                settings.setAtlas( delegate {
                    if( this.m_initialized ) {
                        setItemCount( m_item_count );
                    }else {
                        createShowItem();
                    }
                } );
                settings = null;

            } else {
                createShowItem();
            }

            return true;
        }


        //---------------------------------.
        public void updateItems() {
            if( !m_initialized ) {
                initialize();
            }

            for( int i=0; i<m_items.Length; i++ ) {
                m_items[i].update();
            }
        }


        public void setItemIndex( int item, bool slide ) {
            if( !m_initialized ) {
                initialize();
            }

            if( m_items == null || m_items.Length <= item ) {
                return;
            }

            // The target is the item's own local position. With slide false, updateScroll runs
            // immediately with m_is_skip raised, and the flag is lowered again right after.
            setTarget( m_items[item].transform.localPosition, true );
            if( !slide ) {
                m_is_skip = true;
                updateScroll();
                m_is_skip = false;
            }
        }


        public void setItemCount( int count ) {
            if( !m_initialized ) {
                initialize();
            }

            m_item_count = count;
            // A negative count is clamped to zero, which destroys every clone.
            if( m_item_count < 0 ) {
                m_item_count = 0;
            }

            createShowItem();

            // applyScroll must run first, because calcLength reads the m_line_count it sets.
            applyScroll();
            calcLength();
        }


        /// <summary>
        /// Unlike the two-argument overload, this neither initializes the list nor calls
        /// updateScroll; it only sets the target.
        /// </summary>
        public void setItemIndex( int item_index ) {
            if( m_items == null || m_items.Length <= item_index ) {
                return;
            }

            setTarget( m_items[item_index].transform.localPosition, true );
        }


        public Vector3 getListScrollPos() {
            Vector3 ret = getScrollPos();
            // Each scrolling axis is measured from the other end: with m_length.y 300 and a scroll
            // y of 100, the result is 200.
            if( m_scrollbar != null ) {
                if( m_scrollbar.isDirH() ) {
                    ret.x = m_length.x - ret.x;
                }
                if( m_scrollbar.isDirV() ) {
                    ret.y = m_length.y - ret.y;
                }
            }

            return ret;
        }



        //---------------------------------.
        protected override void updateTarget() {
            // While the scrollbar thumb is held, the target is left alone.
            if( m_scrollbar != null && m_scrollbar.thumb != null && m_scrollbar.thumb.IsPress ) {
                return;
            }

            if( isScroll() ) {
                if( m_is_press ) {
                    updateTargetPress();
                } else {
                    setTarget( m_target, true );
                }
            }
        }


        protected override void applyScroll() {
            updateScrollBar();

            float max_width = m_size.x;

            m_line_count = 1;

            int item_count = 0;
            float add_num = 0.0f;
            float now_width = 0;
            float now_height = m_org_item.transform.localPosition.y;
            foreach( CtrlClipItem item in m_items ) {
                Vector3 target = item.transform.localPosition;
                Vector2 size = item.size;

                // A new row starts when the next item would run past m_size.x, but never for the
                // first item of a row, so an item wider than the view still gets a row to itself.
                // Example: a width of 500, items 200 wide and margin.x 10 give centres at x 100,
                // then 310. For the third item, 420 + 200 is more than 500, so it wraps to x 100
                // one row lower. The drop is the current item's height plus m_margin.y.
                if( max_width < (add_num + size.x) && item_count > 0 ) {
                    add_num = 0;
                    now_height -= (size.y + m_margin.y);
                    item_count = 0;

                    ++m_line_count;
                }

                now_width = add_num + (size.x / 2f);
                target.x = now_width;
                target.y = now_height;
                add_num += (size.x + m_margin.x);
                item.transform.localPosition = target;

                ++item_count;
            }
        }


        protected override void calcLength() {
            float line_width = m_size.x;
            float line_height = m_org_item.size.y;
            m_item_range.x = line_width;
            // Rows are measured with the template's height, not each item's: height 60, margin.y
            // 10 and two rows give 2*70-10 = 130.
            m_item_range.y = ((line_height + m_margin.y) * m_line_count) - m_margin.y;

            // m_item_range.x equals m_size.x, so the horizontal range is the view width and the
            // horizontal length is zero.
            if( m_size.x <= m_item_range.x ) {
                m_range.x = m_item_range.x;
                m_length.x = m_item_range.x - m_size.x;
            } else {
                m_range.x = m_size.x;
                m_length.x = 0.0f;
            }

            // Content taller than the view can scroll by the difference. Shorter content uses the
            // view height and cannot scroll.
            if( m_size.y <= m_item_range.y ) {
                m_range.y = m_item_range.y;
                m_length.y = m_item_range.y - m_size.y;
            } else {
                m_range.y = m_size.y;
                m_length.y = 0.0f;
            }


            if( m_scrollbar != null ) {
                if( m_scrollbar.isDirH() ) {
                    m_scrollbar.setRange( 0, (m_item_range.x > m_size.x) ? m_item_range.x : m_size.x, false );
                    m_scrollbar.setPage( m_size.x, false );
                } else if( m_scrollbar.isDirV() ) {
                    m_scrollbar.setRange( 0, (m_item_range.y > m_size.y) ? m_item_range.y : m_size.y, false );
                    m_scrollbar.setPage( m_size.y, false );
                }

                m_scrollbar.gameObject.SetActive( (!(m_scrollbar.whole <= 0)) ? true : false );
            }
        }


        protected virtual void createShowItem() {
            int start = (m_items == null) ? 0 : m_items.Length;
            // A positive remain adds clones, a negative one destroys surplus items from the end,
            // and zero keeps the set. For example, 5 items and a count of 3 destroy indices 4 and
            // 3.
            int remain = m_item_count - start;

            List<CardGroupListItem> add_item_list = new List<CardGroupListItem>();
            if( m_items != null && m_items.Length > 0 ) {
                List<CtrlClipItem> item_list = new List<CtrlClipItem>();
                item_list.AddRange( m_items );
                // Existing items are carried over; an item that is not a CardGroupListItem becomes
                // null here.
                add_item_list.AddRange( item_list.ConvertAll< CardGroupListItem >( delegate ( CtrlClipItem item ) { return item as CardGroupListItem; } ) );
            }

            if( remain != 0 ) {
                if( remain > 0 ) {
                    for( int i = 0; i < remain; ++i ) {
                        GameObject now_item_obj = Object.Instantiate( m_org_item.gameObject ) as GameObject;

                        GameObjectMgr.setTransform( ref now_item_obj, m_connect_obj.transform, true, true );

                        CardGroupListItem item = now_item_obj.gameObject.GetComponent< CardGroupListItem >();
                        item.index = start + i;
                        item.gameObject.SetActive( true );

                        add_item_list.Add( item );
                    }
                } else if( remain < 0 ) {
                    if( m_items != null && m_items.Length > 0 ) {
                        for( int i = add_item_list.Count -1 ; i >= m_item_count; --i ) {
                            Object.Destroy( add_item_list[i].gameObject );
                            add_item_list.RemoveAt( i );
                        }
                    }
                }
            }

            if( add_item_list.Count > 0 ) {
                // Kept and new items alike are refreshed so they show the current data.
                foreach( CardGroupListItem item in add_item_list ) {
                    item.update();
                }
            }

            m_items = add_item_list.ToArray();
        }
    }
}

//#define DEBUG_LOG
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui.common
{
    /// <summary>
    /// public class RingList
    /// </summary>
    public class RingList : DynamicList
    {
	    /// <summary>
	    /// イベント用などに渡すアイテムインデックスを返すデリゲート
	    /// </summary>
	    /// <param name="a_index">アイテムのインデックス</param>
	    public delegate void notifyRingListEventFunc( int a_index );

	    /// <summary>
	    /// Distance from an end that the ring list counts as its edge.
	    /// </summary>
	    [SerializeField]	protected float m_edge;	///< 端扱いになる距離

        // protected 
        protected Vector2 m_edge_val = Vector2.zero;								///< 端計算用のスクロールバー位置
        protected Vector3 m_min_center = Vector3.zero;								///< 中心になる最小のポジション
        protected Vector3 m_max_center = Vector3.zero;								///< 中心になる最大のポジション

        protected notifyRingListEventFunc m_ring_ev_func;							///< イベント登録用
        protected bool m_move_scroll;												///< ドラッグ中の向きを記録するフラグ
    }

    /// <summary>
    /// public class VariableList
    /// </summary>
    public class VariableList : CtrlClip
    {
        [SerializeField]	protected Vector2 m_base_pos;		///< 座標ベース位置
        /// <summary>
        /// Only the y margin is used: it is the vertical gap between stacked items in createItem.
        /// </summary>
        [SerializeField]	protected Vector2 m_margin;			///< マージン
        /// <summary>
        /// Target item count; both setItemCount and _initialize reset negative values to zero.
        /// </summary>
        [SerializeField]	protected int m_item_count;			///< アイテム数
        /// <summary>
        /// Template found among the children in _initialize; it is hidden and cloned for each item.
        /// </summary>
        protected VariableListItem m_org_item;					///< 複製元アイテム
        /// <summary>
        /// Set once the atlas callback has run, or at once when no AtlasSettings parent exists.
        /// Until then updateItems and setItemCount stop before touching any items.
        /// </summary>
        protected bool m_is_load_atlas;				///< アトラス読み込み完了フラグ

	    public int count       { get{ return m_item_count; } }

        /// <summary>
        /// アイテムの更新を行います。
        /// </summary>
        public void updateItems()
        {
            // Initialization is lazy, so callers may use the list before it has been set up.
            if( !m_initialized )
            {
                initialize();
            }

            // Items are left alone until the atlas is ready, because m_items may not be built yet.
            if( !m_is_load_atlas )
            {
                return;
            }

            for( int i = 0; i < m_items.Length; ++i )
            {
                m_items [i].update();
            }
        }

        /// <summary>
        /// アイテム数のセット.
        /// </summary>
        /// <param name="a_item_count">項目数</param>
        public void setItemCount( int a_item_count )
        {
            setItemCount( a_item_count, false );
        }

        /// <summary>
        /// アイテム数のセット.
        /// </summary>
        /// <param name="a_item_count">項目数</param>
        public void setItemCount( int a_item_count, bool a_force )
        {
            if( !m_initialized )
            {
                initialize();
            }

            // An unchanged count is skipped unless forced; the atlas callback forces a rebuild
            // with the stored count.
            if( !a_force && a_item_count == count )
            {
                return;
            }

            m_item_count = a_item_count;
            if( m_item_count < 0 )
            {
                m_item_count = 0;
            }

            // The count is stored even when the atlas is not ready, so the atlas callback later
            // builds that many items.
            if( !m_is_load_atlas )
            {
                return;
            }

            createItem();
            // applyScroll runs after createItem so the new items and lengths receive the current
            // scroll.
            applyScroll ();
        }

        /// <summary>
        /// スクロール回復
        /// </summary>
        public virtual void initScrollPos()
        {
            if( !m_initialized )
            {
                initialize();
            }

            // スクロール中心に戻す
            setTarget( Vector3.zero, true );

            // スクロールバー上昇
            m_is_skip = true;
            // m_is_skip is set for this single updateScroll pass only. In the runScroll shown in
            // MultiItemList, that flag makes the position jump to the target.
            updateScroll();
            m_is_skip = false;
        }

        /// <summary>
        /// アイテム長を更新して画面内に作り直す
        /// </summary>
        public virtual void UpdateListItemLength()
        {
            // Rebuilds, restacks and remeasures the items for the current count without calling
            // applyScroll.
            createItem();
        }

        /// <summary>
        /// initializeの内部処理.
        /// </summary>
        protected override bool _initialize()
        {
            // アイテム数が異常である場合は強制補正する
            if( count < 0 )
            {
                // A negative serialized count is reset to zero before any items are built.
                m_item_count = 0;
            }

            // 複製用の元アイテムを検索。
            m_org_item = GetComponentInChildren<VariableListItem>();
            // Without a template no items can be built, so initialization fails before base setup
            // runs.
            if( m_org_item == null )
            {
                Dbg.LogWarning( "VariableList::initialize : not found! org_item" );
                return false;
            }

            // オリジナルは非表示
            m_org_item.gameObject.SetActive( false );

            if( !base._initialize() )
            {
                return false;
            }

            AtlasSettings atlas_set = NGUITools.FindInParents<AtlasSettings>( gameObject );
            if( atlas_set != null )
            {
                // The callback runs its body only once, guarded by m_is_load_atlas. If
                // initialization has finished by then, it rebuilds through a forced setItemCount;
                // otherwise it only builds the items.
                atlas_set.setAtlas(delegate()
                    {
                        if( m_is_load_atlas )
                        {
                            return;
                        }

                        m_is_load_atlas = true;

                        if( m_initialized )
                        {
                            // 既に初期化が完了している場合は再表示
                            setItemCount( m_item_count, true );
                        }
                        else
                        {
                            createItem();
                        }
                    }
                    );
                atlas_set = null;
            }
            else
            {
                // Without an AtlasSettings parent there is nothing to wait for, so items are built
                // right away.
                m_is_load_atlas = true;

                createItem();
            }

            return true;
        }

        /// <summary>
        /// 見たい方向を決定します.
        /// </summary>
        protected override void updateTarget()
        {
            // スクロールバーを直接ドラッグされてる時は処理を止める
            if( m_scrollbar != null && m_scrollbar.thumb != null )
            {
                if( m_scrollbar.thumb.IsPress )
                {
                    return;
                }
            }

            // スクロール範囲があるか調べる
            if( isScroll() )
            {
                // 押しているかどうか
                if( m_is_press )
                {
                    updateTargetPress();
                }
                else
                {
                    // No snapping here: on release, the current target is simply passed back
                    // through setTarget.
                    setTarget( m_target, true );
                }
            }
        }

        /// <summary>
        /// コンテンツ量、表示量、最大最小位置の計算.
        /// </summary>
        protected override void calcLength()
        {
            // Nothing can be measured before createItem has built the array.
            if( m_items == null )
            {
                return;
            }

            m_item_range = Vector2.zero;
            for( int i = 0; i < m_items.Length; ++i )
            {
                // The extent is the farthest right edge and lowest bottom edge over all items,
                // with y negated because items stack downward. Example: an item at y -120 with
                // height 40 reaches 160.
                VariableListItem item = m_items[ i ] as VariableListItem;
                float size_x = item.transform.localPosition.x + item.size.x;
                if( size_x > m_item_range.x ) { m_item_range.x = size_x; }
                float size_y = -item.transform.localPosition.y + item.size.y;
                if( size_y > m_item_range.y ) { m_item_range.y = size_y; }
            }
            // Extents are made relative to m_base_pos, with y subtracted as negated. Example: a
            // base at y -20 turns an extent of 160 into 140.
            m_item_range.x -= m_base_pos.x;
            m_item_range.y -= -m_base_pos.y;

            // The scroll length is computed from m_item_range against m_size; when the clip
            // range does not exceed the panel range, the length is 0.
            if( m_size.x <= m_item_range.x )
            {
                m_range.x = m_item_range.x;
                // Example: a visible height of 300 with content of 450 gives a range of 450 and a
                // scroll length of 150.
                m_length.x = m_item_range.x - m_size.x;
            }
            else
            {
                m_range.x = m_size.x;
                m_length.x = 0.0f;
            }

            if( m_size.y <= m_item_range.y )
            {
                m_range.y = m_item_range.y;
                m_length.y = m_item_range.y - m_size.y;
            }
            else
            {
                m_range.y = m_size.y;
                m_length.y = 0.0f;
            }

            // スクロールバーの設定
            if( m_scrollbar != null )
            {
                if( m_scrollbar.isDirH() )
                {
                    // The bar spans the whole content in its direction, with a page equal to the
                    // visible size.
                    m_scrollbar.setRange( 0.0f, m_range.x );
                    m_scrollbar.setPage( m_size.x );
                }
                else if( m_scrollbar.isDirV() )
                {
                    m_scrollbar.setRange( 0.0f, m_range.y );
                    m_scrollbar.setPage( m_size.y );
                }

                // スクロールバー使用
                m_scrollbar.gameObject.SetActive( (m_scrollbar.length > 0.0f) && true );
            }
        }

        /// <summary>
        /// アイテム生成
        /// </summary>
        protected virtual void createItem()
        {
            // Existing items are reused. Surplus ones are destroyed from the end and missing ones
            // are cloned from the template, so the kept items keep their order and index.
            List<VariableListItem> list = new List<VariableListItem>();
            if( m_items != null )
            {
                list.AddRange( m_items as VariableListItem[] );
            }

            // 不足水増し余剰剪定
            while( count < list.Count )
            {
                int idx = list.Count - 1;
                GameObject g = list[ idx ].gameObject;
                g.SetActive( false );
                // Deactivated first because Unity's Destroy only takes effect later in the frame,
                // while SetActive hides the item at once.
                Destroy( g );
                list.RemoveAt( idx );
            }

            for( int i = list.Count; i < count; ++i )
            {
                GameObject g = GameObject.Instantiate( m_org_item.gameObject ) as GameObject;
                VariableListItem item = g.gameObject.GetComponent<VariableListItem>();
                GameObjectMgr.setTransform( ref g, m_connect_obj.transform );
                g.gameObject.SetActive( true );
                list.Add( item );
                // Only new clones get initialize with their index. Kept items retain theirs, which
                // still matches their slot because removal is from the end.
                item.initialize( i );
                item.update ();
            }
            m_items = list.ToArray();

            // 高さ補正
            float ix = m_org_item.transform.localPosition.x;
            float iy = m_org_item.transform.localPosition.y;
            int ie = 0;
            while( ie < m_items.Length )
            {
                VariableListItem item = m_items[ ie ] as VariableListItem;
                item.transform.localPosition = new Vector3( ix, iy );
                ++ie;
                if( ie >= m_items.Length )	{ break; }
                iy += - (float)( item.size.y + m_margin.y );
            }

            // コンテンツ量、表示量、最大最小位置の計算
            calcLength();
        }
    }

    /// <summary>
    /// public class VariableListItem
    /// </summary>
    public class VariableListItem : CtrlClipItem
    {
        /// <summary>
        /// 配列内の自己のインデックス
        /// </summary>
        private int _item_index;

        /// <summary>
        /// 配列内の自己のインデックス
        /// </summary>
        public int item_index
        {
            get
            {
                return _item_index;
            }

            private set
            {
                _item_index = value;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="index">配列内の自己のインデックス</param>
        /// <returns>初期化の成否</returns>
        public virtual bool initialize( int index )
        {
            // The index can be set only here, because its setter is private.
            item_index = index;
            return true;
        }
    }
}

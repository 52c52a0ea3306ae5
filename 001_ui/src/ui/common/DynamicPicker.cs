//#define DEBUG_LOG
using UnityEngine;

namespace ui.common
{
    /// <summary>
    /// public class DynamicPicker
    /// </summary>
    public class DynamicPicker : CtrlClip
    {
        /// <summary>
        /// Origin of the content. calcLength takes the template's distance from it as padding, and
        /// applyScroll adds it back to every item's position.
        /// </summary>
        [SerializeField]	protected Vector2 m_base_pos;		///< 座標ベース位置
        [SerializeField]	protected Vector2 m_margin;			///< マージン
        /// <summary>
        /// Columns per row; item indices run row-major with this width. It is kept at 1 or more.
        /// </summary>
        [SerializeField]	protected int m_item_count_x = 1;	///< カウントx
        /// <summary>
        /// Total item count, kept at zero or more.
        /// </summary>
        [SerializeField]	protected int m_item_count;			///< カウント
        /// <summary>
        /// Template from _initialize; it stays hidden and every visible item is a clone of it.
        /// </summary>
        protected DynamicPickerItem m_org_item;		///< 複製元アイテム
        /// <summary>
        /// Set in calcLength to the template's offset from m_base_pos; it is added on both sides of
        /// the content range.
        /// </summary>
        protected Vector2 m_patting;				///< パディング
        /// <summary>
        /// The picker keeps its own scroll position here, read and written through the getScrollPos
        /// and setScrollPos overrides.
        /// </summary>
        protected Vector3 m_pos;					///< 座標

	    /// <summary>
	    /// First visible column and row, derived from the scroll position in calcItemIndex.
	    /// </summary>
	    protected int m_item_index_x;				///< アイテムのインデックスX
        protected int m_item_index_y;				///< アイテムのインデックスY
        /// <summary>
        /// Cell that the scroll target points at, computed in setTarget and clamped into the grid.
        /// </summary>
        protected int m_item_select_index_x;		///< 現在セレクトしているアイテムのインデックスx
        protected int m_item_select_index_y;		///< 現在セレクトしているアイテムのインデックスy
	    /// <summary>
	    /// Number of cloned items and of their columns and rows, set in createShowItem.
	    /// </summary>
	    protected int m_item_show_count;			///< アイテム表示数
	    protected int m_item_show_count_x;			///< アイテム表示数x
	    protected int m_item_show_count_y;			///< アイテム表示数y
	    /// <summary>
	    /// Template size without margin; snapItem and calcItemIndex treat zero as no size.
	    /// </summary>
	    protected float m_item_w;					///< アイテム表示サイズ
        protected float m_item_h;					///< アイテム表示サイズ
        /// <summary>
        /// Cell pitch, that is template size plus margin. It converts between indices and
        /// positions.
        /// </summary>
        protected float m_im_w;						///< アイテムサイズ
        protected float m_im_h;						///< アイテムサイズ

	    /// <summary>
	    /// Raised after snapItem picks a cell and cleared by every setTarget, so snapping runs once
	    /// per release unless the target changes again.
	    /// </summary>
	    protected bool m_is_snaped;					///< スナップしたフラグ
        protected bool m_is_load_atlas;				///< アトラス読み込み完了フラグ

        /// <summary>
        /// When on, applyScroll refreshes the panel after moving the items.
        /// </summary>
        [SerializeField]	protected bool refreshPanel;	///< パネルのリフレッシュ

        /// <summary>
        /// インデックスXY.
        /// </summary>
        /// <value>インデックス</value>
        public int item_index
        {
            // Row-major flattening. Example: with 4 columns, column 1 of row 2 is index 9.
            get{ return m_item_count_x * m_item_index_y + m_item_index_x; }
        }
        /// <summary>
        /// インデックスX.
        /// </summary>
        /// <value>インデックス</value>
	    public int idx
	    {
            get{ return m_item_index_x; }
	    }
        /// <summary>
        /// インデックスY.
        /// </summary>
        /// <value>インデックス</value>
        public int item_index_y
        {
            get{ return m_item_index_y; }
        }

        /// <summary>
        /// アイテム選択状態XY.
        /// </summary>
        /// <value>アイテム選択状態</value>
        public int item_select_index
        {
            // Same row-major flattening as item_index, but for the cell the current scroll target points
            // at; items compare against this to decide if they are selected.
            get{ return m_item_count_x * m_item_select_index_y + m_item_select_index_x; }
        }
        /// <summary>
        /// アイテム選択状態X.
        /// </summary>
        /// <value>アイテム選択状態</value>
	    public int item_select_index_x
	    {
            get{ return m_item_select_index_x; }
	    }
        /// <summary>
        /// アイテム選択状態Y.
        /// </summary>
        /// <value>アイテム選択状態</value>
        public int item_select_index_y
        {
            get{ return m_item_select_index_y; }
        }
	    /// <summary>
	    /// アイテムの表示数x.
	    /// </summary>
	    /// <value>アイテム表示X</value>
	    public int item_count_x
	    {
		    get{ return m_item_count_x; }
	    }
        /// <summary>
        /// アイテムの表示数ｙ.
        /// </summary>
        /// <value>アイテム表示Y</value>
	    public int item_count_y
	    {
            // Rows are the count divided by columns, rounded up, then clamped to at least 1 and at
            // most the count. Example: 10 items in 3 columns give 3 full rows plus one for the
            // remainder, 4 in all.
            get{ int cy = m_item_count / m_item_count_x; if( m_item_count % m_item_count_x != 0 ){ ++cy; }; return Mathf.Clamp( cy, 1, m_item_count ); }
	    }
	    /// <summary>
	    /// アイテムの数.
	    /// </summary>
        /// <value>アイテム数</value>
        public int item_count
        {
            get{ return m_item_count; }
        }
	    /// <summary>
	    /// スクロールアイテム数x.
	    /// </summary>
	    /// <value>アイテムの表示数x</value>
	    public int item_show_count_x
	    {
            get{ return m_item_show_count_x; }
	    }
	    /// <summary>
	    /// スクロールアイテム数y.
	    /// </summary>
	    /// <value>アイテムの表示数y</value>
        public int item_show_count_y
        {
            get{ return m_item_show_count_y; }
        }
        /// <summary>
        /// スクロールアイテム数.
        /// </summary>
        /// <value>アイテムの表示数</value>
	    public int item_show_count
	    {
            get{ return m_item_show_count; }
	    }

        /// <summary>
        /// アイテムの更新を呼びます。.
        /// </summary>
        public void updateItems()
        {
            if( !m_initialized )
            {
                initialize ();
            }

            // As in setItemCount, nothing is updated before the atlas is ready.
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
        /// <param name="a_item_count">Item count.</param>
        public void setItemCount( int a_item_count )
        {
            setItemCount( a_item_count, false );
        }
        /// <summary>
        /// アイテム数のセット.
        /// </summary>
        /// <param name="a_item_count_x">アイテム数X</param>
        /// <param name="a_item_count">アイテム数Y</param>
        public void setItemCount( int a_item_count_x, int a_item_count )
        {
            setItemCount( a_item_count_x, a_item_count, false );
        }
        /// <summary>
        /// アイテム数の変更
        /// </summary>
        /// <param name="a_item_count">アイテム数Y</param>
        /// <param name="a_force">強制フラグ</param>
        public void setItemCount( int a_item_count, bool a_force )
        {
            if( !m_initialized )
            {
                initialize ();
            }

            // This overload keeps the column count and changes only the total.
            if( !a_force && a_item_count == m_item_count )
            {
                return;
            }

            m_item_count = a_item_count;
            if( m_item_count < 0 )
            {
                m_item_count = 0;
            }

            if( !m_is_load_atlas )
            {
                return;
            }

            // Order matters. calcLength sets the pitch that createShowItem divides by, and
            // createShowItem builds the items that calcItemIndex and applyScroll then place.
            calcLength ();
            createShowItem ();
            calcItemIndex ();
            applyScroll ();
        }
        /// <summary>
        /// アイテム数の変更
        /// </summary>
        /// <param name="a_item_count_x">アイテム数X</param>
        /// <param name="a_item_count">アイテム数Y</param>
        /// <param name="a_force">強制フラグ</param>
        public void setItemCount( int a_item_count_x, int a_item_count, bool a_force )
        {
            if( !m_initialized )
            {
                initialize ();
            }

            // Skipped only when both counts are unchanged and the call is not forced.
            if( !a_force && a_item_count_x == m_item_count_x && a_item_count == m_item_count )
            {
                return;
            }

            m_item_count_x = a_item_count_x;
            // Column count is kept at 1 or more because it is used as a divisor in item_index,
            // item_count_y and setItemIndex.
            if( m_item_count_x < 1 )
            {
                m_item_count_x = 1;
            }

            m_item_count = a_item_count;
            if( m_item_count < 0 )
            {
                m_item_count = 0;
            }

            if( !m_is_load_atlas )
            {
                return;
            }

            calcLength ();
            createShowItem ();
            calcItemIndex ();
            applyScroll ();
        }

        /// <summary>
        /// 先頭アイテムのインデックスをセット(index指定).
        /// </summary>
        /// <param name="a_index">アイテムインデックス</param>
        /// <param name="a_is_arrive">true : 到達扱い</param>
        public virtual void setItemIndex( int a_index, bool a_is_arrive = false )
        {
            // Splits a flat index into column and row. Example: index 9 with 4 columns gives
            // column 1, row 2.
            int ix = a_index % m_item_count_x;
            int iy = a_index / m_item_count_x;
            setItemIndex( ix, iy, a_is_arrive );
        }
        /// <summary>
        /// 先頭アイテムのインデックスをセット.
        /// </summary>
        /// <param name="a_index_x">アイテムインデックス</param>
        /// <param name="a_is_arrive">true : 到達扱い</param>
        public virtual void setItemIndex( int a_index_x, int a_index_y, bool a_is_arrive = false )
        {
            if( !m_initialized )
            {
                initialize ();
            }

            // Indices past the grid are pulled back to the last column or row; negative indices
            // are not clamped here.
            if( a_index_x >= item_count_x )			{ a_index_x = item_count_x - 1; }
            if( a_index_y >= item_count_y )	    { a_index_y = item_count_y - 1; }

            // Later columns scroll the content left and later rows scroll it up, so x is negative
            // and y positive. Example: pitch 100 by 50 and cell (2, 3) give target (-200, 150).
            setTarget( new Vector3( - ( m_im_w * a_index_x ), m_im_h * a_index_y ), true );
            // With a_is_arrive only the target changes and the normal update scrolls there.
            // Otherwise the first visible cell is set at once and a single scroll pass runs with
            // m_is_skip set.
            if( !a_is_arrive )
            {
                m_item_index_x = a_index_x;
                m_item_index_y = a_index_y;

                // スクロールバー上昇
                m_is_skip = true;
                updateScroll();
                m_is_skip = false;
            }
        }

        /// <summary>
        /// スクロールさせる目標位置のセット.
        /// </summary>
        /// <param name="a_target">目標の位置</param>
        /// <param name="a_with_move">スクロールでの移動させるか</param>
        public override void setTarget( Vector3 a_target, bool a_with_move, bool a_forced = false )
        {
            // The base call runs first so m_target already holds the new target when the selected
            // cell is derived from it.
            base.setTarget( a_target, a_with_move, a_forced );
            m_is_snaped = false;

            // 現在指定している要素を出す
            m_item_select_index_x = (int)( - m_target.x / m_im_w );
            m_item_select_index_y = (int)( + m_target.y / m_im_h );
            if( m_item_select_index_x >= item_count_x )				{ m_item_select_index_x = item_count_x - 1; }
            if( m_item_select_index_x < 0 )							{ m_item_select_index_x = 0; }
            if( m_item_select_index_y >= item_count_y )			{ m_item_select_index_y = item_count_y - 1; }
            if( m_item_select_index_y < 0 )							{ m_item_select_index_y = 0; }
        }

        /// <summary>
        /// Gets the scroll position.
        /// </summary>
        /// <returns>The scroll position.</returns>
        public override Vector3 getScrollPos()
        {
            // Reads m_pos, so runScroll, calcItemIndex and applyScroll all see this picker's own
            // position.
            return m_pos;
        }

        /// <summary>
        /// initializeの内部処理.
        /// </summary>
        protected override bool _initialize()
        {
            // The column count and total are fixed before anything divides by them.
            if( m_item_count_x < 1 )
            {
                m_item_count_x = 1;
            }

            if( m_item_count < 0 )
            {
                m_item_count = 0;
            }

            // 複製用の元アイテムを検索。
            m_org_item = GetComponentInChildren<DynamicPickerItem>();
            if( m_org_item == null )
            {
                Dbg.LogWarning( "DynamicPicker::initialize : not found! org_item" );
                return false;
            }

            // オリジナルは非表示
            m_org_item.gameObject.SetActive( false );

            // Base initialization runs after the template is hidden and before any clones are
            // built.
            if( !base._initialize() )
            {
                return false;
            }

            AtlasSettings atlas_set = NGUITools.FindInParents<AtlasSettings>( gameObject );
            if( atlas_set != null )
            {
                // The body runs only once. If initialization is already complete, it rebuilds
                // everything through a forced setItemCount with both counts; otherwise it only
                // creates the items.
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
                            setItemCount( m_item_count_x, m_item_count, true );
                        }
                        else
                        {
                            createShowItem();
                        }
                    }
                    );
                atlas_set = null;
            }
            else
            {
                m_is_load_atlas = true;

                createShowItem();
            }

            // スクロール位置の初期化
            m_pos = Vector3.zero;

            m_item_select_index_x = 0;
            m_item_select_index_y = 0;

            return true;
        }

        /// <summary>
        /// スクロール座標を更新.
        /// </summary>
        /// <param name="a_pos">スクロール座標</param>
        protected override void setScrollPos( Vector3 a_pos )
        {
            m_pos = a_pos;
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
                    // While pressed, the target follows the drag; once released, snapItem picks a
                    // cell.
                    updateTargetPress();
                }
                else
                {
                    // どれかの要素に合わせる
                    snapItem();
                }
            }
        }

        /// <summary>
        /// スクロール実行.
        /// </summary>
        protected override void updateScroll()
        {
            // After moving, the first visible cell is recomputed from the new position before the
            // items are placed from it.
            runScroll();
            calcItemIndex ();
            applyScroll ();
        }

        /// <summary>
        /// スクロールの位置変更を各アイテムに送る.
        /// </summary>
        protected override void applyScroll()
        {
            if( m_items == null )
            {
                return;
            }

            updateScrollBar();

            // Visible items form a window of show_count_x by show_count_y cells starting at the
            // first visible cell. The window start is pulled back so it does not run past the last
            // column or row, and it is reset to 0 when the window exceeds the item count.
            int fix = m_item_index_x;
            int fiy = m_item_index_y;

            {
                // Example: with 10 columns and 4 shown, a first visible column of 8 gives 8 + 4 >
                // 10, so the window starts at column 6.
                if( fix + m_item_show_count_x > m_item_count_x )	{ fix = m_item_count_x - m_item_show_count_x; }
                if( fix + m_item_show_count_x > m_item_count )		{ fix = 0; }
            }
            {
                if( fiy + m_item_show_count_y > item_count_y )		{ fiy = item_count_y - m_item_show_count_y; }
                if( fiy + m_item_show_count_y > m_item_count )		{ fiy = 0; }
            }

            // Each item owns a fixed slot in the window, in row-major order.
            for( int i = 0; i < m_items.Length; ++i )
            {
                DynamicPickerItem item = m_items[ i ] as DynamicPickerItem;
                int ix = fix + i % m_item_show_count_x;
                int iy = fiy + i / m_item_show_count_x;
                int index = m_item_count_x * iy + ix;
                // A slot past the last item is remapped to a cell counted backward from just
                // before the window start, so the slot still shows existing data. Example: 3
                // columns, 10 items, 3 by 2 window at row 2 give slots for 10 and 11, which become
                // 5 and 4.
                if( index >= m_item_count )
                {
                    index = m_item_count_x * fiy + fix - ( index - m_item_count + 1 );
                    ix = index % m_item_count_x;
                    iy = index / m_item_count_x;
                }
                // The cell position is the column times the width pitch to the right and the row
                // times the height pitch downward.
                Vector2 fpos = new Vector2( m_im_w * ix, - ( m_im_h * iy ) );

                item.owner = this;
                item.index = m_item_count_x * iy + ix;
                item.pos = fpos + m_patting + m_base_pos;
                // The shared scroll offset shifts every item; m_pos.x is negative for later
                // columns, so items move left.
                item.pos += getScrollPos();
                // Each item then compares its new index with item_select_index to update its
                // selection.
                item.notifyScroll ();
            }

            if( refreshPanel && m_panel != null )
            {
                m_panel.Refresh();
            }
        }

        /// <summary>
        /// コンテンツ量、表示量、最大最小位置の計算.
        /// </summary>
        protected override void calcLength()
        {
            // Visible columns and rows cannot exceed the item count.
            int item_show_count_x = ( m_item_count_x < m_item_count )? m_item_count_x: m_item_count;
            int item_show_count_y = ( item_count_y < m_item_count )? item_count_y: m_item_count;

            // Padding is the template's offset from m_base_pos. It is counted on both sides of the
            // range, with y negated because the content grows downward.
            m_patting.Set( m_org_item.transform.localPosition.x - m_base_pos.x, m_org_item.transform.localPosition.y - m_base_pos.y );

            // 自プレート幅
            m_item_w = m_org_item.size.x;
            m_item_h = m_org_item.size.y;
            m_im_w = m_item_w + m_margin.x;
            // Range is all columns at pitch, minus one trailing margin, plus padding twice.
            // Example: width 100, margin 10, 3 columns and padding 5 give 330 - 10 + 10 = 330.
            m_range.x = m_im_w * m_item_count_x + -m_margin.x + (float)( m_patting.x + m_patting.x );
            m_item_range.x = m_im_w * item_show_count_x + -m_margin.x + (float)( m_patting.x + m_patting.x );
            // Scroll length is the pitch times the columns after the first, so the last column can
            // reach the origin. Example: 3 columns at pitch 110 scroll 220.
            if (m_item_count_x > 1){ m_length.x = (float)( m_im_w ) * (float)( m_item_count_x - 1 ); } else { m_length.x = 0.0f; }
            
            m_im_h = m_item_h + m_margin.y;
            m_range.y = m_im_h * item_count_y + -m_margin.y + (float)( -( m_patting.y + m_patting.y ) );
            m_item_range.y = m_im_h * item_show_count_y + -m_margin.y + (float)( -( m_patting.y + m_patting.y )  );
            if (item_count_y > 1){ m_length.y = (float)( m_im_h ) * (float)( item_count_y - 1 ); } else { m_length.y = 0.0f; }

            // スクロールバーの設定
            if( m_scrollbar != null )
            {
                if( m_scrollbar.isDirH() )
                {
                    // The bar covers one item plus the scroll length, with a page of one item.
                    m_scrollbar.setRange( 0.0f, m_item_w + m_length.x );
                    m_scrollbar.setPage( m_item_w );
                }
                else if( m_scrollbar.isDirV() )
                {
                    m_scrollbar.setRange( 0.0f, m_item_h + m_length.y );
                    m_scrollbar.setPage( m_item_h );
                }

                // スクロールバー使用
                m_scrollbar.gameObject.SetActive( (m_scrollbar.length > 0.0f) && true );
            }
        }

        /// <summary>
        /// 表示アイテム生成
        /// </summary>
        protected virtual void createShowItem()
        {
            // All current clones are destroyed and rebuilt from the template. The hidden template
            // is skipped, because Unity's GetComponentsInChildren without includeInactive returns
            // only active objects.
            m_items = GetComponentsInChildren<DynamicPickerItem>();
            if( m_items != null )
            {
                for( int i = 0; i < m_items.Length; ++i )
                {
                    GameObject g = m_items[ i ].gameObject;
                    g.SetActive( false );
                    // Deactivated first so the second GetComponentsInChildren below, called in
                    // this same frame before Destroy completes, does not find them.
                    Destroy( g );
                }
                m_items = null;
            }

            // アイメージのサイズが0の時は生成しない
            if( m_im_w != 0 )
            {
                // Counts how many pitches fit the view, adds one for a partial cell, and adds one
                // more when scrolling is possible in that direction. Example: view 250 with pitch
                // 100 gives 2, then 3, then 4, before clamping to the column count.
                m_item_show_count_x = (int)( m_size.x / m_im_w );
                if( m_size.x > m_im_w * m_item_show_count_x )	{ ++m_item_show_count_x; }
                if( isScrollH() )	{ ++m_item_show_count_x; }
            }
            // With a zero pitch the previous count is kept and only clamped.
            m_item_show_count_x = Mathf.Clamp( m_item_show_count_x, 1, m_item_count_x );

            // アイメージのサイズが0の時は生成しない
            if( m_im_h != 0 )
            {
                m_item_show_count_y = (int)( m_size.y / m_im_h );
                if( m_size.y > m_im_h * m_item_show_count_y )	{ ++m_item_show_count_y; }
                if( isScrollV() )	{ ++m_item_show_count_y; }
            }
            m_item_show_count_y = Mathf.Clamp( m_item_show_count_y, 1, item_count_y );

            // Total clones equal the window area, capped by the item count.
            m_item_show_count = Mathf.Clamp( m_item_show_count_x * m_item_show_count_y, 0, m_item_count );

            for( int i = 0; i < item_show_count; ++i )
            {
                GameObject g = GameObject.Instantiate( m_org_item.gameObject ) as GameObject;
                GameObjectMgr.setTransform( ref g, m_connect_obj.transform );
                g.gameObject.SetActive( true );
            }
            // Re-read from the hierarchy so m_items holds exactly the new active clones.
            m_items = GetComponentsInChildren<DynamicPickerItem>();
        }

        /// <summary>
        /// 先頭アイテムのインデックスを算出する
        /// </summary>
        protected void calcItemIndex()
        {
            Vector3 pos = getScrollPos();

            // そこまでスライド
            float dx = - pos.x - m_patting.x;
            float dy = + pos.y + m_patting.y;
            // Truncating by the pitch gives the cell that holds that distance. Example: dx 230 at
            // pitch 110 is column 2.
            m_item_index_x = ( m_item_w != 0 && dx >= 0.0f )? (int)( dx / m_im_w ): 0;
            m_item_index_y = ( m_item_h != 0 && dy >= 0.0f )? (int)( dy / m_im_h ): 0;

            if( m_item_index_x >= m_item_count_x )		{ m_item_index_x = m_item_count_x - 1; }
            if( m_item_index_y >= item_count_y )	    { m_item_index_y = item_count_y - 1; }
        }

        /// <summary>
        /// スナップ
        /// </summary>
        protected virtual void snapItem()
        {
            // Snapping runs once per release; any later setTarget clears the flag.
            if( m_is_snaped )
            {
                return;
            }

            // 各アイテムのサイズが0の時はスナップしない
            if( m_item_w == 0.0f || m_item_h == 0.0f ) { return; }

            // 位置分岐
            int ix;
            int iy;
            Vector3 pos = getScrollPos();
            // A target already at the far end snaps to the end. Otherwise the target is rounded to
            // a cell depending on which side of the current position it lies.
            if( - m_target.x != m_length.x )
            {
                float x = - m_target.x;
                ix = (int)( x / m_im_w );
                // A target ahead of the position rounds up, a target equal to the position rounds
                // to the nearer cell, and a target behind it truncates down. Example: pitch 100
                // and target 230 give cell 3 when ahead and cell 2 when equal or behind.
                if( x > - pos.x )
                {
                    // 次の要素に合わせる
                    if( x > m_im_w * ix ) { ++ix; }
                }
                else if( x == - pos.x )
                {
                    // 50%以下で前の要素に合わせる
                    if( x > m_im_w * ix + m_im_w * 0.5f ) { ++ix; }
                }
            }
            else
            {
                // 最後へ
                ix = ( m_item_count > 0 )? m_item_count_x: 0;
            }

            // Rows are rounded the same way, with y positive for later rows.
            if( m_target.y != m_length.y )
            {
                float y = m_target.y;
                iy = (int)( y / m_im_h );
                if( y > + pos.y )
                {
                    // 次の要素に合わせる
                    if( y > m_im_h * ( iy ) ) { ++iy; }
                }
                else if( y == + pos.y )
                {
                    // 50%以下で前の要素に合わせる
                    if( y > m_im_h * ( iy ) + m_im_h * 0.5f ) { ++iy; }
                }
            }
            else
            {
                // 最後へ
                iy = ( m_item_count > 0 )? item_count_y: 0;
            }

            // setTarget clears m_is_snaped, so the flag is raised only after the call.
            setTarget( new Vector3( - ( m_im_w * ix ), m_im_h * iy, 0.0f ), true );
            m_is_snaped = true;
        }
    }

    /// <summary>
    /// public class DynamicPickerItem
    /// </summary>
    public class DynamicPickerItem : CtrlClipItem
    {
        protected DynamicPicker	m_owner;		///< オーナー
        protected int m_index;					///< インデックス
        protected bool m_is_select;				///< 選択フラグ

        /// <summary>
        /// Starts at -1 so the first notifyScroll takes the changed-index path and calls update.
        /// </summary>
        protected int m_old_index = -1;			///< 前回のインデックス

        /// <summary>
        /// オーナー.
        /// </summary>
        /// <value>オーナー</value>
        public DynamicPicker owner
        {
            // Write-only; applyScroll assigns the owning picker on every pass.
            set{ m_owner = value; }
        }
        /// <summary>
        /// インデックス.
        /// </summary>
        /// <value>インデックス</value>
        public int index
        {
            get{ return m_index; }
            set{ m_index = value; }
        }
        /// <summary>
        /// Both names read and write the same field as index.
        /// </summary>
        public int dataIndex { get { return m_index; } set { m_index = value; } }
        public int itemIndex { get { return m_index; } set { m_index = value; } }

        /// <summary>
        /// 表示の更新.
        /// </summary>
        public override void update()
        {
            // m_old_index advances only when updateItem reports success, so a failed update is
            // retried on the next notifyScroll.
            if( updateItem() )
            {
                m_old_index = m_index;
            }
        }

        /// <summary>
        /// クリックされた時に呼ばれるメソッド.
        /// </summary>
        /// <param name="a_is_select">選択されたかどうか</param>
        public override void notifyClick( bool a_is_select )
        {
            // notifySelect fires only when the selection actually changes.
            if( a_is_select != m_is_select )
            {
                m_is_select = a_is_select;
                notifySelect( m_is_select );
            }

            if( a_is_select )
            {
                if( m_owner != null )
                {
                    // A selecting click moves the owner's target to this item's cell with
                    // a_is_arrive, leaving the first visible cell to follow through scrolling.
                    m_owner.setItemIndex( m_index, true );
                }
            }
        }

        /// <summary>
        /// 移動に合わせて呼ばれるメソッド.
        /// </summary>
        public override void notifyScroll()
        {
            bool is_select_item = isSelectItem();
            // With the same data index, only a change of selection is reported. With a new index,
            // the selection is reported unconditionally and the content is refreshed, because the
            // item now shows other data.
            if( m_index == m_old_index )
            {
                // 変化あり
                if( m_is_select != is_select_item )
                {
                    m_is_select = is_select_item;
                    notifySelect( m_is_select );
                }
            }
            else
            {
                // 変化あり
                m_is_select = is_select_item;
                notifySelect( m_is_select );
                update ();
            }
        }

        /// <summary>
        /// スクロールによって選択状態が変わった時に呼ばれます.
        /// </summary>
        /// <param name="a_is_select">true : スクロールによって選択</param>
		public virtual void notifySelect( bool a_is_select )
		{
		}

        /// <summary>
        /// アイテムが選択されているかどうか.
        /// </summary>
        /// <returns><c>true</c>, 選択状態, <c>false</c> 非選択状態</returns>
        protected bool isSelectItem()
        {
            if( m_owner == null )
            {
                return false;
            }

            // Selected when this item's flat index equals the owner's selected cell.
            return ( m_index == m_owner.item_select_index );
        }
    }

    /// <summary>
    /// public class LabelClip
    /// </summary>
    public class LabelClip : CtrlClip
    {
        /// <summary>
        /// Its size is rewritten in calcLength to match the height of the printed text.
        /// </summary>
        [SerializeField]	private CtrlClipItem m_item;	///< UIラベルに表示するテキスト
        [SerializeField]	private UILabel m_lbl;			///< UIラベル
        [SerializeField]	private float m_line_h;			///< 行のサイズ

        /// <summary>
        /// 表示テキスト.
        /// </summary>
        /// <value>テキスト</value>
        public string text
        {
            get{ return m_lbl.text; }
            set{ setText( value ); }
        }

        /// <summary>
        /// 表示文字をセット.
        /// </summary>
        /// <param name="a_text">テキスト</param>
        public void setText( string a_text )
        {
            m_lbl.text = a_text;

            // The content is remeasured and the scroll reset to the origin whenever the text
            // changes.
            calcLength ();
            setTarget( Vector3.zero, true, false );
        }

        /// <summary>
        /// コンテンツ量、表示量、最大最小位置の計算.
        /// </summary>
        protected override void calcLength()
        {
            // 文字の実際のサイズ
            float lscale = Mathf.Abs( m_lbl.transform.localScale.x * m_lbl.gameObject.transform.parent.transform.localScale.x );
			// Only the height of the printed size is used; the item's width is kept.
			Vector2 size = m_lbl.font.CalculatePrintedSize( m_lbl.mText, m_lbl.effectiveSpacingY, m_lbl.keepCrisp ) * lscale;
            Vector3 vs = m_item.size;
            vs.y = size.y;
            m_item.size = vs;

            // The base calcLength then runs with the resized item.
            base.calcLength();
        }
    }
}

/*
 * Shows a long grid of m_item_count entries, m_item_count_x per row, by recycling a small pool of
 * clones of the child DynamicListItem template. Scrolling moves m_pos. updateScroll then runs
 * runScroll, calcItemIndex turns the position into the first visible column and row, and
 * applyScroll gives each pooled clone an entry index and a position. Changing the count runs
 * calcLength, createShowItem, calcItemIndex and applyScroll in that order, because each step reads
 * what the one before it set. Until an AtlasSettings parent reports its atlas loaded, counts are
 * only stored and item updates are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ui.common {
/// <summary>
/// リストスクロールクラス
/// </summary>
public class DynamicList : CtrlClip {
	[SerializeField] protected Vector2					m_base_pos		= new Vector2();		//	表示開始位置.
	[SerializeField] protected Vector2					m_margin		= new Vector2();		//	行間.
	[SerializeField] protected int						m_item_count;							//	アイテム数.
	[SerializeField] protected int						m_item_count_x	= 1;					//	横アイテム数.
	[SerializeField] protected bool						m_is_snap;								//	スロットスクロールを使用するか
	/// <summary>
	/// Flips row offsets to positive y and makes getListScrollPos, setItemIndex and applyScroll
	/// mirror positions and indexes from the far end.
	/// </summary>
	[SerializeField] public bool						m_is_revers_list;						//	リスト初期位置をリストの一番下にするかどうか.
	/// <summary>
	/// Read only at the end of applyScroll, where it makes m_panel refresh after items have moved.
	/// </summary>
	[SerializeField] protected bool						refreshPanel;							//	スクロールビューのPanelをアクティブにするかどうか
	/// <summary>
	/// Set by _initialize and hidden there; only its clones are shown, and its size and local
	/// position drive calcLength.
	/// </summary>
	protected DynamicListItem							m_org_item;								//	元アイテム.
	/// <summary>
	/// Offset of the template's local position from m_base_pos, set by calcLength; it is added to
	/// every item position and counted on both sides of the content size.
	/// </summary>
	protected Vector2									m_patting		= new Vector2();		//	補正.
	protected Vector3									m_pos;									//	スクロール位置.
	/// <summary>
	/// Written by calcItemIndex from the scroll position, or directly by setItemIndex; applyScroll
	/// starts its layout from this column and row.
	/// </summary>
	protected int										m_item_index_x;							//	表示先頭アイテムX位置.
	protected int										m_item_index_y;							//	表示先頭アイテムY位置.
	protected int										m_item_show_count;						//	表示中のアイテム数.
	protected int										m_item_show_count_x;					//	横に並んでるアイテム数.
	protected int										m_item_show_count_y;					//	縦に並んでるアイテム数.
	protected float										m_item_w;								//	アイテムの横サイズ.
	protected float										m_item_h;								//	アイテムの縦サイズ.
	/// <summary>
	/// Step per column, item width plus m_margin.x, set by calcLength and used to convert between
	/// scroll positions and columns; m_im_h is the same for rows.
	/// </summary>
	protected float										m_im_w;									//	ずらす横サイズ.
	protected float										m_im_h;									//	ずらす縦サイズ.
	/// <summary>
	/// Set by snapItem so it snaps only once per target; every setTarget clears it.
	/// </summary>
	protected bool										m_is_snaped;							//	スナップしたか.
	/// <summary>
	/// Gate for building items: false until the AtlasSettings callback runs, or set at once when
	/// there is no AtlasSettings parent.
	/// </summary>
	protected bool										m_is_load_atlas;						//	画像が読み終わったか.
	/// <summary>
	/// Scratch lists for applyScroll: the pooled items already placed in this pass, and the visible
	/// indexes with offsets that no pooled item held yet. Both are emptied at the end of each pass.
	/// </summary>
	protected List<DynamicListItem>						m_exec_list		= new List<DynamicListItem>();
	protected List<CSharpExtension.Tuple<int, Vector2>>	m_not_find_index_list	= new List<CSharpExtension.Tuple<int, Vector2>>();

    /// <summary>
    /// 要素の数.
    /// </summary>
    public int item_count { get { return m_item_count; } }

	/// <summary>
	/// 横方向の要素数.
	/// </summary>
    public int item_count_x { get { return m_item_count_x; } }

	/// <summary>
	/// 先頭要素インデックス(複数縦ならXY).
	/// </summary>
    public int item_index { get { return item_count_x * m_item_index_y + m_item_index_x; } }
    // Other names callers read the same count and index under.
    public int itemCount { get { return item_count; } }
    public int ItemCount { get { return item_count; } }
    public int itemIndex { get { return item_index; } }
    public int ItemIndex { get { return item_index; } }
    public int item_index_x { get { return m_item_index_x; } }
    public int item_index_y { get { return m_item_index_y; } }


	/// <summary>
	/// 縦方向の要素数.
	/// </summary>
    public int item_count_y
    {
        get
        {
            // Ceiling division of the count by the column count, e.g. 10 items at 3 per row give 3
            // remainder 1, so 4 rows.
            int tount = item_count / item_count_x;
            if (item_count % item_count_x != 0)
            {
                ++tount;
            }
            return Mathf.Clamp(tount, 1, item_count);
        }
    }

	/// <summary>
	/// 横方向の表示要素数.
	/// </summary>
    public int item_show_count_x { get { return m_item_show_count_x; } }
    public int item_show_count_y { get { return m_item_show_count_y; } }

	/// <summary>
	/// 表示要素数.
	/// </summary>
    public int item_show_count { get { return m_item_show_count; } }

	/// <summary>
	/// スナップスクロールを使うかどうか.
	/// </summary>
    public bool is_snap { get { return (m_is_snap && true); } set { m_is_snap = value; } }

	#region プロパティ

	/// <summary>
	/// アイテム状態更新.
	/// </summary>
    public void updateItems()
    {
        // Initializes on first use. Before the atlas is loaded nothing is updated.
        if (m_initialized == false)
        {
            initialize();
        }

        if (m_is_load_atlas == false)
        {
            return;
        }

        // Each item's update runs its own updateItem and records the index it drew.
        for (int i = 0; i < m_items.Length; ++i)
        {
            m_items[i].update();
        }
    }

    public override void setTarget(Vector3 target, bool is_expectation = true, bool is_skip = false)
    {
        base.setTarget(target, is_expectation, is_skip);
        // Clearing the flag lets snapItem snap again toward the new target.
        m_is_snaped = false;
    }

    public void setItemCount(int _count)
    {
        setItemCount(_count, false);
    }

    public void setItemCount(int _count_x, int _count)
    {
        setItemCount(_count_x, _count, false);
    }

	/// <summary>
	/// アイテム数を設定.
	/// </summary>
	/// <param name="_count">Count.</param>
	/// <param name="_is_force">If set to <c>true</c> is force.</param>
    public void setItemCount(int _count, bool _is_force = false)
    {
        if (m_initialized == false)
        {
            initialize();
        }

        // Unchanged counts are ignored unless forced; the atlas callback forces a rebuild with the
        // stored counts.
        if (_is_force == false && _count == item_count)
        {
            return;
        }

        m_item_count = _count;
        if (m_item_count < 0)
        {
            m_item_count = 0;
        }

        // Before the atlas is loaded only the count is kept; the rebuild happens later, when the
        // atlas callback calls the three-argument overload with _is_force true.
        if (m_is_load_atlas == false)
        {
            return;
        }

        // Order matters: createShowItem sizes the pool from the steps and viewport that calcLength
        // just set, and applyScroll reads the indexes that calcItemIndex derived.
        calcLength();
        createShowItem();
        calcItemIndex();
        applyScroll();
    }

	/// <summary>
	/// 横方向の要素数を設定する
	/// </summary>
	/// <param name="_count_x">Count x.</param>
	/// <param name="_count">Count.</param>
	/// <param name="_is_force">If set to <c>true</c> is force.</param>
    public void setItemCount(int _count_x, int _count, bool _is_force = false)
    {
        if (m_initialized == false)
        {
            initialize();
        }

        if (_is_force == false && _count_x == item_count_x && _count == item_count)
        {
            return;
        }

        m_item_count_x = _count_x;
        // Fewer than one column is raised to one, so the divisions by item_count_x elsewhere stay
        // valid.
        if (m_item_count_x < 1)
        {
            m_item_count_x = 1;
        }

        m_item_count = _count;
        if (m_item_count < 0)
        {
            m_item_count = 0;
        }

        if (m_is_load_atlas == false)
        {
            return;
        }

        calcLength();
        createShowItem();
        calcItemIndex();
        applyScroll();
    }

	/// <summary>
	/// 指定した項目番号へ移動する.
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="_is_skip">If set to <c>true</c> is skip.</param>
    public virtual void setItemIndex(int _index, bool _is_skip = false)
    {
        // For reversed lists the index is counted from the end first, e.g. 20 items and index 3
        // give 17. The index is then split into column and row: with 4 per row, 9 becomes column
        // 1, row 2.
        if (m_is_revers_list == true)
        {
            _index = m_item_count - _index;
        }
        int x = _index % item_count_x;
        int y = _index / item_count_x;
        setItemIndex(x, y, _is_skip);
    }

	/// <summary>
	/// 指定した項目番号へ移動する.
	/// 2次元版.
	/// </summary>
	/// <param name="_index_x">Index x.</param>
	/// <param name="_index_y">Index y.</param>
	/// <param name="_is_skip">If set to <c>true</c> is skip.</param>
    public virtual void setItemIndex(int _index_x, int _index_y, bool _is_skip = false)
    {
        if (m_initialized == false)
        {
            initialize();
        }

        // Only upper bounds are clamped; negative indexes pass through to the target.
        if (_index_x >= item_count_x)
        {
            _index_x = item_count_x - 1;
        }

        if (_index_y >= item_count_y)
        {
            _index_y = item_count_y - 1;
        }

        // Columns scroll toward negative x and rows toward positive y, matching how calcItemIndex
        // reads the position back.
        setTarget(new Vector3(-(m_im_w * _index_x), (m_im_h * _index_y)), true);

        // Unless skipped, the index is written directly and updateScroll runs at once with
        // m_is_skip raised. OnChangeItemIndex fires here only if the final index differs from the
        // one before the call.
        if (_is_skip == false)
        {
            var old_x = m_item_index_x;
            var old_y = m_item_index_y;

            m_item_index_x = _index_x;
            m_item_index_y = _index_y;
            m_is_skip = true;
            updateScroll();
            m_is_skip = false;

            if (old_x != m_item_index_x || old_y != m_item_index_y)
            {
                OnChangeItemIndex(m_item_index_x, m_item_index_y);
            }
        }
    }

	/// <summary>
	/// スクロール位置を取得する
	/// </summary>
	/// <returns>The scroll pos.</returns>
    public override Vector3 getScrollPos()
    {
        return m_pos;
    }

    public Vector3 getListScrollPos()
    {
        Vector3 pos = getScrollPos();
        // For reversed lists, each axis the scrollbar runs along is measured from the far end,
        // e.g. m_length.y 500 and pos.y 120 give 380.
        if (m_is_revers_list == true && m_scrollbar != null)
        {
            if (m_scrollbar.isDirH() == true)
            {
                pos.x = m_length.x - pos.x;
            }
            if (m_scrollbar.isDirV() == true)
            {
                pos.y = m_length.y - pos.y;
            }
        }
        return pos;
    }
	#endregion プロパティ

	/// <summary>
	/// 内部変数の初期化.
	/// </summary>
    protected override bool _initialize()
    {
        // Counts set in the inspector are normalized before any layout uses them.
        if (item_count_x < 1)
        {
            m_item_count_x = 1;
        }
        if (item_count < 0)
        {
            m_item_count = 0;
        }
        // The first DynamicListItem below this object is the template; without one, initialization
        // fails.
        m_org_item = GetComponentInChildren<DynamicListItem>();
        if (m_org_item == null)
        {
            Dbg.LogWarning("DynamicList::initialize : not found! org_item");
            return false;
        }
        m_org_item.gameObject.SetActive(false);

        if (base._initialize() == false)
        {
            return false;
        }

        // With an AtlasSettings parent, building waits for its callback. The callback ignores
        // repeat calls. If initialization has completed by then, it forces a full rebuild through
        // setItemCount; otherwise it only creates the pool.
        var atlas = NGUITools.FindInParents<AtlasSettings>(gameObject);
        if (atlas != null)
        {
            atlas.setAtlas(() => {
                if (m_is_load_atlas == true)
                {
                    return;
                }

                m_is_load_atlas = true;

                if (m_initialized == true)
                {
                    setItemCount(m_item_count_x, m_item_count, true);
                }
                else
                {
                    createShowItem();
                }
            });
            atlas = null;
        }
        else
        {
            // There is no atlas to wait for, so the list counts as loaded and the pool is created
            // immediately.
            m_is_load_atlas = true;
            createShowItem();
        }

        m_pos = Vector3.zero;

        return true;
    }

	/// <summary>
	/// スクロール位置を設定する
	/// </summary>
	/// <param name="_pos">_position.</param>
    protected override void setScrollPos(Vector3 _pos)
    {
        // Stores the position without clamping or wrapping; DynamicLoopList overrides this to
        // wrap.
        m_pos = _pos;
    }

	/// <summary>
	/// スクロールオブジェクトの移動目標地点を更新する.
	/// </summary>
    protected override void updateTarget()
    {
        // Targets are left alone while the scrollbar thumb is held.
        if (m_scrollbar != null && m_scrollbar.thumb != null)
        {
            if (m_scrollbar.thumb.IsPress == true)
            {
                return;
            }
        }

        // While pressed, the drag drives the target. After release, a snapping list snaps once;
        // otherwise the current target is set again.
        if (isScroll() == true)
        {
            if (m_is_press == true)
            {
                updateTargetPress();
            }
            else if (is_snap == true)
            {
                snapItem();
            }
            else
            {
                setTarget(m_target, true);
            }
        }
    }

	/// <summary>
	/// 実際の値をスクロールさせる.
	/// </summary>
    protected override void updateScroll()
    {
        // Order matters: the position moves first, then the first visible column and row are
        // derived from it, then items are placed from those indexes.
        runScroll();
        calcItemIndex();
        applyScroll();
    }

	/// <summary>
	/// スクロール状態に応じたアイテムを表示する.
	/// </summary>
    protected override void applyScroll()
    {
        if (m_items == null)
        {
            return;
        }

        updateScrollBar();

        // Pulls the start back so a full block of visible cells fits inside the grid, e.g. 10
        // rows, 4 visible rows and first row 8 start the layout at row 6. A start past the total
        // count falls back to 0.
        int start_x = m_item_index_x;
        int start_y = m_item_index_y;
        if (start_x + m_item_show_count_x > item_count_x)
        {
            start_x = item_count_x - m_item_show_count_x;
        }
        if (start_x + m_item_show_count_x > item_count)
        {
            start_x = 0;
        }
        if (start_y + m_item_show_count_y > item_count_y)
        {
            start_y = item_count_y - m_item_show_count_y;
        }
        if (start_y + m_item_show_count_y > item_count)
        {
            start_y = 0;
        }

        var items = m_items as DynamicListItem[];
        var list_pos = getListScrollPos();
        for (int i = 0; i < item_show_count; ++i)
        {
            var x = start_x + (i % m_item_show_count_x);
            var y = start_y + (i / m_item_show_count_x);
            var index = item_count_x * y + x;
            // A cell past the last entry is reused for an entry before the start, counting back by
            // the overflow. With 8 entries, 3 per row, 3 shown per row and a start at row 1, index
            // 8 becomes 3 - 1 = 2, drawn at column 2, row 0.
            if (index >= m_item_count)
            {
                index = item_count_x * start_y + start_x - (index - m_item_count + 1);
                x = index % m_item_show_count_x;
                y = index / m_item_show_count_x;
            }

            // Rows go downward as negative y, or upward for reversed lists.
            var tmp_x = m_im_w * x;
            var tmp_y = 0f;
            if (m_is_revers_list == true)
            {
                tmp_y = m_im_h * y;
            }
            else
            {
                tmp_y = -(m_im_h * y);
            }

            var post = new Vector2(tmp_x, tmp_y);

            // A pooled item that already holds this index keeps it, so its notifyScroll skips
            // redrawing. Indexes no item holds are queued for the next pass.
            DynamicListItem item = items.FirstOrDefault(a => a.index == index);

            if (item == null)
            {
                m_not_find_index_list.Add(new CSharpExtension.Tuple<int, Vector2>(index, post));
                continue;
            }

            item.index = index;
            var local_pos = (Vector3)(post + m_patting + m_base_pos);
            // The scroll offset is added to the layout position, or subtracted for reversed lists.
            item.pos = local_pos + (m_is_revers_list == true ? -list_pos : list_pos);
            item.notifyScroll();
            m_exec_list.Add(item);
        }

        // Pooled items not yet placed take the queued indexes in order; items beyond the length of
        // the queue stay unplaced.
        items.Where(a => m_exec_list.Contains(a) == false).Select( (a, i) => new { no_exec_item = a, index = i }).ToList().ForEach(a => {
            if (a.index >= m_not_find_index_list.Count)
            {
                return;
            }
            var item = a.no_exec_item;
            item.index = m_not_find_index_list[a.index].Item1;
            var local_pos = (Vector3)(m_not_find_index_list[a.index].Item2 + m_patting + m_base_pos);
            item.pos = local_pos + (m_is_revers_list == true ? -list_pos : list_pos);
            item.notifyScroll();
            m_exec_list.Add(item);
        });

        // Unplaced items are hidden; createShowItem is what activates the pool again.
        items.Where(a => m_exec_list.Contains(a) == false).ToList().ForEach(a => {
            a.gameObject.SetActive(false);
        });

        // The scratch lists are emptied so the next pass starts fresh.
        m_exec_list.Clear();
        m_not_find_index_list.Clear();

        if (refreshPanel == true)
        {
            if (m_panel != null)
            {
                m_panel.Refresh();
            }
        }
    }

	/// <summary>
	/// スクロールする全体のサイズを計算.
	/// </summary>
    protected override void calcLength()
    {
        // Extent counts are capped at the entry count, so a short list is sized by the entries it
        // has.
        var item_x = (m_item_count_x < m_item_count) ? m_item_count_x : m_item_count;
        var item_y = (item_count_y < m_item_count) ? item_count_y : m_item_count;

        m_patting.Set(m_org_item.transform.localPosition.x - m_base_pos.x, m_org_item.transform.localPosition.y - m_base_pos.y);
        m_item_w = m_org_item.size.x;
        m_item_h = m_org_item.size.y;

        m_im_w = m_item_w + m_margin.x;
        // m_range covers the full grid width, while m_item_range and m_length use the capped
        // count. m_length is how far the content can scroll past the viewport, or 0 when it fits.
        m_range.x = (m_im_w * m_item_count_x) - m_margin.x + (m_patting.x + m_patting.x);
        m_item_range.x = (m_im_w * item_x ) - m_margin.x + (m_patting.x + m_patting.x);
        if (m_size.x <= m_item_range.x)
        {
            m_length.x = m_item_range.x - m_size.x;
        }
        else
        {
            m_length.x = 0;
        }

        m_im_h = m_item_h + m_margin.y;
        // Y padding is negated because downward offsets are negative. Example: height 100, margin
        // 10, 5 rows and no padding give step 110 and m_item_range.y 540; with a 300 viewport,
        // m_length.y is 240.
        m_range.y = (m_im_h * item_count_y) - m_margin.y + (-(m_patting.y + m_patting.y));
        m_item_range.y = (m_im_h * item_y) - m_margin.y + (-(m_patting.y + m_patting.y));
        if (m_size.y <= m_item_range.y)
        {
            m_length.y = m_item_range.y - m_size.y;
        }
        else
        {
            m_length.y = 0;
        }

        // A horizontal scrollbar takes precedence. Its range is the larger of content and
        // viewport, and its page is the viewport.
        if (m_scrollbar != null)
        {
            if (m_scrollbar.isDirH() == true)
            {
                m_scrollbar.setRange(0, m_item_range.x > m_size.x ? m_item_range.x : m_size.x, false);
                m_scrollbar.setPage(m_size.x, false);
            }
            else if (m_scrollbar.isDirV() == true)
            {
                m_scrollbar.setRange(0, m_item_range.y > m_size.y ? m_item_range.y : m_size.y, false);
                m_scrollbar.setPage(m_size.y, false);
            }

            // The scrollbar is shown only while its whole value is positive.
            m_scrollbar.gameObject.SetActive((m_scrollbar.whole > 0) && !(false));
        }
    }

	/// <summary>
	/// アイテムを生成.
	/// </summary>
    protected virtual void createShowItem()
    {
        // Visible columns are the viewport divided by the step, rounded up, plus one while
        // isScrollH reports true. A 300 viewport and a 110 step give 3, then 4.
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
        // When the steps are still zero, the counts fall to the clamp minimum of 1.
        m_item_show_count_x = Mathf.Clamp(m_item_show_count_x, 1, item_count_x);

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
        m_item_show_count_y = Mathf.Clamp(m_item_show_count_y, 1, item_count_y);

        // The total is capped at the entry count, so zero entries give an empty pool.
        m_item_show_count = Mathf.Clamp(m_item_show_count_x * m_item_show_count_y, 0, item_count);

        // The pool only grows. When n is zero or negative no clones are made, the surplus items
        // stay, and applyScroll hides them.
        var n = m_item_show_count - (m_items == null ? 0 : m_items.Length);

        var list = new List<DynamicListItem>();

        if (m_items != null)
        {
            list.AddRange(m_items as DynamicListItem[]);
        }

        for (int i = 0; i < n; ++i)
        {
            var obj = Instantiate(m_org_item.gameObject);
            GameObjectMgr.setTransform(ref obj, m_connect_obj.transform);
            list.Add(obj.gameObject.GetComponent<DynamicListItem>());
        }
        m_items = list.ToArray();

        // Every pooled item is activated here, including ones that applyScroll hid earlier.
        foreach (var item in m_items)
        {
            item.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// 先頭の位置を計算する.
	/// </summary>
    protected virtual void calcItemIndex()
    {
        // The scroll position plus padding, divided by the step and truncated, gives the first
        // visible column and row, e.g. pos.y 250 with step 110 gives row 2. The results are then
        // clamped into the grid.
        Vector3 list_pos = getListScrollPos();
        var x = -list_pos.x + -m_patting.x;
        var y = list_pos.y + m_patting.y;

        var old_x = m_item_index_x;
        var old_y = m_item_index_y;

        m_item_index_x = (m_item_w != 0) ? (int)(x / m_im_w) : 0;
        if (m_item_index_x < 0)
        {
            m_item_index_x = 0;
        }
        m_item_index_y = (m_item_h != 0) ? (int)(y / m_im_h) : 0;
        if (m_item_index_y < 0)
        {
            m_item_index_y = 0;
        }

        if (m_item_index_x >= item_count_x)
        {
            m_item_index_x = item_count_x - 1;
        }
        if (m_item_index_y >= item_count_y)
        {
            m_item_index_y = item_count_y - 1;
        }

        // Subclasses are told about every change to the first visible column or row.
        if (old_x != m_item_index_x || old_y != m_item_index_y)
        {
            OnChangeItemIndex(m_item_index_x, m_item_index_y);
        }
    }

	/// <summary>
	/// スナップスクロール機構.
	/// </summary>
    protected virtual void snapItem()
    {
        // Snaps only once per target; a zero-sized template disables snapping.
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

        // Away from the far end, the target is rounded to a whole step: up when it lies ahead of
        // the current position, to the nearest step when the list has stopped on it, and down
        // otherwise.
        if (-m_target.x != m_length.x)
        {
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
        }
        else
        {
            // At the far end the step index becomes the column count when there are entries.
            x = 0;
            if (item_count > 0)
            {
                x = item_count_x;
            }
        }

        // Example with step 110 and target 250: from position 200 it rounds up to 3, which is 330;
        // resting at 250 it stays at 2, which is 220.
        if (m_target.y != m_length.y)
        {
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
        }
        else
        {
            y = 0;
            if (item_count > 0)
            {
                y = item_count_y;
            }
        }

        // setTarget clears m_is_snaped, so the flag is set after the call.
        setTarget(new Vector3(-(m_im_w * x), (m_im_h * y), 0f), true);
        m_is_snaped = true;
    }

    /// <summary>
    /// Empty hook for subclasses, called from calcItemIndex and setItemIndex when the first visible
    /// column or row changes.
    /// </summary>
    protected virtual void OnChangeItemIndex(int index_x, int index_y)
    {
    }
}
}

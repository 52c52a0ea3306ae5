/*
 * Lays out a virtual grid of cells of several kinds and widths, and shows only the cells near the
 * view by recycling a small pool of copies for each kind. layout gives each index a position row
 * by row. calcLength then derives the content size and splits it into view-sized tiles, and
 * mapping records which layouts touch each tile. On each scroll, calcMapIndex finds the tile under
 * the view's top-left corner, and applyScroll gathers the surrounding tiles, hands each visible
 * layout a pooled copy and hides the unused copies. Nothing is built until the atlas callback
 * fires, or until _initialize finds no AtlasSettings parent; either one sets m_is_load_atlas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace ui.common {

/**
 * マルチ格子配置の動的アイテムリストUI.
 * 行列段組が可能な動的UIリスト.
 */
public class DynamicMultiItemList : CtrlClip {

	[SerializeField]
	protected DynamicMultiItemListItem[] m_org_items;		// オリジナルのアイテムリスト
	[SerializeField]
	protected int m_item_count_x = 1;						// 行列段組のアイテム数
	[SerializeField]
	protected Vector2 m_margin = new Vector2();				// アイテムのマージン
	[SerializeField]
	protected int m_item_count = 0;							// アイテムの総数

	/// <summary>
	/// One pool of instantiated copies per template, parallel to m_org_items; allocated in
	/// _initialize and resized by createShowItem.
	/// </summary>
	protected List<DynamicMultiItemListItem>[] m_item_lists = new List<DynamicMultiItemListItem>[0];		// コピー先のアイテムリスト
	/// <summary>
	/// For each kind, how many copies from that pool applyScroll has handed out in the current
	/// pass; copies below this count are shown, the rest are hidden.
	/// </summary>
	protected int[] m_item_use_counts = new int[0];			// 同じアイテムを使用している数

	/// <summary>
	/// Every index not hidden by kind -1, in index order, with content-space positions where x
	/// grows right and y grows downward as negative values.
	/// </summary>
	protected List<ItemLayout> m_item_layout_list = new List<ItemLayout>();		// レイアウト割り振り済みのリスト
	/// <summary>
	/// Keyed by tileX + m_map_length_x * tileY; each entry holds the layouts overlapping that
	/// view-sized tile.
	/// </summary>
	protected SortedList<int, MappingData> m_mapping_list = new SortedList<int, MappingData>();		// マッピング情報
	/// <summary>
	/// Tile counts are content size divided by view size, rounded up, with a minimum of 1; computed
	/// in calcLength.
	/// </summary>
	protected int m_map_length_x = 1;						// X方向のマッピング数
	protected int m_map_length_y = 1;						// Y方向のマッピング数

	protected int m_map_index_x = 0;						// マッピング情報のインデックス（X方向）
	protected int m_map_index_y = 0;						// マッピング情報のインデックス（Y方向）

	/// <summary>
	/// Cleared by setTarget; not otherwise read or set in this class.
	/// </summary>
	protected bool m_is_snaped = false;

	protected bool m_is_load_atlas = false;					// 「アトラス」読み込み完了フラグ



	protected class ItemLayout {
		public int item_index;
		public int item_kind;
		public Vector2 item_pos;
	}

	protected class MappingData {
		public List<ItemLayout> item_layout_list = new List<ItemLayout>();
	}


	// ------------------------------------
	// 
	// @brief マッピング情報のインデックス
	// 
	// ------------------------------------
	public int map_index {
		// Flattens the tile position using item_count_x as the row width; getHitMappingList reads
		// this only when at most one tile exists.
		get { return m_map_index_x + item_count_x * m_map_index_y; }
	}

	public int map_index_x {
		get { return m_map_index_x; }
	}

	public int map_index_y {
		get { return m_map_index_y; }
	}

	// ------------------------------------
	// 
	// @brief 行列段組の列数
	// 
	// ------------------------------------
	public int item_count_x {
		get { return m_item_count_x; }
	}

	// ------------------------------------
	// 
	// @brief アイテムの総数
	// 
	// ------------------------------------
	public int item_count {
		get { return m_item_count; }
	}


	// ------------------------------------
	// 
	// @brief 更新
	// 
	// ------------------------------------
	public void updateItems() {
		if(!m_initialized) { initialize(); }

		if(!m_is_load_atlas) {
			return;
		}

		for(int i=0;i<m_items.Length;i++) {
			// m_items holds every pooled copy, active or not, so hidden copies are updated as
			// well.
			DynamicMultiItemListItem item = m_items[i] as DynamicMultiItemListItem;
			item.update();
		}
	}

	// ------------------------------------
	// 
	// @brief 移動先の指定（固定値で指定）
	// 
	// @param[target]			移動先（+Y方向上）
	// @param[is_quake_zero]	移動先へのゆれを強制的にゼロにします.
	// @param[is_option] オプションのセット
	// ------------------------------------
	public override void setTarget(Vector3 target,bool is_quake_zero,bool is_option) {
		base.setTarget(target,is_quake_zero,is_option);
		m_is_snaped = false;
	}

	// [Secret] 外部からは使用しないで.
	public void setItemCount(int item_count){
		// Forwards with is_force false, so passing the current count does nothing.
		setItemCount(item_count,false);
	}

	// ------------------------------------
	// 
	// @brief アイテム数をセットします。
	// 
	// @param[item_count_x] 行列段組の列数
	// @param[item_count] アイテム数
	// 
	// ------------------------------------
	public void setItemCount(int item_count_x, int item_count){
		setItemCount(item_count_x,item_count,false);
	}

	// アイテム数だけ変更する場合
	public void setItemCount(int item_count, bool is_force){
		if(!m_initialized) { initialize(); }

		if(!is_force) {
			if(item_count == this.item_count) { return; }
		}

		// Negative counts are raised to 0 just below; a count of 0 leaves applyScroll with nothing
		// to place.
		this.m_item_count = item_count;

		// 1未満になってはいけない
		if(m_item_count < 0) { m_item_count = 0; }

		// Before the atlas loads, only the count is stored; the atlas callback later calls
		// setItemCount(m_item_count, true) to build with it.
		if(!m_is_load_atlas) {
			return;
		}

		// The order matters. calcLength rebuilds the layouts and tiles, createShowItem sizes the
		// pools from the new count, and calcMapIndex clamps the tile index to the possibly smaller
		// grid before applyScroll places copies.
		calcLength();
		createShowItem();
		calcMapIndex();
		applyScroll();	// 再描画させる
	}

	// ------------------------------------
	// 
	// @brief アイテム数をセットします。
	// 
	// @param[item_count_x] 行列段組の列数
	// @param[item_count] アイテム数
	// @param[is_force] 強制実行
	// 
	// ------------------------------------
	public void setItemCount(int item_count_x, int item_count,bool is_force){
		if(!m_initialized) { initialize(); }

		if(!is_force) {
			if(item_count_x == this.item_count_x && item_count == this.item_count) { return; }
		}

		this.m_item_count_x = item_count_x;
		this.m_item_count = item_count;

		// 1未満になってはいけない
		if(m_item_count_x < 1) { m_item_count_x = 1; }
		if(m_item_count < 0) { m_item_count = 0; }

		// Same rebuild sequence as the count-only overload; changing the column count also changes
		// every row wrap in layout.
		if(!m_is_load_atlas) {
			return;
		}

		calcLength();
		createShowItem();
		calcMapIndex();
		applyScroll();	// 再描画させる
	}

	// ------------------------------------
	// 
	// @brief アイテム番号の座標に移動
	// 
	// @param[index]	リスト番号（0 ～ アイテム総数-1）
	// @param[is_quake]	移動先へのゆれを発生させます。
	// 
	// ------------------------------------
	public virtual void setItemIndex(int index,bool is_quake){

		// 未初期化なら初期化.
		if(!m_initialized) { initialize(); }

		// 現在位置の設定
		this.setTarget(this.getPosForItemIndex(index),true);

		// Runs updateScroll at once with m_is_skip raised, then lowers it, so the list is redrawn
		// at the target within this call.
		if(!is_quake) {
			// ゆれが発生しないようにするフラグセット
			this.m_is_skip = true;
			updateScroll();
			// フラグを drop させる
			m_is_skip = false;
		}
	}

	// ------------------------------------
	// 
	// @brief [Secret] 初期化。登録処理.
	// 
	// @return trueで成功.falseで失敗.
	// ------------------------------------
	protected override bool _initialize(){

		// 不正対応.
		if(item_count_x < 1) { m_item_count_x = 1; }
		// Normalised before base._initialize so any work it triggers sees valid counts.
		if(item_count < 0) { m_item_count = 0; }

		// 基底の初期化処理へ
		if(!base._initialize()){
			return false;
		}


		// One empty pool per template; createShowItem fills them.
		m_item_lists = new List<DynamicMultiItemListItem>[m_org_items.Length];
		for(int i=0;i<m_item_lists.Length;i++) {
			m_item_lists[i] = new List<DynamicMultiItemListItem>();
		}
		m_item_use_counts = new int[m_org_items.Length];

		AtlasSettings atlas_settings_obj = NGUITools.FindInParents<AtlasSettings>(this.gameObject);
		if(atlas_settings_obj != null) {
			// The guard makes the callback act only once. If it fires after initialization has
			// finished, a forced setItemCount rebuilds and redraws. If it fires while
			// m_initialized is still false, only the layout and pools are built, and drawing waits
			// for a later scroll or count change.
			atlas_settings_obj.setAtlas(()=>{
				if(m_is_load_atlas) { return; }
				m_is_load_atlas = true;

				if(m_initialized) {
					// 初期化完了済み
					setItemCount(m_item_count,true);
				} else {
					// 初期化中(アトラスロード中)
					calcLength();
					createShowItem();
				}
			});
			atlas_settings_obj = null;
		} else {
			// With no AtlasSettings ancestor, the atlas counts as loaded immediately.
			m_is_load_atlas = true;
			calcLength();
			createShowItem();
		}

		return true;
	}

	// ------------------------------------
	// 
	// @brief 移動先の更新
	// 
	// ------------------------------------
	// スクロールバードラッグ中はスキップ
	protected override void updateTarget() {
		// While the scrollbar thumb is held, the target is left alone.
		if(m_scrollbar != null && m_scrollbar.thumb != null && m_scrollbar.thumb.IsPress) {
			return;
		}

		if(isScroll()) {
			if(m_is_press) {
				updateTargetPress();
			} else {
				// プレスではない場合は、移動先の現在位置に移す
				setTarget(m_target,true);
			}
		}
	}

	// ------------------------------------
	// 
	// @brief スクロール更新
	// 
	// ------------------------------------
	protected override void updateScroll() {
		// スクロール更新
		runScroll();
		// MapIndexの計算
		calcMapIndex();
		// スクロールの適用
		applyScroll();
	}

	// ------------------------------------
	// 
	// @brief アイテムの表示更新
	// 
	// ------------------------------------
	protected void updateItemShow() {
		for(int i=0;i<m_item_lists.Length;i++) {
			for(int j=0;j<m_item_lists[i].Count;j++) {
				// getUnUsedItem hands out copies from the front of each pool, so the copies in use
				// are exactly the first m_item_use_counts[i].
				m_item_lists[i][j].gameObject.SetActive(j < m_item_use_counts[i]);
			}
		}
	}

	// ------------------------------------
	// 
	// @brief スクロール位置の適用
	// 
	// ------------------------------------
	// アイテムの実表示を変える処理
	protected override void applyScroll() {
		// Returns early when no pool exists yet or the item count is zero.
		if(m_items == null) {
			return;
		}

		if(m_item_count <= 0) {
			return;
		}

		updateScrollBar();

		List<ItemLayout> item_layout_list = getHitItemLayoutList();
		Vector3 pos = getScrollPos();

		// The view rectangle in content space. Scroll x is negated, and scroll y is used as is,
		// because layout y is stored negative and negated below. Example: a scroll position of
		// (-220, 55) with a 400×300 view gives x 220..620 and y 55..355.
		float hit_sx = -pos.x;
		float hit_ex = hit_sx + m_size.x;
		float hit_sy = pos.y;
		float hit_ey = hit_sy + m_size.y;

		// 使用数のリセット
		for(int i=0;i<m_item_use_counts.Length;i++) {
			m_item_use_counts[i] = 0;
		}

		for(int i=0;i<item_layout_list.Count;i++) {
			ItemLayout item_layout = item_layout_list[i];

			// 元アイテム
			DynamicMultiItemListItem item = m_org_items[item_layout.item_kind];

			// コピー先アイテムの位置
			float sx = item_layout.item_pos.x;
			float sy = -item_layout.item_pos.y;
			float ex = sx + item.size.x;
			float ey = sy + item.size.y;

			// 当たり判定
			if(ex < hit_sx || hit_ex < sx) { continue; }
			if(ey < hit_sy || hit_ey < sy) { continue; }

			// コピー先アイテムを取得
			DynamicMultiItemListItem copied_item = getUnUsedItem(item_layout.item_kind);
			// When a kind's pool is exhausted, the cell is skipped and stays blank. Otherwise the
			// copy gets the layout's index and position, and notifyScroll redraws it only if that
			// index changed.
			if(copied_item == null) { continue; }

			// インデックス更新
			copied_item.index = item_layout.item_index;

			// 位置更新
			copied_item.pos = (Vector3)item_layout.item_pos;

			// アイテムの再構築
			copied_item.notifyScroll();
		}

		// 使用数に応じて表示のon/offを内部で切り替え
		updateItemShow();
	}

	// ------------------------------------
	// 
	// @brief レイアウト情報の割り振り
	// 
	// ------------------------------------
	// markメモ。 row = 行。横の並びのこと
	protected void layout() {
		// Walks indexes 0 to m_item_count-1 and asks template 0 for each index's kind; kind -1
		// leaves the index out entirely.
		m_item_layout_list.Clear();

		// This template's index is overwritten for every index so that its getItemKind answers for
		// that index.
		DynamicMultiItemListItem org_item = m_org_items[0];

		int item_cost_x = 0;
		int cost_y = 0;
		int cost_max_y = 0;
		float pos_x = 0;
		float pos_y = 0;
		float pos_min_y = 0;
		for(int i=0;i<m_item_count;i++) {
			org_item.index = i;
			int item_kind = org_item.getItemKind();
			if(item_kind == -1) { continue; } // -1は表示しない
			DynamicMultiItemListItem item = m_org_items[item_kind];

			// 行（横）に収まり切れない場合
			if(item_cost_x > 0 && item_cost_x + item.item_cost_x > m_item_count_x) {
				// Wraps before placing when the cell would overflow a non-empty row, so a cell
				// wider than the row still gets a row of its own.
				item_cost_x = 0;
				cost_y = cost_max_y;
				pos_x = 0f;
				pos_y = pos_min_y;
			}

			// レイアウトの追加
			ItemLayout item_layout = new ItemLayout();
			item_layout.item_index = i;
			item_layout.item_kind = item_kind;
			// Example: with m_item_count_x 3, costs of 1, size 100×50 and margin 10×5, indexes 0,
			// 1 and 2 sit at x 0, 110 and 220 with y 0, and index 3 starts at (0, -55).
			item_layout.item_pos = new Vector2(pos_x,pos_y);
			m_item_layout_list.Add(item_layout);

			// 行（x）の状態
			item_cost_x += item.item_cost_x;

			// 最大段（Y）の状態
			int calc_y = cost_y + item.item_cost_y;
			if(calc_y > cost_max_y) {
				cost_max_y = calc_y;
			}

			// 横位置
			pos_x += item.size.x + m_margin.x;

			// 最大の位置
			float calc_min_y = pos_y + -(item.size.y + m_margin.y);
			if(calc_min_y < pos_min_y) {
				pos_min_y = calc_min_y;
			}

			// Wraps immediately once a row is exactly full.
			if(item_cost_x >= m_item_count_x) {
				item_cost_x = 0;
				cost_y = cost_max_y;
				pos_x = 0f;
				pos_y = pos_min_y;
			}
		}
	}

	// ------------------------------------
	// 
	// @brief マッピング
	// 
	// ------------------------------------
	// 段（縦）と列（横）の分割された部分を作り、その部分に表示するアイテムのリストを管理する。
	protected void mapping() {

		// Lays view-sized tiles over the content from the origin and adds each overlapping layout
		// to each tile it touches, so a cell straddling a tile boundary appears in several tiles.
		// Example: with 2×3 tiles the keys are 0..5, and key 3 is the second tile across in the
		// second tile row.
		m_mapping_list.Clear();

		float org_hit_sx = 0;
		float org_hit_ex = m_size.x;
		float org_hit_sy = 0;
		float org_hit_ey = m_size.y;

		float hit_sx = org_hit_sx;
		float hit_ex = org_hit_ex;
		float hit_sy = org_hit_sy;
		float hit_ey = org_hit_ey;

		// Despite their names, col counts tiles downward and row counts tiles across.
		for(int col=0;col<m_map_length_y;col++) {
			for(int row=0;row<m_map_length_x;row++) {
				MappingData mapping_data = new MappingData();

				for(int i=0;i<m_item_layout_list.Count;i++) {
					ItemLayout item_layout = m_item_layout_list[i];

					// 元アイテム
					DynamicMultiItemListItem item = m_org_items[item_layout.item_kind];

					// コピー先アイテムの位置
					float sx = item_layout.item_pos.x;
					float sy = -item_layout.item_pos.y;
					float ex = sx + item.size.x;
					float ey = sy + item.size.y;

					// 当たり判定
					if(ex < hit_sx || hit_ex < sx) { continue; }
					if(ey < hit_sy || hit_ey < sy) { continue; }

					mapping_data.item_layout_list.Add(item_layout);
				}

				m_mapping_list.Add(row + m_map_length_x*col,mapping_data);

				// マッピング範囲の横位置更新
				hit_sx += m_size.x;
				hit_ex += m_size.x;
			}

			// マッピング範囲の左位置リセットして、マッピング範囲の縦位置更新
			hit_sx = org_hit_sx;
			hit_ex = m_size.x;
			hit_sy += m_size.y;
			hit_ey += m_size.y;
		}
	}

	// ------------------------------------
	// 
	// @brief [Secret] スクロール範囲の計算
	// 
	// ------------------------------------
	protected override void calcLength() {

		// The content extent is the farthest right and bottom cell edge; the scroll length is the
		// content size minus the view size, or 0 when the content fits.
		layout();

		float item_length_x = 0;
		float item_length_y = 0;

		for(int i=0;i<m_item_layout_list.Count;i++) {
			ItemLayout item_layout = m_item_layout_list[i];
			DynamicMultiItemListItem item = m_org_items[item_layout.item_kind];

			// 最大位置を求める
			float temp_x = item_layout.item_pos.x + item.size.x;
			float temp_y = -item_layout.item_pos.y + item.size.y;

			if(temp_x > item_length_x) { item_length_x = temp_x; }
			if(temp_y > item_length_y) { item_length_y = temp_y; }
		}

		m_range.x = item_length_x;
		m_item_range.x = item_length_x;
		m_length.x = (m_size.x <= m_item_range.x) ? (m_item_range.x - m_size.x) : 0f;
		{
			// Rounds the ratio up. Example: content 520 high in a 200-high view gives 2.6, so 3
			// tiles; a zero view size gives 1.
			float map_length_x = (m_size.x > 0f) ? item_length_x / m_size.x : 1f;
			m_map_length_x = (int)map_length_x;
			if(m_map_length_x < map_length_x) { m_map_length_x ++; }
			if(m_map_length_x < 1) { m_map_length_x = 1; }
		}

		m_range.y = item_length_y;
		m_item_range.y = item_length_y;
		m_length.y = (m_size.y <= m_item_range.y) ? (m_item_range.y - m_size.y) : 0f;
		{
			float map_length_y = (m_size.y > 0f) ? item_length_y / m_size.y : 1f;
			m_map_length_y = (int)map_length_y;
			if(m_map_length_y < map_length_y) { m_map_length_y ++; }
			if(m_map_length_y < 1) { m_map_length_y = 1; }
		}

		// scrollbarのresize処理
		if(m_scrollbar != null) {
			if(m_scrollbar.isDirH()) {
				// The range is the larger of content and view, and the page is the view size; the
				// scrollbar is shown only while its length is positive.
				m_scrollbar.setRange(0f,(m_item_range.x > m_size.x) ? m_item_range.x : m_size.x,false);
				m_scrollbar.setPage(m_size.x,false);
			} else if(m_scrollbar.isDirV()) {
				m_scrollbar.setRange(0f,(m_item_range.y > m_size.y) ? m_item_range.y : m_size.y,false);
				m_scrollbar.setPage(m_size.y,false);
			}
			m_scrollbar.gameObject.SetActive((m_scrollbar.length > 0f) ? true : false);
		}

		// Must run last, because it uses the tile counts and layouts computed above.
		mapping();
	}

	// ------------------------------------
	// 
	// @brief スクロールでリサイクルするアイテムの作成
	// 
	// ------------------------------------
	protected virtual void createShowItem() {

		// Sizes each kind's pool to cover one view plus one extra row or column in the scrolling
		// direction. Example: a 400×300 view, a 100×50 template, a 10×10 margin, m_item_count_x 3
		// and vertical scrolling give 400/110 rounded up to 4, clamped to 3 across; and 300/60 = 5
		// plus 1, giving 6 down; so 18 copies.
		List<DynamicMultiItemListItem> item_objs = new List<DynamicMultiItemListItem>();

		// m_items is rebuilt below from all the pools.
		this.m_items = null;

		for(int i=0;i<m_org_items.Length;i++) {
			DynamicMultiItemListItem org_item = m_org_items[i];
			List<DynamicMultiItemListItem> item_objs_1_type = m_item_lists[i];

			// アイテムの縦横を座標を求める
			float cost_x = org_item.size.x + m_margin.x;
			float cost_y = org_item.size.y + m_margin.y;

			int item_width_max = 0;
			int item_height_max = 0;
			int item_count = 0;
			int org_item_count_x = org_item.item_cost_x;
			int org_item_count_y = org_item.item_cost_y;
			if(org_item_count_x <= 0) { org_item_count_x = 1; }
			if(org_item_count_y <= 0) { org_item_count_y = 1; }

			// マージンがないと割れる
			if(cost_x != 0f) {
				// Rounds up, so a partly visible column still gets a copy.
				item_width_max = (int)(m_size.x / cost_x);
				if(m_size.x > cost_x * item_width_max) { item_width_max ++; }

				// The extra copy covers the partial column that appears while scrolling
				// horizontally.
				if(isScrollH()) { item_width_max ++; }
			}
			// Caps the copies across at how many of this kind fit in one row, or at 1 when the
			// kind fills or exceeds a row; a zero cost leaves 0, which the clamp raises to 1.
			item_width_max = Mathf.Clamp(item_width_max,1,(org_item_count_x < this.item_count_x) ? this.item_count_x / org_item_count_x : 1);

			if(cost_y != 0f) {
				item_height_max = (int)(m_size.y / cost_y);
				if(m_size.y > cost_y * item_height_max) { item_height_max ++; }

				if(isScrollV()) { item_height_max ++; }
			}
			// There can be no more rows of copies than there are items.
			item_height_max = Mathf.Clamp(item_height_max,1,this.item_count);

			item_count = item_width_max * item_height_max;

			// Surplus copies are deactivated and destroyed; any shortfall is instantiated from the
			// template under m_connect_obj.
			if(item_objs_1_type.Count > item_count) {
				for(int j=item_count;j<item_objs_1_type.Count;j++) {
					GameObject obj = item_objs_1_type[j].gameObject;
					obj.SetActive(false);
					GameObject.Destroy(obj);
				}
				item_objs_1_type.RemoveRange(item_count,item_objs_1_type.Count - item_count);
			}

			// 再生成
			if(item_objs_1_type.Count < item_count) {
				for(int j=item_objs_1_type.Count;j<item_count;j++) {
					GameObject obj = GameObject.Instantiate(org_item.gameObject);
					GameObjectMgr.setTransform(ref obj,m_connect_obj.transform,true,true);
					obj.gameObject.SetActive(true);
					DynamicMultiItemListItem item = obj.gameObject.GetComponent<DynamicMultiItemListItem>();
					item_objs_1_type.Add(item);
				}
			}

			item_objs.AddRange(item_objs_1_type);
		}

		// m_items lists all kind-0 copies first, then kind 1, and so on.
		m_items = item_objs.ToArray();
	}



	// ------------------------------------
	// 
	// @brief マップインデックスの計算
	// 
	// ------------------------------------
	protected virtual void calcMapIndex() {
		// Example: a 400-wide view scrolled to x -900 gives hit_sx 900, so tile column 2.
		Vector3 pos = getScrollPos();
		float hit_sx = -pos.x;
		float hit_sy = pos.y;

		// Tile index of the view's top-left corner, clamped to the last tile. A m_size of zero
		// is not guarded here.
		m_map_index_x = (int)(hit_sx / m_size.x);
		m_map_index_y = (int)(hit_sy / m_size.y);

		if(m_map_index_x >= m_map_length_x) { m_map_index_x = m_map_length_x - 1; }
		if(m_map_index_y >= m_map_length_y) { m_map_index_y = m_map_length_y - 1; }
	}



	// ------------------------------------
	// 
	// @brief アイテムの取得
	// 
	// ------------------------------------
	protected DynamicMultiItemListItem getUnUsedItem(int item_kind) {
		// Returns null when the kind has no pool or all its copies are already in use this pass;
		// the cursor advances only when a copy is returned.
		if(item_kind >= m_item_lists.Length) { return null; }

		int item_index = m_item_use_counts[item_kind];
		if(item_index >= m_item_lists[item_kind].Count) { return null; }
		DynamicMultiItemListItem item = m_item_lists[item_kind][item_index];
		m_item_use_counts[item_kind] ++;

		return item;
	}

	// ------------------------------------
	// 
	// @brief レイアウトの取得
	// 
	// ------------------------------------
	protected ItemLayout getItemLayoutForItemIndex(int item_index) {
		if (m_item_layout_list.Count <= 0)
			return null;
		// A linear search; returns null when no layout carries this index.
		return m_item_layout_list.Find(a => a.item_index == item_index);
	}

	// ------------------------------------
	// 
	// @brief ヒットリストの取得
	// 
	// ------------------------------------
	protected List<MappingData> getHitMappingList() {
		List<MappingData> list = new List<MappingData>();

		// With a single tile, its entry is the only candidate.
		if(m_mapping_list.Count <= 1) {
			// 1画面のみ
			int index = map_index;
			if(m_mapping_list.ContainsKey(index)) {
				list.Add(m_mapping_list[index]);
			}
		} else {
			List<int> index_list = new List<int>();

			// 周辺の更新（３×３）
			for(int j=-1;j<2;j ++) {
				int temp_row = m_map_index_y + j;
				if(temp_row < 0) { continue; }
				// Later rows and columns only grow, so the loop stops at the first one out of
				// range.
				if(temp_row >= m_map_length_y) { break; }

				for(int i=-1;i<2;i ++) {
					int temp_col = m_map_index_x + i;
					if(temp_col < 0) { continue; }
					if(temp_col >= m_map_length_x) { break; }

					index_list.Add(temp_col + m_map_length_x*temp_row);
				}
			}


			for(int i=0;i<index_list.Count;i++) {
				int index = index_list[i];
				if(! m_mapping_list.ContainsKey(index)) { continue; }
				list.Add(m_mapping_list[index]);
			}
		}

		return list;
	}

	// ------------------------------------
	// 
	// @brief ヒットしたレイアウトリストの取得
	// 
	// ------------------------------------
	protected List<ItemLayout> getHitItemLayoutList() {
		List<ItemLayout> item_layout_list = new List<ItemLayout>();

		// ヒットした範囲ごとにレイアウトを取得
		List<MappingData> mapping_list = getHitMappingList();
		if(mapping_list.Count > 0) {
			for(int i=0;i<mapping_list.Count;i++) {
				MappingData mapping_data = mapping_list[i];

				for(int j=0;j<mapping_data.item_layout_list.Count;j++) {
					ItemLayout item_layout =  mapping_data.item_layout_list[j];

					// すでに登録済み条件
					if(item_layout_list.Find(a=>a.item_index == item_layout.item_index) != null) { continue; }

					item_layout_list.Add(item_layout);
				}
			}
		}

		return item_layout_list;
	}

	// ------------------------------------
	// 
	// @brief アイテムポジションの取得
	// 
	// ------------------------------------
	protected Vector3 getPosForItemIndex(int item_index) {
		ItemLayout item_layout = getItemLayoutForItemIndex(item_index);
		Vector3 item_pos;
		if (item_layout != null) {
			// Negated so that scrolling to this target puts the cell's top-left at the view's
			// top-left. Example: a layout at (220, -55) gives (-220, 55), which applyScroll turns
			// back into a view starting at x 220, y 55.
			item_pos = new Vector3(-item_layout.item_pos.x, -item_layout.item_pos.y);
		} else {
			// An unknown index, or an empty layout list, scrolls to the origin.
			item_pos = Vector3.zero;
		}
		return item_pos;
	}
}
}

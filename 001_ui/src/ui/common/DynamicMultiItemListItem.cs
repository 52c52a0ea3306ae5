/*
 * A single recyclable cell for DynamicMultiItemList. The list assigns index, and notifyScroll
 * redraws through updateItem only when that index differs from the last one drawn successfully.
 * Subclasses override getItemKind, whose default of -1 hides every index, and set serialized costs
 * giving how many row units and rows the cell spans.
 */
using UnityEngine;


namespace ui.common {
/**
 * マルチ格子配置の動的アイテムリストUIの表示項目.
 * 行列段組の「セル」の1個分を表します.
 */
public class DynamicMultiItemListItem : CtrlClipItem {

	protected int m_index;

	/// <summary>
	/// Starts at -1 so the first notifyScroll always redraws.
	/// </summary>
	protected int m_old_index = -1;

	[SerializeField]
	protected int m_item_cost_x = 1;
	[SerializeField]
	protected int m_item_cost_y = 1;


	// ------------------------------------
	// 
	// @brief インデックス設定
	// 
	// ------------------------------------
	public int index {
		set { this.m_index = value; }
		get { return this.m_index; }
	}



	// ------------------------------------
	// 
	// @brief 横のコスト、値を返す.
	// 
	// ------------------------------------
	public int item_cost_x {
		get { return this.m_item_cost_x; }
	}

	// ------------------------------------
	// 
	// @brief 縦のコスト、値を返す.
	// 
	// ------------------------------------
	public int item_cost_y {
		get { return this.m_item_cost_y; }
	}



	// ------------------------------------
	// 
	// @brief アイテムの更新
	// 
	// ------------------------------------
	public override void update() {
		if(updateItem()) {
			// Recorded only when updateItem succeeds, so a failed draw is retried on the next
			// notifyScroll.
			m_old_index = m_index;
		}
	}



	// ------------------------------------
	// 
	// @brief アイテムタイプ取得
	// 
	// ------------------------------------
	public virtual int getItemKind() { return -1; }

	// ------------------------------------
	// 
	// @brief スクロールの通知を受けた際の呼び出し
	// 
	// ------------------------------------
	public override void notifyScroll() {
		// アイテムのインデックスに変化なしで処理しない.
		if(m_index == m_old_index) {
			return;
		}

		update();
	}
}
}

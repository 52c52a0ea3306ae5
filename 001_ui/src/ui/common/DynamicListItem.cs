using UnityEngine;

namespace ui.common {
/// <summary>
/// リストスクロールアイテムクラス
/// </summary>
public class DynamicListItem : CtrlClipItem {
	/// <summary>
	/// Setting index does not redraw; notifyScroll or update redraws when it differs from the last
	/// index drawn.
	/// </summary>
	public int index { get { return m_index; } set { m_index = value; } }	//	index.
	// Other names callers use for the same index.
	public int itemIndex { get { return m_index; } set { m_index = value; } }
	public int item_index { get { return m_index; } set { m_index = value; } }
	public int dataIndex { get { return m_index; } set { m_index = value; } }

	protected int m_index;									//	インデックス.
	protected int m_old_index = -1;							//	旧インデックス.

    /// <summary>
    /// リストアイテムの更新メソッド
    /// </summary>
    public override void update()
    {
        // m_old_index is updated only when updateItem reports success, so a failed draw is tried
        // again on the next notifyScroll.
        if (updateItem() == true)
        {
            m_old_index = m_index;
        }
    }

	/// <summary>
    /// スクロール位置変更通知.
    /// </summary>
    public override void notifyScroll()
    {
        if (m_index == m_old_index)
        {
            return;
        }
        update();
    }
}
}

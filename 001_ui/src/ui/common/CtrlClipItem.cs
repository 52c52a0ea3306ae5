/*
 * Provides the base for items placed inside a CtrlClip. The clip reads the item's size, scaled by
 * its local scale, to work out its scroll bounds, and finds items by raycasting against their
 * colliders. On Awake each item gets or adds a BoxCollider, sized from the hit size and offset for
 * the pivot. The notify methods are empty hooks that the clip calls on press, click, release,
 * hover, double-click and scroll, for subclasses to override.
 */
using UnityEngine;

namespace ui.common {
/// <summary>
/// コントロールクリップ内に存在するアイテム
/// </summary>
public class CtrlClipItem : INSMonoBehaviour {
	/// <summary>
	/// サイズ
	/// </summary>
	[SerializeField]
	protected Vector2 m_size;
	/// <summary>
	/// サイズ設定
	/// </summary>
	public Vector3 size {
		// The returned size includes the local scale, but the setter stores the value unscaled.
		get { return new Vector3(m_size.x * transform.localScale.x, m_size.y * transform.localScale.y, 0f); }
		set { m_size.Set(value.x, value.y); }
	}

	// ピボット
	[SerializeField]
	protected UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;
	// ボックスコライダー
	protected BoxCollider m_boxcolider;
	// 当たり判定
	[SerializeField]
	protected Vector2 m_hit_size;
	/// <summary>
	/// 当たり判定サイズ設定
	/// </summary>
	public Vector3 hitsize {
		get { return new Vector3(m_hit_size.x * transform.localScale.x, m_hit_size.y * transform.localScale.y, 0f); }
		set {
			m_hit_size.Set(value.x, value.y);
			if(m_boxcolider != null){
				// The collider uses the unscaled hit size, since collider sizes are in local space
				// where the scale already applies.
				m_boxcolider.center = calcCenter(m_hit_size);
				m_boxcolider.size = new Vector3(m_hit_size.x, m_hit_size.y, 0f);
			}
		}
	}

	// 座標
	private Transform m_transform;
	public Vector3 pos {
		get { if(m_transform == null) { m_transform = transform; } return m_transform.localPosition; }
		set { if(m_transform == null) { m_transform = transform; } m_transform.localPosition = value; }
	}

	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	/**
	 * 初期化
	 */
	protected virtual void Awake()
	{
		if(m_transform == null) { m_transform = transform; }
		if(m_boxcolider == null) {
			m_boxcolider = gameObject.GetComponent<BoxCollider>();
			if(m_boxcolider == null){
				m_boxcolider = gameObject.AddComponent<BoxCollider>();
			}
		}
		if(m_boxcolider != null) {
			// Writing the serialized hit size again makes the setter size and centre the collider.
			hitsize = m_hit_size;
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	public virtual void update()
	{
		updateItem();
	}

	/// <summary>
	/// 通知するクリック
	/// </summary>
	public virtual void notifyClick(bool arg_clicked)
	{
	}

	/// <summary>
	/// 通知するマウスオーバー
	/// </summary>
	public virtual void notifyMouseOver()
	{
	}

	/// <summary>
	/// 通知するマウスアウト
	/// </summary>
	public virtual void notifyMouseOut()
	{
	}

	/// <summary>
	/// 通知するプレス
	/// </summary>
	public virtual void notifyPress(bool arg_pressed)
	{
	}

	/// <summary>
	/// 通知するリリース
	/// </summary>
	public virtual void notifyRelease(bool arg_clicked)
	{
	}

	/// <summary>
	/// 通知するダブルクリック
	/// </summary>
	public virtual void notifyDoubleClick(bool arg_clicked)
	{
	}

	/// <summary>
	/// 通知するスクロール
	/// </summary>
	public virtual void notifyScroll()
	{
	}

	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////
	/**
	 * アイテムを更新
	 */
	protected virtual bool updateItem()
	{
		return true;
	}

	/// <summary>
	/// 中心を計算
	/// </summary>
	protected Vector3 calcCenter(Vector3 arg_size)
	{
		Vector3 center = Vector3.zero;
		switch(m_pivot){
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			// The centre is moved so the box extends away from the pivot. For TopLeft with size
			// (100, 40) the centre is (50, -20). For Center it stays (0, 0).
			center.x = arg_size.x * 0.5f;
			break;

		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			center.x = -(arg_size.x * 0.5f);
			break;
		}
		switch(m_pivot){
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			center.y = -(arg_size.y * 0.5f);
			break;

		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			center.y = arg_size.y * 0.5f;
			break;
		}
		return center;
	}
}
}

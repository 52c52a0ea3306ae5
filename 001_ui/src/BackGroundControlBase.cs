using UnityEngine;

/// <summary>
/// 背景コントロールベース.
/// </summary>
public class BackGroundControlBase : INSMonoBehaviour
{
	protected BackGroundControlManage m_bg_ctrl_mgr;		//!<背景コントロールマネージャ

	/// <summary>
	/// 背景コントロールマネージャの探索.
	/// </summary>
	/// <value>The bg ctrl mgr.</value>
	protected BackGroundControlManage bg_ctrl_mgr
	{
		get {
			if(m_bg_ctrl_mgr == null)
			{
				// FindObjectOfType is only repeated while the result is still null, so the search
				// keeps retrying until a manager exists.
				m_bg_ctrl_mgr = FindObjectOfType<BackGroundControlManage>();
			}

			return m_bg_ctrl_mgr;
		}
	}

	/// <summary>
	/// 初期化とシーン内の背景コントローラに登録.
	/// </summary>
	protected virtual void Awake()
	{
		// Registers with the manager when one exists; without a manager, this object receives no
		// updates from it.
		if(bg_ctrl_mgr != null)
		{
			m_bg_ctrl_mgr.Entry(this);
		}
	}

	/// <summary>
	/// 開放処理.
	/// </summary>
	protected override void OnDestroy()
	{
		if(bg_ctrl_mgr != null)
		{
			// Unregisters before the base teardown so that the manager does not keep a destroyed
			// entry.
			m_bg_ctrl_mgr.Release(this);
		}
		base.OnDestroy ();
	}

	/// <summary>
	/// 背景を更新(ガチャシーンの画面変更時).
	/// </summary>
	/// <param name="vartical">Vartical.</param>
	/// <param name="horizonal">Horizonal.</param>
	public virtual void UpdateBackGround(float vartical, float horizonal)
	{
	}
}

using UnityEngine;

/// <summary>
/// ローディングUI管理.
/// </summary>
public class LoadingUIMgr
{
	//=============================================
	// 定数.
	//=============================================
	/** ループのアニメーション名.  */
	private static readonly string LOADING_ANIM_NAME = "Loading_Load01_Loop_00";

	//=============================================
	// 変数.
	//=============================================
	/** Loading画面のゲームオブジェクト.  */
	private static GameObject m_loading_obj = null;
	/** 表示のカウント.  */
	private static int m_show_count = 0;

	//=============================================
	// メソッド.
	//=============================================
	/// <summary>
	/// UI削除.
	/// </summary>
	public static void delete()
	{
		// UIの削除.
		if ( m_loading_obj != null )
		{
			GameObject.Destroy( m_loading_obj );
			m_loading_obj = null;
		}
		// Resetting the count means the next show always starts a fresh request.
		m_show_count = 0;
	}

	/// <summary>
	/// ローディング画面表示.
	/// </summary>
	public static void show()
	{
		if ( m_show_count<0 )
		{
			m_show_count = 0;
		}
		m_show_count++;

		// The count is raised first, so only the first caller in a nesting creates the overlay
		// and a creation callback that runs at once already sees it shown.
		if ( m_show_count == 1 )
		{
			// 生成＆配置.
			UIMgr.create2DAsync( "Loading_Load01", Global.getAnchor( Global.ANCHOR.RB ).transform, ( GameObject obj ) =>
			{
				if ( obj == null )
				{
					//ぬるぽ
					return;
				}

				if ( !isShow() )
				{
					GameObject.Destroy( obj );
					return;
				}

				// A second request can be issued if the count drops to zero and rises again before
				// this callback runs, so any earlier instance is dropped to keep a single overlay.
				GameObject.Destroy( m_loading_obj );

				// 置き換え.
				m_loading_obj = obj;

				// Keeps the overlay alive across scene loads; it is then moved under the UI root,
				// away from the anchor it was created on.
				GameObject.DontDestroyOnLoad( m_loading_obj );
				m_loading_obj.transform.parent = Global.getUIRoot().transform;
				GameObject obj_set = m_loading_obj.transform.Find( "Anm_Set" ).gameObject;
				// アニメーション再生.
				Animation anim = obj_set.GetComponent<Animation>();

				anim.Play( LOADING_ANIM_NAME );
			}, null );
		}
	}

	/// <summary>
	/// ローディング画面非表示.
	/// </summary>
	public static void hide()
	{
		// Calls to show and hide are paired; extra hides are clamped so they cannot leave a debt.
		m_show_count--;

		if ( m_show_count < 0 )
		{
			m_show_count = 0;
		}

		// 非表示&Nullチェック.
		if ( !isShow() && m_loading_obj != null )
		{
			GameObject.Destroy( m_loading_obj );
			m_loading_obj = null;
		}
	}

	/// <summary>
	/// 表示フラグがたったかどうか.
	/// </summary>
	/// <returns>ローディングが表示可能かどうか.</returns>
	public static bool isShow()
	{
		return ( ( m_show_count > 0 ) && ( true ) );
	}

	/// <summary>
	/// ローディング画面が実態あるかどうか.
	/// </summary>
	/// <returns>ローディングUIの実態があるかどうか.</returns>
	public static bool isValidUI()
	{
		// 管理用データ取得.
		return ( ( m_loading_obj != null ) && ( true ) );
	}
}

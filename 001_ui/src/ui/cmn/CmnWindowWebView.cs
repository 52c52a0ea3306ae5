/*
 * Frame around a web view. It plays fade-in and fade-out animations, toggles its close button and
 * loading indicator, and forwards a close click to WebMgr, which does the actual closing.
 */
using UnityEngine;

namespace ui.cmn
{
// WebViewウインドウ.
public class CmnWindowWebView : INSMonoBehaviour
{
	private static string OPEN_ANIM_NAME = "Cmn_Fade_In_00";
	private static string CLOSE_ANIM_NAME = "Cmn_Fade_Out_00";


	[SerializeField] private GameObject m_close_btn_obj = null;
	[SerializeField] private GameObject m_indicator_obj	= null;

	//--------- 
	[SerializeField] private int m_width = 0;

	/// <summary>
	/// Width as set in the inspector; nothing here changes it.
	/// </summary>
	public int width 
	{ get { return m_width ; } }


	// ------------------------------------------------
	public void open()
	{
		// Stopping first restarts the fade from its beginning, even if another fade is mid-play.
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play(OPEN_ANIM_NAME);
	}

	// ------------------------------------------------
	public void close()
	{
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play(CLOSE_ANIM_NAME);
	}

	// ------------------------------------------------
	public void showCloseButton(bool _show)
	{
		m_close_btn_obj.SetActive(_show);
	}

	public void showIndicator(bool _show)
	{
		m_indicator_obj.SetActive(_show);
	}

	// ------------------------------------------------
	public void onClickClose()
	{
		WebMgr.Instance.closeWeb();
	}
}


} // namespace ui.cmn

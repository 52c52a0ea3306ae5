// Stand-in for the in-app web view plugin (WebViewObject); shows and fetches nothing.
using System;

public class WebViewObject : UnityEngine.MonoBehaviour
{
	// Callbacks in the order Init takes them: call from page script, load started, load finished, load error.
	private Action<string>[] m_callbacks;
	private bool m_transparent;
	private string m_user_agent;
	private int m_left, m_top, m_right, m_bottom;
	private bool m_visible;
	private string m_url;

	public void Init(Action<string>[] callbacks, bool transparent, string ua)
	{
		m_callbacks = callbacks;
		m_transparent = transparent;
		m_user_agent = ua;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_left = left;
		m_top = top;
		m_right = right;
		m_bottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		m_visible = v;
	}

	// The page is not fetched; the load is reported as started and finished.
	public void LoadURL(string url)
	{
		m_url = url;
		Call(1, url);
		Call(2, url);
	}

	// There is no page to run script in.
	public void EvaluateJS(string js)
	{
	}

	private void Call(int index, string arg)
	{
		if (m_callbacks != null && index < m_callbacks.Length && m_callbacks[index] != null) m_callbacks[index](arg);
	}
}

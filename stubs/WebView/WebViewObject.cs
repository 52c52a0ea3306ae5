// Stand-in for the in-app web view plugin (WebViewObject); fetches no page: the page's messages (CallFromJS) and links
// (LoadURL, relative to the page) come from taps, and the address it loads and what the game runs in the page are logged.
using System;

public class WebViewObject : UnityEngine.MonoBehaviour
{
	// Callbacks in the order Init takes them: call from page script, load started, load finished, load error.
	private Action<string>[] m_callbacks;
	private string m_url;

	public void Init(Action<string>[] callbacks, bool transparent, string ua)
	{
		m_callbacks = callbacks;
	}

	public void SetMargins(int left, int top, int right, int bottom) { }

	public void SetVisibility(bool v) { }

	// The page is not fetched; its address is logged (without its query, which carries the session) and the load is reported
	// as started and finished. A link of the page is taken relative to it.
	public void LoadURL(string url)
	{
		m_url = m_url == null ? url : new Uri(new Uri(m_url), url).AbsoluteUri;
		UnityEngine.Debug.Log("[webview] load " + m_url.Split('?')[0]);
		Call(1, m_url);
		Call(2, m_url);
	}

	// There is no page to run script in: what it would run (the results it shows) is logged.
	public void EvaluateJS(string js)
	{
		UnityEngine.Debug.Log("[webview] " + js);
	}

	// A message of the page's script ("unity:code:..."), handed to the callback the game registered for it.
	public void CallFromJS(string message)
	{
		Call(0, message);
	}

	private void Call(int index, string arg)
	{
		if (m_callbacks != null && index < m_callbacks.Length && m_callbacks[index] != null) m_callbacks[index](arg);
	}
}

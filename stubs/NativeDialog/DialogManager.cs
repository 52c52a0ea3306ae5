// Stand-in for the native OS dialog plugin (DialogManager); keeps the dialogs it is asked to show and logs them, shows nothing.
using System;
using System.Collections.Generic;

public class DialogManager
{
	static DialogManager s_instance;
	public static DialogManager Instance { get { if (s_instance == null) s_instance = new DialogManager(); return s_instance; } }

	string m_decide = "OK", m_cancel = "Cancel", m_close = "Close";
	int m_next_id;
	readonly Dictionary<int, Action<bool>> m_open = new Dictionary<int, Action<bool>>();

	/// <summary>Labels of the decide / cancel / close buttons for the dialogs shown after this.</summary>
	public void SetLabel(string decide, string cancel, string close)
	{
		m_decide = decide; m_cancel = cancel; m_close = close;
	}

	/// <summary>Two-button (decide / cancel) dialog; returns its id.</summary>
	public int ShowSelectDialog(string msg, Action<bool> del) { return open(string.Empty, msg, m_decide + "/" + m_cancel, del); }
	public int ShowSelectDialog(string title, string msg, Action<bool> del) { return open(title, msg, m_decide + "/" + m_cancel, del); }

	/// <summary>One-button (close) dialog; returns its id.</summary>
	public int ShowSubmitDialog(string msg, Action<bool> del) { return open(string.Empty, msg, m_close, del); }
	public int ShowSubmitDialog(string title, string msg, Action<bool> del) { return open(title, msg, m_close, del); }

	public void DissmissDialog(int id) { m_open.Remove(id); }

	int open(string title, string msg, string buttons, Action<bool> del)
	{
		int id = m_next_id++;
		m_open[id] = del;
		UnityEngine.Debug.Log("[DialogManager] #" + id + " " + title + ": " + msg + " [" + buttons + "]");
		return id;
	}
}

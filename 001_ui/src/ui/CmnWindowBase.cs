/*
 * Base for the common dialogs. It exposes WindowBase callbacks as events and subscribes to
 * back-key and scene-change notifications for the window's lifetime. It gates Open and Close
 * behind a counter of pending initialization waits. An Open requested during a wait is deferred
 * and replayed once the last InitWaitEnd brings the counter to zero.
 */
using UnityEngine;

namespace ui
{
namespace cmn
{
public class CmnWindowBase : WindowBase	{
	/// <summary>
	/// These events store nothing themselves; adding or removing a handler forwards it to the
	/// WindowBase callback.
	/// </summary>
	public event System.Action endedOpenAnimationFunc { 
		add {
			this.postOpenCallback += value;
		} 
		remove {
			this.postOpenCallback -= value;
		} 
	}
	public event System.Action endedCloseAnimationFunc { 
		add {
			this.postCloseCallback += value;
		} 
		remove {
			this.postCloseCallback -= value;
		} 
	}
	public event System.Action notifyBackFunc { 
		add {
			this.backKeyCallback += value;
		} 
		remove {
			this.backKeyCallback -= value;
		} 
	}
	public event System.Action destroyFunc { 
		add {
			this.destoroyCallback += value;
		} 
		remove {
			this.destoroyCallback -= value;
		} 
	}

	protected int init_wait_count;
	public bool isInitWaiting
	{
		get{ return 0 < init_wait_count; }
	}
	
	protected int open_request_count;

	protected override void Awake()
	{
		// Both subscriptions are removed in OnDestroy in matching pairs.
		InputMgr.getIns().m_notify_popup_back += NotifyBack;
		scene.SimpleSceneMgr.getIns().rendition_s_start_callback += OnSceneChange;
		Initialize();
	}
	
	protected override void OnDestroy()
	{
		InputMgr.getIns().m_notify_popup_back -= NotifyBack;
		scene.SimpleSceneMgr.getIns().rendition_s_start_callback -= OnSceneChange;
		base.OnDestroy();
	}
	protected void InitWait()
	{
		++init_wait_count;
	}
	protected void InitWaitEnd()
	{
		--init_wait_count;
		// Example: two InitWait calls and one Open give a wait count of 2 and 1 request; the first
		// InitWaitEnd leaves 1, and the second reaches 0, clears the request count and calls Open
		// once.
		if (0 >= init_wait_count)
		{
			if (0 < open_request_count)
			{
				open_request_count = 0;
				Open();
			}
		}
	}
	public void Open()
	{
		if (IsOpened)
		{
			return;
		}
		if (isInitWaiting)
		{
			// Deferred, not dropped; several requests made during a wait still replay as a single
			// Open.
			++open_request_count;
			return;
		}
		if (false == IsCanOpen())
		{
			return;
		}
		this.gameObject.SetActive(true);
		DoOpen();
		base.Open();
	}
	public void Close()
	{
		if (IsOpened == false)
		{
			return;
		}
		if (isInitWaiting)
		{
			--open_request_count;
			return;
		}
		DoClose();
		base.Close();
	}
	protected virtual void DoOpen() {}
	protected virtual void DoClose() {}
	protected virtual bool IsCanOpen() { return true; }

	protected virtual bool NotifyBack()
	{
		return base.OnNotifyBack();
	}
}
}
}

/*
 * Holds the current home event, the last event-show reply and a focus flag that follows scene
 * changes. EventShowSend stores a one-shot callback and sends the request. OnEventShowSend stores
 * the reply, or null plus an error dialog when res_code is nonzero, and then fires that callback
 * once. SetFocusFlg raises the flag and subscribes ReSetFlg to scene starts. ReSetFlg clears the
 * flag and unsubscribes as soon as a scene move leaves the allowed chain. HomeEventInfoEx compares
 * an event's end time with SVTime's current time.
 */
using menu;
using proto;
using System;
using UnityEngine;

public class EventPageMgr : TSingleton<EventPageMgr> {
	/// <summary>
	/// One-shot callback: set by EventShowSend and cleared by Callback before it is invoked.
	/// </summary>
	private Action callbackFunc;
	private HomeEventInfo homeEventInfo;
	private EventShowReceiveData eventShowData;
	/// <summary>
	/// True exactly while ReSetFlg is subscribed, so SetFocusFlg can avoid adding it twice.
	/// </summary>
	private bool focusFlg;
	public HomeEventInfo CurrentEventInfo
	{
		get
		{
			return this.homeEventInfo;
		}
		private set
		{
			this.homeEventInfo = value;
		}
	}
	public bool m_isEvent { get { return this.CurrentEventInfo != null; } }	// A home event is set.
	public EventShowReceiveData EventShowData
	{
		get
		{
			return this.eventShowData;
		}
		private set
		{
			this.eventShowData = value;
		}
	}
	public bool IsFocusFlg
	{
		get
		{
			return this.focusFlg;
		}
		private set
		{
			this.focusFlg = value;
		}
	}
	public void SetHomeEventInfo(HomeEventInfo info)
	{
		this.CurrentEventInfo = info;
		// Requires an active object named Menu_MainBtn carrying a Menu_ItemMgr when this is
		// called.
		Menu_ItemMgr menuItemMgr = GameObject.Find("Menu_MainBtn").GetComponent<Menu_ItemMgr>();
		menuItemMgr.SetEventObj(info);
	}
	public void EventShowSend(Action callback)
	{
		// A second call before the reply replaces the pending callback, so only the latest one
		// fires.
		this.callbackFunc = callback;
		proto_cl.ProtoMgr.instance.EventShowSend(new EventShowSendData());
	}
	public void OnEventShowSend(EventShowReceiveData receiveData, CommonReceiveData commonData)
	{
		if (commonData.res_code != 0)
		{
			// The stored reply is cleared so no stale result is read, and the callback still runs
			// after the dialog opens so the waiting caller is not left hanging.
			this.EventShowData = null;
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
			this.Callback();
			return;
		}
		this.EventShowData = receiveData;
		this.Callback();
	}
	public void SetFocusFlg()
	{
		// Without this guard ReSetFlg would be added once per call, while each later -= removes
		// only one subscription.
		if (!this.IsFocusFlg)
		{
			this.IsFocusFlg = true;
			TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback += new Action(this.ReSetFlg);
		}
	}
	private void Callback()
	{
		if (this.callbackFunc != null)
		{
			Action action = this.callbackFunc;
			// Clearing before invoking lets the callback call EventShowSend again without its new
			// callback being wiped.
			this.callbackFunc = null;
			action();
		}
	}
	private void ReSetFlg()
	{
		// Runs as a scene change starts: nowSceneID is the scene being left and nextSceneID the one being entered;
		// listed pairs keep the flag set, any other move among these scenes clears it and unsubscribes.
		int nowSceneID = TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID;
		int nextSceneID = TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID;
		// Example: event page to TEAM_START_MAKE keeps the flag, TEAM_START_MAKE to TEAMROOM keeps
		// it, TEAMROOM to BATTLE keeps it, and BATTLE to RESULT keeps it; from RESULT the default
		// case leaves both flag and subscription as they are.
		switch (nowSceneID)
		{
		case (int)scene.SCENE_ID.SCENE_EVENT_PAGE:
			if (nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_ONE || nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_MAKE || nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH)
			{
			}
			else
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		// Leaving TEAM_START_ONE clears the flag whatever the next scene is.
		case (int)scene.SCENE_ID.SCENE_TEAM_START_ONE:
			this.IsFocusFlg = false;
			TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			break;
		case (int)scene.SCENE_ID.SCENE_TEAM_START_MAKE:
			if (nextSceneID == (int)scene.SCENE_ID.SCENE_TEAMROOM || nextSceneID == (int)scene.SCENE_ID.SCENE_DECK || nextSceneID == (int)scene.SCENE_ID.SCENE_CHAT_EDIT)
			{
			}
			else
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		case (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
			if (nextSceneID == (int)scene.SCENE_ID.SCENE_TEAMROOM || nextSceneID == (int)scene.SCENE_ID.SCENE_DECK || nextSceneID == (int)scene.SCENE_ID.SCENE_CHAT_EDIT)
			{
			}
			else
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		case (int)scene.SCENE_ID.SCENE_TEAMROOM:
			if (nextSceneID == (int)scene.SCENE_ID.SCENE_BATTLE || nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH || nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_MAKE)
			{
			}
			else
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		case (int)scene.SCENE_ID.SCENE_BATTLE:
			if (nextSceneID != (int)scene.SCENE_ID.SCENE_RESULT)
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		case (int)scene.SCENE_ID.SCENE_DECK:
			if (nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH || nextSceneID == (int)scene.SCENE_ID.SCENE_CHAT_EDIT)
			{
			}
			else
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		case (int)scene.SCENE_ID.SCENE_CHAT_EDIT:
			if (nextSceneID == (int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH || nextSceneID == (int)scene.SCENE_ID.SCENE_DECK)
			{
			}
			else
			{
				this.IsFocusFlg = false;
				TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= new Action(this.ReSetFlg);
			}
			break;
		default:
			return;
		}
	}
}
/// <summary>
/// Validity checks for a HomeEventInfo; a null info counts as not valid, so Expired returns true
/// for it.
/// </summary>
internal static class HomeEventInfoEx
{
	public static bool StillValid(this HomeEventInfo info)
	{
		if (info == null)
		{
			return false;
		}
		// An end_time of 0 is treated as no valid event.
		if (info.end_time == 0L)
		{
			return false;
		}
		System.DateTime now = TSingleton<SVTime>.instance.GetNow();
		// end_time is read as Unix time and converted to local time; the event is valid only while
		// now is strictly earlier.
		System.DateTime d = Global.UnixTime.FromUnixTime((long)info.end_time).ToLocalTime();
		return now < d;
	}
	public static bool Expired(this HomeEventInfo info)
	{
		return !info.StillValid();
	}
}

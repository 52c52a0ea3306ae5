/*
 * Controls the room search button and keeps the search conditions in m_senddata between searches.
 * updateSearchWindow creates the search window asynchronously on first use, subscribes
 * onOKButtonFunc and leaves the window hidden. Until that load completes, OnClickSearch does
 * nothing. Confirming in the window copies its inputs into m_senddata and sends them through the
 * TeamLo scene's RoomSearchSend. Closing this button resets the window's search and copies its
 * data back.
 */
using System;
using UnityEngine;

/// <summary>
/// 部屋検索ボタンの制御
/// </summary>
public class TeamLoSideBtn : UI_InOutObject
{
	private TeamLo_PassWindow m_password_window = null;

	private proto.TeamBattleMultiRoomSearchSendData m_senddata = new proto.TeamBattleMultiRoomSearchSendData
	{
		pass = string.Empty,
		is_rookie = 0,
		searchid = 0,
		boss_groupid = 0,
		bossid = 0,
		is_auto = 0
	};

	private void Start()
	{
		// イベントページからの設定
		var teamLo = TSceneBaseBehaviourSingleton<TeamLo>.Instance;
		if (teamLo.eventFocus || TSingleton<EventPageMgr>.Instance.m_isEvent)
		{
			// When opened from an event page, searches start with searchid 4.
			this.m_senddata.searchid = 4;
		}
	}

	protected override void OnDestroy()
	{
		if (null != this.m_password_window)
		{
			// The handler is removed before the window, which this button holds, is destroyed.
			this.m_password_window.onOKButtonFunc -= this.onOKButtonFunc;
			GameObject.Destroy(this.m_password_window.gameObject);
			this.m_password_window = null;
		}

		base.OnDestroy();
	}

	public override void Close(Action act = null)
	{
		if (null != this.m_password_window)
		{
			this.m_password_window.resetRoomSearch();
			// Reset runs before the window's data is copied into m_senddata.
			this.m_password_window.getSearchData(ref this.m_senddata);
		}
		
		base.Close();
	}
	public void updateSearchWindow()
	{
		if (null == this.m_password_window)
		{
			UIMgr.create2DAsync("TeamLo_WindowSetup",
								Global.ANCHOR.C, Global.LAYER.N,
								(obj) =>
								{
									if (null == obj)
									{
										return;
									}

									this.m_password_window = obj.GetComponent<TeamLo_PassWindow>();
									if (null == this.m_password_window)
									{
										return;
									}

									this.m_password_window.onOKButtonFunc += this.onOKButtonFunc;

									this.m_password_window.updateSearchWindow();
									this.m_password_window.gameObject.SetActive(false);
								},
								this);
		}
		else
		{
			this.m_password_window.updateSearchWindow();
		}
	}

	public proto.TeamBattleMultiRoomSearchSendData getSearchData()
	{
		return this.m_senddata;
	}
	private void OnClickSearch()
	{
		if (null == this.m_password_window)
		{
			return;
		}

		this.m_password_window.Open();
	}
	private void onOKButtonFunc()
	{
		this.m_password_window.getSearchData(ref this.m_senddata);
		// is_auto is stored as a number and passed as a bool, true for any non-zero value.
		TSceneBaseBehaviourSingleton<TeamLo>.Instance.RoomSearchSend(this.m_senddata.pass, this.m_senddata.is_rookie, this.m_senddata.searchid, this.m_senddata.boss_groupid, this.m_senddata.bossid, this.m_senddata.is_auto != 0);
	}
}

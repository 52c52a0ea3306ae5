/*
 * Drives a retire-confirmation dialog over a CmnWindow02 on the same GameObject, picking its text
 * and button handlers from the battle mode read in initialize(). initialize() must succeed before
 * open() or close() do anything; it hides the object and publishes the instance through
 * getInstance(). Each open() first unbinds every handler so reopening never stacks them, then
 * binds the handlers for the current mode. In PVP mode the game is paused once the open animation
 * ends and the saved time scales come back when the window closes; in every mode the left button
 * ends the battle, each by its own path.
 */
using System;
using battle;
using ui.cmn;
using UnityEngine;

public class PvP_RetireWindow : INSMonoBehaviour
{
	private CmnWindow02 m_cmn_window;

	/// <summary>
	/// Time.timeScale saved in openPvP before the pause and restored by onPvPCloseEvent;
	/// m_timescale_game does the same for App's game timescale.
	/// </summary>
	private float m_timescale_system;

	private float m_timescale_game;

	private bool m_is_init;

	/// <summary>
	/// Set by close() in PVP mode and never cleared in this class, so afterwards open() does
	/// nothing and onPvPCloseEvent skips its animation and pause checks.
	/// </summary>
	private bool m_pvp_close;

	/// <summary>
	/// True between the window's post-open and post-close callbacks; close() only closes a window
	/// whose opening has finished.
	/// </summary>
	private bool m_windowOpenEnd;

	private BATTLE5_MODE m_btl_mode = BATTLE5_MODE.PVP;

	private static PvP_RetireWindow m_instance = null;

	protected override void OnDestroy()
	{
		if (m_cmn_window != null)
		{
			m_cmn_window = null;
		}
		if (m_instance != null)
		{
			m_instance = null;
		}
		base.OnDestroy();
	}

	public static PvP_RetireWindow getInstance()
	{
		return m_instance;
	}

	public void initialize()
	{
		if (!m_is_init)
		{
			m_cmn_window = base.gameObject.GetComponent<CmnWindow02>();
			// Without a CmnWindow02 the object stays uninitialized and checkInitialize rejects
			// every later open() and close().
			if (!(m_cmn_window == null))
			{
				m_cmn_window.SetBodyText(string.Empty);
				m_cmn_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
				m_cmn_window.SetAutoClose(true);
				m_cmn_window.postOpenCallback += new Action(WindowOpenEndEvent);
				m_cmn_window.postCloseCallback += new Action(WindowCloseEndEvent);
				base.gameObject.SetActive(false);
				// The mode is read once here; every later open() and close() branches on this
				// cached value.
				m_btl_mode = TSingleton<BattleMgr>.getInstance().battleMode;
				m_instance = this;
				m_is_init = true;
			}
		}
	}

	public void open()
	{
		if (checkInitialize() && !m_pvp_close)
		{
			resetPvPRetireWindow();
			switch (m_btl_mode)
			{
			case BATTLE5_MODE.PVP:
				openPvP();
				break;
			case BATTLE5_MODE.PVP_ONLINE:
				openPvPOnline();
				break;
			case BATTLE5_MODE.TEAMRACE:
				openTeamRace();
				break;
			}
			m_cmn_window.Open();
		}
	}

	public void close()
	{
		if (checkInitialize())
		{
			if (m_btl_mode == BATTLE5_MODE.PVP)
			{
				m_pvp_close = true;
				onPvPCloseEvent();
			}
			if (m_cmn_window.IsOpened && m_windowOpenEnd)
			{
				m_cmn_window.Close();
			}
		}
	}

	private bool checkInitialize()
	{
		if (!m_is_init)
		{
			Dbg.LogError("PvP_RetireWindow : Initialize = " + m_is_init);
		}
		return m_is_init;
	}

	private void openPvP()
	{
		string text = string.Format(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 21), TSingleton<PvPMgr>.getInstance().pvpStartData.enemy_info.name);
		text += ((TSingleton<PvPMgr>.getInstance().battleType != PVP_BATTLE_TYPE.RANK) ? StrTable.getString(StrTable.MAIN_ID.PVP, 30, 2) : StrTable.getString(StrTable.MAIN_ID.PVP, 30, 22));
		m_cmn_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 20));
		m_cmn_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 23));
		// Saved before onPvPOpenEvent sets Time.timeScale to 0, so closing returns the battle to
		// the speed it had.
		m_timescale_system = Time.timeScale;
		m_timescale_game = TMonoBehaviourSingleton<App>.getInstance().timescale_game;
		m_cmn_window.SetBodyText(text);
		m_cmn_window.onLeftButtonFunc += new Action(onPvPLeftBtnEvent);
		m_cmn_window.onRightButtonFunc += new Action(onPvPCloseEvent);
		m_cmn_window.endedOpenAnimationFunc += new Action(onPvPOpenEvent);
		m_cmn_window.notifyBackFunc += new Action(onPvPCloseEvent);
	}

	private void openPvPOnline()
	{
		string text = string.Format(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 1), TSingleton<PvPsvMgr>.getInstance().getRoomMemberInfo(BATTLE5_MEMBER_TYPE.ENEMY1).name);
		text += ((TSingleton<PvPMgr>.getInstance().battleType != PVP_BATTLE_TYPE.RANK) ? StrTable.getString(StrTable.MAIN_ID.PVP, 30, 2) : StrTable.getString(StrTable.MAIN_ID.PVP, 30, 3));
		m_cmn_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 0));
		m_cmn_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 10));
		m_cmn_window.SetBodyText(text);
		m_cmn_window.onLeftButtonFunc += new Action(onPvPOnlineLeftBtnEvent);
	}

	private void openTeamRace()
	{
		m_cmn_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.TEAM_RACE, 12, 0));
		m_cmn_window.onLeftButtonFunc += new Action(onTeamRaceLeftBtnEvent);
	}

	private void resetPvPRetireWindow()
	{
		// Removing a delegate that isn't bound leaves the list unchanged, so every possible
		// handler is removed whatever the mode.
		m_cmn_window.onLeftButtonFunc -= new Action(onPvPLeftBtnEvent);
		m_cmn_window.onLeftButtonFunc -= new Action(onPvPOnlineLeftBtnEvent);
		m_cmn_window.onLeftButtonFunc -= new Action(onTeamRaceLeftBtnEvent);
		m_cmn_window.onRightButtonFunc -= new Action(onPvPCloseEvent);
		m_cmn_window.endedOpenAnimationFunc -= new Action(onPvPOpenEvent);
		m_cmn_window.notifyBackFunc -= new Action(onPvPCloseEvent);
	}

	private void onPvPLeftBtnEvent()
	{
		// Sets both scales to 1 rather than to the saved values and lifts the script pause from
		// onPvPOpenEvent before skipping the match.
		Time.timeScale = 1f;
		TMonoBehaviourSingleton<App>.getInstance().timescale = 1f;
		TSingleton<ScriptorMgr>.getInstance().pause(false);
		TSingleton<BattleMgr>.getInstance().skipPvP();
	}

	private void onPvPCloseEvent()
	{
		// Refuses the close, and tells the window not to close on back, while the window isn't
		// open or, unless close() forced it, while its animation still plays or scripts aren't yet
		// paused, that is before onPvPOpenEvent has run.
		if (!m_cmn_window.IsOpened || (m_cmn_window.GetComponent<Animation>().isPlaying && !m_pvp_close) || (!TSingleton<ScriptorMgr>.getInstance().isPause() && !m_pvp_close))
		{
			m_cmn_window.NotifyBackCloseFlgChange(false);
			return;
		}
		m_cmn_window.NotifyBackCloseFlgChange(true);
		Time.timeScale = m_timescale_system;
		TMonoBehaviourSingleton<App>.getInstance().timescale = m_timescale_game;
		TSingleton<ScriptorMgr>.getInstance().pause(false);
	}

	private void onPvPOpenEvent()
	{
		// Freezes Unity time while keeping App's timescale at 1 and pausing scripts;
		// onPvPCloseEvent undoes all three.
		Time.timeScale = 0f;
		TMonoBehaviourSingleton<App>.getInstance().timescale = 1f;
		TSingleton<ScriptorMgr>.getInstance().pause(true);
	}

	private void onPvPOnlineLeftBtnEvent()
	{
		// Rank online matches report the retire to the server; other online matches retire
		// locally.
		if (TSingleton<PvPMgr>.getInstance().battleType == PVP_BATTLE_TYPE.RANK)
		{
			TSingleton<PvPsvMgr>.getInstance().SendRetire();
		}
		else
		{
			TSingleton<BattleMgr>.getInstance().retire();
		}
	}

	private void onTeamRaceLeftBtnEvent()
	{
		// The server is told only over a live connection; the local retire happens either way.
		if (TSingleton<BattlesvMgr>.getInstance() != null && TSingleton<BattlesvMgr>.getInstance().getConnection().IsConnected())
		{
			TSingleton<BattlesvMgr>.getInstance().getConnection().SendRetire();
		}
		TSingleton<BattleMgr>.getInstance().retire();
	}

	private void WindowOpenEndEvent()
	{
		m_windowOpenEnd = true;
	}

	private void WindowCloseEndEvent()
	{
		m_windowOpenEnd = false;
	}
}

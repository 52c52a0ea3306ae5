/*
 * Retreat confirmation window opened from the pause window. DoOpen records that closing should
 * return to the pause window and fills the navigator image and the item list. Any close other than
 * confirming therefore reopens the pause window through DoClose. Confirming clears that record,
 * resumes time and scripts for solo battles, and asks the battle manager to retire.
 */
using UnityEngine;
using proto;

namespace ui.cmn
{
public class CmnWindowRetire : CmnWindowDropBase
{
	override public string InAnimationName() {return null;}
	override public string OutAnimationName() {return null;}

	//================================================================================
	// Options
	//================================================================================
	public enum MODE
	{
		SOLOBATTLE,
		TEAMBATTLE,
	}

	//================================================================================
	// NGUI
	//================================================================================
	[SerializeField]
	protected ui.common.NaviImage	m_navi_img;
	[SerializeField]
	protected UILabel				m_text_lbl;


	//================================================================================
	// Vars.
	//================================================================================
	protected MODE	m_mode;
	/// <summary>
	/// True from DoOpen until onRetireClick. DoClose reads it to decide whether to reopen the pause
	/// window.
	/// </summary>
	protected bool	m_is_open_pauseui;
	//================================================================================
	// Functions.
	//================================================================================

	/** インスタンス */
	protected static CmnWindowRetire	m_instance = null;
	public static CmnWindowRetire Instance{get{return m_instance;}}
	public static CmnWindowRetire instance{get{return m_instance;}}

	//--------------------------------
	public void setMode(MODE in_mode)
	{
		m_mode = in_mode;
	}

	//--------------------------------
	public void onRetireClick()
	{
		m_is_open_pauseui = false;
		Close();

		switch(m_mode)
		{
		case MODE.SOLOBATTLE:
			// The pause window holds battle_timescale_game at 1 while paused, so time resumes at the
			// normal scale with no speed offset rather than at 1 plus that value.
			Time.timeScale = 1.0f;
			App.Instance.battle_timescale_game = 0.0f;
			// Scripts are resumed here because the pause window's guarded close never resumed
			// them.
			ScriptorMgr.Instance.pause(false);
			break;
		}

		// This runs after Close has already skipped reopening the pause window, so the retire
		// starts with time running.
		TSingleton<global::battle.BattleMgr>.Instance.retire();
	}

	//--------------------------------
	public void onBackClick()
	{
		Close();
	}

	//--------------------------------
	override protected bool DoInitialize()
	{
		m_instance = this;

		gameObject.SetActive(false);

		return true;
	}

	//--------------------------------
	override protected void DoDestroy()
	{
		base.DoDestroy();

		m_instance = null;
	}


	override protected void DoOpen()
	{
		m_is_open_pauseui = true;

		GameMgr gameMgr = TSingleton<GameMgr>.Instance;
		
		m_navi_img.initialize(80);
		m_navi_img.setDataFromID(gameMgr.User.navi_type);
		
		updateItemList();
	}

	override protected void DoClose()
	{
		if(m_is_open_pauseui)
		{
			// Reopens the existing pause window. Its open steps refresh the labels but keep the
			// time scales saved before the first pause.
			CmnWindowPause.Instance.Open();
		}
	}

	override protected void DoNotifyBack()
	{
		Close();
	}
	
} // class CmnWindowRetire

} // namespace ui.cmn

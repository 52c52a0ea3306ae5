/*
 * Pause window for battles: it freezes solo battles and hands off to the retreat confirmation
 * window. DoInitialize registers the single instance and hides it, and callers pick the mode with
 * setMode before Open. On open, DoOpen refreshes the stage, difficulty and wave labels. In
 * SOLOBATTLE, OnOpened saves the current time scales once, sets Time.timeScale to 0 and pauses
 * ScriptorMgr. DoClose restores them unless onRetireClick has raised the guard, so the battle
 * stays frozen while the retreat window is shown and this window can be reopened from it.
 */
using UnityEngine;
using proto;

namespace ui.cmn
{
public class CmnWindowPause : CmnWindowBase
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
	protected UILabel	m_stage_lbl;
	[SerializeField]
	protected UILabel	m_floor_lbl;
	[SerializeField]
	protected UILabel	m_evnum_l_lbl;
	[SerializeField]
	protected UILabel	m_evnum_r_lbl;
	[SerializeField]
	protected UILabel	m_evnum_slash_lbl;

	//================================================================================
	// Vars.
	//================================================================================
	protected MODE	m_mode;

	/** ポーズ前のtimescaleを保存済みかどうか */
	protected bool	m_is_timescale_protect;

	/** この１フレームの間は停止しないキャンセルウィンドウを開くために必要 / 撤退ウィンドウ用 */
	protected bool	m_is_timescale_guard;

	/** ポーズ画面を開く前のゲーム推奨timescale */
	protected float m_timescale_system = 1.0f;
	/** ポーズ画面を開く前のゲーム配速timescale */
	protected float m_timescale_game = 1.0f;

	//================================================================================
	// Functions.
	//================================================================================

	/** インスタンス */
	protected static CmnWindowPause	m_instance = null;
	/// <summary>
	/// Both properties return the same instance, which DoInitialize sets and DoDestroy clears; it
	/// is null while no pause window exists.
	/// </summary>
	public static CmnWindowPause Instance{get{return m_instance;}}
	public static CmnWindowPause instance{get{return m_instance;}}

	public void setMode(MODE in_mode)
	{
		m_mode = in_mode;
	}

	/// <summary>
	/// The guard is raised before Close so that DoClose skips restoring the time scales and the
	/// battle stays frozen under the retreat window. If no retreat window exists yet, it is created
	/// asynchronously under the center anchor and set up in the callback through
	/// CmnWindowRetire.Instance. Otherwise the existing one is reused. In both cases the pause mode
	/// is copied across before the retreat window opens.
	/// </summary>
	public void onRetireClick()
	{
		m_is_timescale_guard = true;

		Close();

		if(CmnWindowRetire.Instance == null)
		{
			UIMgr.create2DAsync
			(
				"Cmn_WindowRetire", Global.getAnchor(Global.ANCHOR.C).transform,
				(GameObject in_obj) =>
				{
					switch(m_mode)
					{
					case MODE.SOLOBATTLE:
						CmnWindowRetire.Instance.setMode(CmnWindowRetire.MODE.SOLOBATTLE);
						break;

					case MODE.TEAMBATTLE:
						CmnWindowRetire.Instance.setMode(CmnWindowRetire.MODE.TEAMBATTLE);
						break;
					}

					CmnWindowRetire.Instance.Open ();
				},
				this
			);
		}
		else
		{
			switch(m_mode)
			{
			case MODE.SOLOBATTLE:
				CmnWindowRetire.Instance.setMode(CmnWindowRetire.MODE.SOLOBATTLE);
				break;

			case MODE.TEAMBATTLE:
				CmnWindowRetire.Instance.setMode(CmnWindowRetire.MODE.TEAMBATTLE);
				break;
			}

			CmnWindowRetire.Instance.Open ();
		}


	}

	public void onBackClick()
	{
		Close();
	}

	override protected bool DoInitialize()
	{
		m_instance = this;

		gameObject.SetActive(false);

		return true;
	}

	/// <summary>
	/// The retreat and challenge confirmation windows are destroyed along with the pause window, so
	/// neither outlives it; the instance is cleared last.
	/// </summary>
	override protected void DoDestroy()
	{

		// 撤退ウインドウを削除
		if(CmnWindowRetire.Instance != null)
		{
			Destroy(CmnWindowRetire.Instance.gameObject);
		}

		if(CmnChallengeConfirmWindow.Instance != null)
		{
			Destroy(CmnChallengeConfirmWindow.Instance.gameObject);
		}

		base.DoDestroy();

		m_instance = null;
	}
	
	override protected void DoOpen()
	{
		// Clearing the guard on every open means that after a reopen from the retreat window's
		// back path, the next close restores time normally again.
		m_is_timescale_guard = false;

		switch (m_mode)
		{
		case MODE.SOLOBATTLE:
		case MODE.TEAMBATTLE:
			updateDisplay();
			break;
		}
	}
	
	override protected void OnOpened()
	{
		switch(m_mode)
		{
		case MODE.SOLOBATTLE:
			{
				// The values are saved only on the first open after a restoring close. Cancelling
				// the retreat window reopens this window while time is still 0. Without this flag
				// the saved scale would become 0, and the battle would stay frozen after closing.
				if(m_is_timescale_protect == false)
				{
					m_is_timescale_protect = true;
					m_timescale_system = Time.timeScale;
					m_timescale_game = App.Instance.battle_timescale_game;
				}
				Time.timeScale = 0.0f;
				// Sets battle_timescale_game to 1 while paused. DoClose puts back the saved game speed,
				// and the retreat path resets it to the normal speed.
				App.Instance.battle_timescale_game = 1.0f;

				ScriptorMgr.Instance.pause(true);
			}
			break;
		}
	}

	override protected void DoClose()
	{
		switch(m_mode)
		{
		case MODE.SOLOBATTLE:
			{
				// This is skipped while the guard is up. The retreat window then either reopens
				// this window or resumes time itself before retiring.
				if(m_is_timescale_guard == false)
				{
					m_is_timescale_protect = false;
					Time.timeScale = m_timescale_system;
					App.Instance.battle_timescale_game = m_timescale_game;

					ScriptorMgr.Instance.pause(false);
				}
			}
			break;
		}
	}

	override protected void DoNotifyBack()
	{
		Close();
	}
	
	//================================================================================
	// Show Functions.
	//================================================================================

	protected virtual void updateDisplay()
	{
		TeamBtMgr tbMgr = TSingleton<TeamBtMgr>.Instance;
		// A missing team battle manager leaves every label as it was, including the wave counter.
		if(tbMgr == null)
		{
			// イベントクエストでteamquestマネージャーがnullなので保険をかける
			return;
		}

		TeamBattleBossGroupInfo groupInfo = tbMgr.mbossGrpInfo;
		TeamBattleBossInfo bossInfo = tbMgr.mbossInfo;
		
		switch(tbMgr.mbossType)
		{
		// For tower bosses the floor label shows rank name and difficulty, for example "A" and
		// "Hard" give "A Hard", and the stage label shows the formatted floor number. If floor or
		// rank info is missing, both labels fall back to group name and difficulty, as for other
		// bosses.
		case TeamBtMgr.BOSS_TYPE.TOWER:
			{
				TowerQuestFloorInfo floorInfo = tbMgr.GetTowerFloorInfoFromBossID(bossInfo.bossid);
				TowerQuestRankInfo rankInfo = tbMgr.GetTowerRankInfoFromBossID(bossInfo.bossid);
				if(floorInfo != null && rankInfo != null)
				{
					m_floor_lbl.text = rankInfo.rank_name;
					m_floor_lbl.text += " ";
					m_floor_lbl.text += bossInfo.difficulty;
					
					m_stage_lbl.text = StrTable.format(StrTable.MAIN_ID.TOWER_QUEST, 0, 5, floorInfo.floor);
					
				}
				else
				{
					m_stage_lbl.text = groupInfo.name;
					m_floor_lbl.text = bossInfo.difficulty;
				}
			}
			break;
		default:
			{
				m_stage_lbl.text = groupInfo.name;
				m_floor_lbl.text = bossInfo.difficulty;
			}
			break;
		}

		m_evnum_l_lbl.text = getEventIndex().ToString();
		m_evnum_r_lbl.text = getEventMax().ToString();
		m_evnum_slash_lbl.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shown 1-based. For example, waveNo 0 with waveMax 3 displays "1 / 3". Without a
	/// battle manager it shows "1 / 1".
	/// </summary>
	protected int getEventIndex()
	{
		if(TSingleton<global::battle.BattleMgr>.Instance == null)
		{
			return 1;
		}

		return TSingleton<global::battle.BattleMgr>.Instance.waveNo + 1;
	}

	/// <summary>
	/// Returns waveMax unchanged, or 1 when no battle manager exists.
	/// </summary>
	protected int getEventMax()
	{
		if(TSingleton<global::battle.BattleMgr>.Instance == null)
		{
			return 1;
		}

		return TSingleton<global::battle.BattleMgr>.Instance.waveMax;
	}
}

} // namespace ui.cmn

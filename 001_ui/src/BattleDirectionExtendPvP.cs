/*
 * Drives the PvP-specific parts of battle presentation. It creates the info belt used during
 * manual input, routes card-play and animation-end notifications to the battle plugin singleton,
 * and sets up the Arthur panels for the local user and the other members. The belt is loaded
 * asynchronously in initialize and kept in m_infobelt_arthur, so openInfoBelt and closeInfoBelt
 * both check it for null before use. Which plugin call follows a card play depends on the current
 * direction step. At USER_PHASE_INPUTEND the play is sent at once; otherwise it waits for the
 * Arthur panel animation-end callback set here.
 */
using UnityEngine;

// 演出管理・PVP
public class BattleDirectionExtendPvP : BattleDirectionExtendBase
{
	/// <summary>
	/// Info belt component. It stays null until the async load in initialize completes, and it
	/// remains null if that load returns no prefab.
	/// </summary>
	protected ui.battle.InfoBeltArthurChange m_infobelt_arthur = null;

	public BattleDirectionExtendPvP()
	{

	}

    public override bool initialize()
    {
		// Base setup must succeed first. On failure this returns false without loading the belt or
		// touching the buddy button.
		if (!base.initialize())
		{
			return false;
		}

		// Skips a second load when initialize runs again on an instance that already has a belt.
		if (m_infobelt_arthur == null)
		{
			UIMgr.create2DAsync("Battle_InfoBelt02", Global.getAnchor(Global.ANCHOR.C).transform, (GameObject prefab) =>
			{
				if (prefab == null)
				{
					return;
				}

				m_infobelt_arthur = prefab.GetComponent<ui.battle.InfoBeltArthurChange>();
				// The belt is created hidden. openInfoBelt later calls Open on it only during
				// input steps.
				m_infobelt_arthur.gameObject.SetActive(false);

				m_infobelt_arthur.setMsg(StrTable.format(StrTable.MAIN_ID.PVP, 50, 2));
			}, null);
		}

		// バディボタン
		if (TMonoBehaviourSingleton<ui.battle.BuddyBtn>.instanceNoCreate != null)
		{
			// The buddy button is hidden in PvP. instanceNoCreate is checked first so that a
			// missing button is left alone.
			TMonoBehaviourSingleton<ui.battle.BuddyBtn>.instance.gameObject.SetActive(false);
		}

		return true;
    }

	public override void notifyCardPlay()
	{
		// When input has already ended, the card is played for the player member immediately. In
		// any other step the play is deferred until the Arthur panel animation ends, and it then
		// uses the card-play member type current at that moment.
		if (TSingleton<BattleDirectionMgr>.instance.direction.step == BattleDirectionBase.STEP.USER_PHASE_INPUTEND)
		{
			TSingleton<battle.BattlePluginMgr>.instance.UserCardPlay(battle.BattleDefs.getPlayerMemberType());
		}
		else
		{
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.setAnimEndCallback(arthurAnimationEndCallback);
		}
	}

	public override void notifyCardPlayAuto()
	{
		TSingleton<battle.BattlePluginMgr>.instance.PlayerCardPlayInPvP();
	}

	/// <summary>
	/// 通知：オペレートモード変更
	/// </summary>
	public override void notifyOperateModeChange()
	{
		// Acts only during USER_PHASE_INPUTSTART or USER_PHASE_INPUT. In other steps a mode change
		// leaves the callback and the belt untouched.
		if (TSingleton<BattleDirectionMgr>.instance.direction.step != BattleDirectionBase.STEP.USER_PHASE_INPUTSTART &&
			TSingleton<BattleDirectionMgr>.instance.direction.step != BattleDirectionBase.STEP.USER_PHASE_INPUT)
		{
			return;
		}
		// After a mode change, the end of a panel animation triggers a CPU card play instead of a
		// user one.
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.setAnimEndCallback(arthurAnimationEndCallbackForCPUCardPlay);

		switch (TSingleton<battle.BattleMgr>.instance.arthur_operate_mode)
		{
			case battle.ARTHUR_OPERATE_MODE.ALL_MANUAL:
			case battle.ARTHUR_OPERATE_MODE.ONE_MANUAL:
				// Manual modes show the belt. Modes not listed here leave its state as it is.
				this.openInfoBelt(true);
				break;
		}
	}

	public override void notifyPlayerChange()
	{
		// Same callback swap as on a mode change: later panel animation ends lead to a CPU card
		// play.
		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.setAnimEndCallback(arthurAnimationEndCallbackForCPUCardPlay);
	}

	protected virtual void arthurAnimationEndCallback() 
	{
		TSingleton<battle.BattlePluginMgr>.instance.UserCardPlay(battle.BattleDefs.getCardPlayMemberType());
	}

	protected virtual void arthurAnimationEndCallbackForCPUCardPlay()
	{
		TSingleton<battle.BattlePluginMgr>.instance.CPUCardPlay();
	}

	/// <summary>
	/// 戦闘開始演出完了
	/// </summary>
	public override void cbBattleStartDirectEnd()
	{
		TSingleton<battle.BattlePluginMgr>.instance.TurnPhase();
	}

	/// <summary>
	/// 戦闘終了演出完了
	/// </summary>
	public override void cbBattleEndDirectEnd()
	{
		TSingleton<battle.BattleMgr>.instance.nextBattleType = battle.NEXTBATTLE_TYPE.NONE;
		TSingleton<PvPMgr>.instance.PvPEnd();
	}
	
	/// <summary>
	/// アクション演出完了
	/// </summary>
	public override void cbActionDirectEnd()
	{
		// Only the input-end step reacts. Once every card on the Arthur panel set has played, the
		// user's attack starts; until then each action end checks again.
		switch (TSingleton<BattleDirectionMgr>.instance.direction.step)
		{
			case BattleDirectionBase.STEP.USER_PHASE_INPUTEND:
			{
				if (TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.isAllCardPlay())
				{
					TSingleton<battle.BattlePluginMgr>.instance.UserAttack();
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// 戦闘開始時
	/// </summary>
	public override void battleStart()
	{
		// Panels are set up only once. On later calls the existing panels are reused, and only the
		// display mode and nextBattleType are reset.
		if (!TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.isInitialized())
		{
			for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
			{
				ui.battle.ArthurPanelBase panel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.arthurpanels[i];

				switch (panel.getPanelType())
				{
					case ui.battle.ArthurPanelBase.PANEL_TYPE.SELF:
					{
						ui.battle.ArthurPanel self_panel = (ui.battle.ArthurPanel)panel;
						// vs_user_party is cast directly to a member type, so the self panel shows
						// the member whose index equals the user's party number.
						BATTLE5_MEMBER_TYPE arthur_member = (BATTLE5_MEMBER_TYPE)TSingleton<PvPMgr>.instance.vs_user_party;
						battle.MemberData md = TSingleton<battle.BattleParamMgr>.instance.getMemberData(arthur_member);
						self_panel.initialize(arthur_member, md);
						break;
					}

					case ui.battle.ArthurPanelBase.PANEL_TYPE.MEMBER:
					{
						ui.battle.ArthurMemberPanel member_panel = (ui.battle.ArthurMemberPanel)panel;
						// Member panels map slot i to member i and skip the user's own index. For
						// example, with vs_user_party = 1, slot 0 shows member 0, slot 1 shows
						// member 2 and slot 2 shows member 3.
						int member_no = i;
						if (member_no >= TSingleton<PvPMgr>.instance.vs_user_party)
						{
							// 自分を飛ばす
							member_no += 1;
						}
						BATTLE5_MEMBER_TYPE arthur_member = (BATTLE5_MEMBER_TYPE)member_no;

						battle.MemberData md = TSingleton<battle.BattleParamMgr>.instance.getMemberData(arthur_member);
						member_panel.initialize(arthur_member, md);
						// Every member panel other than the user's is flagged as NPC.
						member_panel.setPlayerType(ui.battle.ArthurMemberPanel.PLAYER_TYPE.NPC);
						break;
					}
				}

				panel.inout( true);
				panel.show(true);
			}
		}

		TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.instance.setDisplay(ui.battle.ArthurPanelSet.DISPLAY.NORMAL);

		TSingleton<battle.BattleMgr>.instance.nextBattleType = battle.NEXTBATTLE_TYPE.NONE;
	}

	/// <summary>
	/// 入力開始時
	/// </summary>
	public override void inputStart()
	{
		// The opponent's card play is issued at the start of every input phase, before the belt
		// state is decided.
		TSingleton<battle.BattlePluginMgr>.instance.EnemyCardPlay();

		switch (TSingleton<battle.BattleMgr>.instance.arthur_operate_mode)
		{
			case battle.ARTHUR_OPERATE_MODE.ALL_MANUAL:
			case battle.ARTHUR_OPERATE_MODE.ONE_MANUAL:
				this.openInfoBelt(true);
				break;

			// Auto and log-replay modes hide the belt; any mode not listed leaves it unchanged.
			case battle.ARTHUR_OPERATE_MODE.ALL_AUTO:
				this.closeInfoBelt();
				break;

			case battle.ARTHUR_OPERATE_MODE.PLAY_RESCMD_LOG:
				this.closeInfoBelt();
				break;
		}
	}

	/// <summary>
	/// 入力終了時
	/// </summary>
	public override void inputEnd()
	{
		this.closeInfoBelt();
	}

	/// <summary>
	/// UIをINするか
	/// </summary>
	/// <param name="in_flag">true=INする false=OUTする</param>
	public override void inoutUI(bool in_flag)
	{
		// Only these four UI pieces slide in or out in PvP.
		TMonoBehaviourSingleton<ui.battle.Diagram>.instance.inout(in_flag);
		TMonoBehaviourSingleton<ui.battle.RetireBtn>.instance.inout(in_flag);
		TMonoBehaviourSingleton<ui.battle.LimitTurnDisplay>.instance.inout(in_flag);
		TMonoBehaviourSingleton<ui.battle.SpeedChangeBtn>.instance.inout(in_flag);
	}

    protected override void registHeadPath()
    {
		// Inserting at index 0 puts the PvP script path ahead of any paths already in
		// headPathList.
		TSingleton<BattleDirectionMgr>.instance.direction.headPathList.Insert(
			0, "script/battle/3d/pvp/"
		);
    }

	protected virtual void openInfoBelt(bool arthur_flag = false, bool guest_flag = false)
	{
		switch (TSingleton<BattleDirectionMgr>.instance.direction.step)
		{
			case BattleDirectionBase.STEP.USER_PHASE_INPUTSTART:
			case BattleDirectionBase.STEP.USER_PHASE_INPUT:
			{			
				// The belt opens only when all of these hold: the Arthur belt is requested, the
				// step is an input step, the prefab has loaded, and isMultipleMemberAlive returns
				// true.
				if (arthur_flag)
				{
					// Arthur特殊バトル案内
					if (m_infobelt_arthur != null)
					{
						if (isMultipleMemberAlive())
						{
							m_infobelt_arthur.Open();
						}
					}
				}

				break;
			}
		}
	}

	/// <summary>
	/// インフォベルトを開く
	/// </summary>
	protected override void openInfoBelt()
	{
		// The parameterless override passes false for arthur_flag, so it never opens the belt.
		this.openInfoBelt(false, false);
	}

	/// <summary>
	/// インフォベルトを閉じる
	/// </summary>
	protected override void closeInfoBelt()
	{
		// Closing before the async load finishes does nothing.
		if (m_infobelt_arthur == null)
		{
			return;
		}
		m_infobelt_arthur.Close();
	}
}

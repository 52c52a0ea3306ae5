/*
 * Runs the online player-versus-player battle presentation. It builds the reconnect dialogs and
 * the info belt asynchronously, binds an input timer and an Arthur selection timer found in the
 * scene, and relays card plays to PvPsvMgr. In inputStart and in the animation and timeout
 * callbacks, it sends auto or timeup plays for the panels the player does not control. On a
 * disconnect it stops the input timer and opens the reconnect dialog; onExecReconnect registers
 * onConnect, which sends a comeback request and then unregisters itself. battleStart must run
 * before the timer methods, because that is where m_input_timer and m_select_timer are first
 * bound.
 */
using UnityEngine;
using ui.battle;
using ui.common;
using ui.cmn;
using scene;
using battle;

/// <summary>
/// Adds the PvP-server side on top of the base PvP presentation: server sends, reconnect dialogs
/// and the two countdowns.
/// </summary>
public class BattleDirectionExtendPvPOnline : BattleDirectionExtendPvP
{
	// ボタンでもカードプレイできると真っ暗になるので、
	// ひとまず時間は伸ばしておく
	private const float SELECT_ARTHUR_TIME = 10.0f;

	/// <summary>
	/// Bound in battleStart and used without null checks by notifyUserPhase, notifyUserAttack,
	/// inputStart, inputEnd and showUI.
	/// </summary>
	protected InputTimeCounter m_input_timer;		//! 入力タイマー
	/// <summary>
	/// Also bound in battleStart; every run it gets comes from notifySelectArthurTimerStart with
	/// SELECT_ARTHUR_TIME.
	/// </summary>
	protected TimeCounter m_select_timer;			//! カード選択タイマー

	/// <summary>
	/// Name under which the input timer object is handed to the direction script.
	/// </summary>
	private static readonly string DIRECT_TIMER_VALUE_NAME = "timer";
	/// <summary>
	/// Clip played on the selection timer when it starts; TIMER_OUT_ANIM_NAME is played when it
	/// stops.
	/// </summary>
	private static readonly string TIMER_IN_ANIM_NAME = "Cmn_Std_In02_00";
	private static readonly string TIMER_OUT_ANIM_NAME = "Cmn_Std_Out02_00";

	//! 初期化
	public override bool initialize()
	{
		// The base setup must succeed first; if it fails, none of the dialogs below are requested.
		if (false == base.initialize() )
			return false;

		// Clearing both references makes battleStart look up the timer objects again after a
		// re-initialize.
		m_input_timer = null;
		m_select_timer = null;

		// InfoBelt作成
		if (m_infobelt == null)
		{
			// The load is asynchronous, so m_infobelt stays null until the callback runs, which is
			// why openInfoBelt and closeInfoBelt check it.
			UIMgr.create2DAsync("Battle_InfoBelt", Global.getAnchor(Global.ANCHOR.C).transform,
				(obj) =>
				{
					// When the load fails the field stays null, so the next initialize requests it
					// again.
					if (obj == null)
					{ return; }
					m_infobelt = obj.GetComponent<InfoBelt>();
					m_infobelt.gameObject.SetActive(false);
					m_infobelt.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 2));
				},
				null
				);
		}

		if (m_comebackexec_dialog == null)
		{
			// 再接続するか確認画面作成
			UIMgr.create2DAsync("Cmn_Window02", Global.getAnchor(Global.ANCHOR.C).transform,
				(obj) =>
				{
					if (obj == null)
					{ return; }
					m_comebackexec_dialog = obj.GetComponent<CmnWindow02>();
					m_comebackexec_dialog.name = "ComebackExecDialog";
					m_comebackexec_dialog.gameObject.SetActive(false);
					// Only the depth is changed; x and y are kept. The two wait dialogs below use
					// 9 instead.
					m_comebackexec_dialog.transform.localPosition = new Vector3(m_comebackexec_dialog.transform.localPosition.x, m_comebackexec_dialog.transform.localPosition.y, -191);
					// With auto close off, the dialog stays up until a handler calls
					// closeComebackExec.
					m_comebackexec_dialog.SetAutoClose(false);
					m_comebackexec_dialog.SetLeftButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0));
					m_comebackexec_dialog.SetRightButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 10));
					m_comebackexec_dialog.SetTitleText(StrTable.format(StrTable.MAIN_ID.BATTLE, 1));
					m_comebackexec_dialog.SetBodyText(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 1));
					// The left button reconnects, while the right button and the back action both
					// cancel to the home scene.
					m_comebackexec_dialog.onLeftButtonFunc += onExecReconnect;
					m_comebackexec_dialog.onRightButtonFunc += onCancelReconnect;
					m_comebackexec_dialog.notifyBackFunc += onCancelReconnect;
				},
				null
			);
		}

		if (m_comebackwait_dialog == null)
		{
			// 相手の再接続を確認画面作成
			UIMgr.create2DAsync("Cmn_Window01", Global.getAnchor(Global.ANCHOR.C).transform,
				(obj) =>
				{
					if (obj == null)
					{ return; }
					m_comebackwait_dialog = obj.GetComponent<CmnWindow01>();
					m_comebackwait_dialog.name = "ComebackWaitDialog";
					m_comebackwait_dialog.gameObject.SetActive(false);
					m_comebackwait_dialog.transform.localPosition = new Vector3(m_comebackwait_dialog.transform.localPosition.x, m_comebackwait_dialog.transform.localPosition.y, 9);
					m_comebackwait_dialog.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 2));
				},
				null
			);
		}

		if (m_comeback_dialog == null)
		{
			// 再接続する画面作成
			UIMgr.create2DAsync("Cmn_Window01", Global.getAnchor(Global.ANCHOR.C).transform,
				(obj) =>
				{
					if (obj == null)
					{ return; }
					m_comeback_dialog = obj.GetComponent<CmnWindow01>();
					m_comeback_dialog.name = "ComebackDialog";
					m_comeback_dialog.gameObject.SetActive(false);
					m_comeback_dialog.transform.localPosition = new Vector3(m_comeback_dialog.transform.localPosition.x, m_comeback_dialog.transform.localPosition.y, 9);
					m_comeback_dialog.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 3));
				},
				null
			);
		}

		return true;
	}

	// 再接続するボタンを押された
	public void onExecReconnect()
	{
		// The callback is registered before Connect so that the result reaches onConnect.
		closeComebackExec();

		TSingleton<PvPsvMgr>.instance.SetConnectCb(onConnect);
		TSingleton<PvPsvMgr>.instance.Connect();
	}

	// 再接続できました
	public void onConnect(bool a_result)
	{
		if( true == a_result)
		{
			Dbg.LogBattle("再接続成功！", true);
			// After a successful reconnect, a comeback request is sent. If that send fails,
			// closing the error dialog sends a retire.
			if (false == TSingleton<PvPsvMgr>.instance.SendComeback())
			{
				TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 10), (a_go) =>
				{
					a_go.SetActive(false);
					TSingleton<PvPsvMgr>.instance.SendRetire();
				}, null);
			}
		}
		else
		{
			Dbg.LogBattle("再接続失敗！", true);
			// A failed reconnect is reported back as a disconnect.
			TSingleton<BattleDirectionMgr>.instance.notifyDisconnect();
		}
		// Runs on both outcomes, so onConnect handles only the one Connect started by
		// onExecReconnect.
		TSingleton<PvPsvMgr>.instance.RemoveConnectCb(onConnect);
	}

	// やめるボタンを押された
	public void onCancelReconnect()
	{
		closeComebackExec();

		// Cancelling leaves the battle for the home scene.
		TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null);
	}

	//! 入力時間切れイベント
	public void notifyTimerEndFunc(Timer sender)
	{
		if (TSingleton<PvPsvMgr>.instance == null)
		{ return; }

		// Input ends first; then the player's timeup is sent, then timeups for the other unchosen
		// members, and finally the finish marker.
		TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();

		TSingleton<PvPsvMgr>.instance.SendCardPlayTimeup(battle.BattleDefs.getPlayerMemberType());
		playTimeupCPUCardPlay();

		TSingleton<PvPsvMgr>.instance.SendCardPlayFinish();
	}

	//! アーサーの選択時間切れイベント
	public void notifySelectArthurTimerEndFunc(Timer sender)
	{
		// Only acts when isCPU reports true; otherwise the selection timeout is ignored here.
		if (TSingleton<PvPsvMgr>.instance.isCPU() == false)
		{ return; }

		TMonoBehaviourSingleton<ArthurPanelSet>.instance.notifySelectArthurTimerEnd();
	}

	//! ユーザーカード選択開始(カード予告演出終了後)
	public override void notifyUserPhase(Scriptor sender)
	{
		// Resets the countdown and arms its timeout. The count itself only runs once inputStart
		// calls setRun(true).
		m_input_timer.resetTime();
		m_input_timer.setNotifyEndFunc(notifyTimerEndFunc);

		if (sender != null)
		{
			// Gives the direction script the timer object under the name "timer".
			sender.setValue(DIRECT_TIMER_VALUE_NAME, new ScriptorVariableGameObject(m_input_timer.gameObject));
		}
	}

	//! ユーザーカード攻撃モーション開始
	public override void notifyUserAttack(Scriptor sender)
	{
		closeInfoBelt();

		TMonoBehaviourSingleton<EnemySet>.instance.notifyCardDirection();
		// Stops the countdown while the attack plays, so no timeup fires during it.
		m_input_timer.setRun(false);

		if (sender != null)
		{
			sender.setValue(DIRECT_TIMER_VALUE_NAME, new ScriptorVariableGameObject(m_input_timer.gameObject));
		}
	}

	/// <summary>
	/// 通信切断
	/// </summary>
	public override void notifyDisconnect()
	{
		// CPU matches skip the whole reconnect flow.
		if (TSingleton<PvPsvMgr>.instance.isCPU() == true)
		{ return; }

		m_is_comeback_wait = false;
		closeComebackWait();
		closeComeback();
		if (TMonoBehaviourSingleton<RetireBtn>.instance != null)
		{ TMonoBehaviourSingleton<RetireBtn>.instance.RetirePvPWindowClose(); }

		// A running countdown is stopped and input is ended so the turn cannot time out behind the
		// reconnect dialog.
		if (m_input_timer != null && m_input_timer.isRun())
		{
			m_input_timer.setRun(false);
			TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();
		}
		
		openComebackExec();
	}

	/// <summary>
	/// 相手の再接続結果
	/// </summary>
	public override void notifyComebackResult()
	{
		base.notifyComebackResult();

		if ( m_input_timer != null )
		{
			// Removing the end callbacks keeps a stale countdown from sending timeups after the
			// comeback.
			m_input_timer.setNotifyEndFunc(null);
		}
		if (m_select_timer != null)
		{
			m_select_timer.setNotifyEndFunc(null);
		}
	}

	/// <summary>
	/// ルーム復帰
	/// 前線復帰する場合もあり
	/// </summary>
	public override void notifyRoomComeback()
	{
		base.notifyRoomComeback();

		if (m_input_timer != null)
		{
			m_input_timer.setRun(false);
		}

		if (m_select_timer != null)
		{
			m_select_timer.setRun(false);
		}
	}

	/// <summary>
	/// ルーム復帰完了の準備が出来た
	/// (接続直後)
	/// ここで復帰完了を送らないと
	/// お互い一番最初から始まってしまう
	/// </summary>
	public override void notifyReadyToComeback()
	{
		TSingleton<PvPsvMgr>.instance.SendReadyToComeback();
	}

	/// <summary>
	/// 全員の再接続が完了を知らせるウェイトを表示
	/// </summary>
	public override void notifyOpenSynchroWait()
	{
		m_infobelt.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 2));
		openInfoBelt(false, true);
	}

	/// <summary>
	/// 制限時間の通信が来たときの処理
	/// これが来ている時点で
	/// まだ接続中ということがわかる
	/// </summary>
	public override void notifyLimitTime()
	{
		// A running countdown is left alone; otherwise the timer is reinitialized and kept stopped
		// until inputStart runs it.
		if (m_input_timer.isRun() == true)
		{ return; }
		// 時間切れしていたらスルー
		m_input_timer.initialize();
		m_input_timer.setRun(false);
	}

	/// <summary>
	/// 選択アーサー演出開始を通知
	/// </summary>
	public override void notifySelectArthurTimerStart()
	{
		// Stopping first makes the in-clip restart even if another clip is playing.
		m_select_timer.GetComponent<Animation>().Stop();
		m_select_timer.GetComponent<Animation>().Play(TIMER_IN_ANIM_NAME);
		// Every start gets the full SELECT_ARTHUR_TIME of 10 seconds.
		m_select_timer.setTime(SELECT_ARTHUR_TIME);
		m_select_timer.setNotifyEndFunc(notifySelectArthurTimerEndFunc);
		m_select_timer.setRun(true);
	}

	/// <summary>
	/// 選択アーサー演出終了を通知
	/// </summary>
	public override void notifySelectArthurTimerEnd()
	{
		m_select_timer.GetComponent<Animation>().Stop();
		m_select_timer.GetComponent<Animation>().Play(TIMER_OUT_ANIM_NAME);
		// The callback is removed before stopping, so ending the selection this way never triggers
		// notifySelectArthurTimerEndFunc.
		m_select_timer.setNotifyEndFunc(null);
		m_select_timer.setRun(false);
	}

	/// <summary>
	/// カードプレイ通知
	/// </summary>
	public override void notifyCardPlay()
	{
		// When input has already ended, the player's play and the finish marker are sent at once.
		// Otherwise the send waits for arthurAnimationEndCallback, which uses
		// getCardPlayMemberType.
		if (TSingleton<BattleDirectionMgr>.instance.direction.step == BattleDirectionBase.STEP.USER_PHASE_INPUTEND)
		{
			TSingleton<PvPsvMgr>.instance.SendCardPlay(battle.BattleDefs.getPlayerMemberType());
			TSingleton<PvPsvMgr>.instance.SendCardPlayFinish();
		}
		else
		{
			TMonoBehaviourSingleton<ArthurPanelSet>.instance.setAnimEndCallback(arthurAnimationEndCallback);
		}
	}

	/// <summary>
	/// 自動選択したカードプレイ通知
	/// </summary>
	public override void notifyCardPlayAuto()
	{
		// Sends auto or decided plays for eligible members, then the finish marker.
		playCPUCard();

		TSingleton<PvPsvMgr>.instance.SendCardPlayFinish();
	}

	/// <summary>
	///  カード事前プレイ通知
	/// </summary>
	public override void notifyCardPlayPlan()
	{
		TSingleton<PvPsvMgr>.instance.SendCardPlayPlan(battle.BattleDefs.getPlayerMemberType());
	}


	//! 自動手動に応じて、演出を残すかを通知
	public override void notifyOperateModeChange()
	{
		// Only acts during the input-start and input steps.
		if (TSingleton<BattleDirectionMgr>.instance.direction.step != BattleDirectionBase.STEP.USER_PHASE_INPUTSTART &&
			TSingleton<BattleDirectionMgr>.instance.direction.step != BattleDirectionBase.STEP.USER_PHASE_INPUT)
		{ return; }

		switch (TSingleton<BattleMgr>.instance.arthur_operate_mode)
		{
			case ARTHUR_OPERATE_MODE.ALL_MANUAL:
			case ARTHUR_OPERATE_MODE.ONE_MANUAL:
				// In either manual mode, timeups for the remaining members are sent when the
				// Arthur animation ends.
				TMonoBehaviourSingleton<ArthurPanelSet>.instance.setAnimEndCallback(arthurAnimationEndCallbackForTimeupCPUCardPlay);
				openInfoBelt(true, false);
				break;
		}
	}

	//! カード切り替え通知
	public override void notifyPlayerChange()
	{
		TMonoBehaviourSingleton<ArthurPanelSet>.instance.setAnimEndCallback(arthurAnimationEndCallbackForCPUCardPlay);
	}

	//! アーサーカードプレイアニメーション終了時のコールバック
	protected override void arthurAnimationEndCallback()
	{
		TSingleton<PvPsvMgr>.instance.SendCardPlay(battle.BattleDefs.getCardPlayMemberType());
	}

	//! アーサーCPUカードプレイアニメーション終了時のコールバック
	protected override void arthurAnimationEndCallbackForCPUCardPlay()
	{
		playCPUCard();
	}

	//! アーサーCPU入力切れカードプレイアニメーション終了時のコールバック
	protected void arthurAnimationEndCallbackForTimeupCPUCardPlay()
	{
		playTimeupCPUCardPlay();
	}

	//! 戦闘開始
	public override void battleStart()
	{
		// Panels are set up only once; later battles reuse them.
		if (TMonoBehaviourSingleton<ArthurPanelSet>.instance.isInitialized() == false) {
			BATTLE5_MEMBER_TYPE self_member_type = battle.BattleDefs.getPlayerMemberType();
			BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.USER1;
			MemberData data = null;

			// The self panel gets the player's data. Each member panel gets the next member type,
			// skipping the player's.
			for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; ++i)
			{
				ArthurPanelBase panelbase = TMonoBehaviourSingleton<ArthurPanelSet>.instance.arthurpanels[i];

				switch (panelbase.getPanelType())
				{
					case ArthurPanelBase.PANEL_TYPE.SELF:
						{
							data = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
							// continue also skips inout and show, so a panel without data stays
							// hidden.
							if (data == null) {continue; }
							ui.battle.ArthurPanel arthur_panel = panelbase as ArthurPanel;
							arthur_panel.initialize(self_member_type, data);
						}
						break;
					case ArthurPanelBase.PANEL_TYPE.MEMBER:
						{
							// Scans upward from member_type and stops at the first id that is not
							// the player's. For example, with the player as USER2, the first
							// member panel takes USER1; the next scan starts at USER2, skips it
							// and takes the following id.
							for (int id = (int)member_type; id <= (int)Const.BATTLE5_USER_MAX; ++id)
							{
								if (id == (int)self_member_type) { continue; }
								member_type = (BATTLE5_MEMBER_TYPE)id;
								break;
							}

							data = TSingleton<BattleParamMgr>.instance.getMemberData(member_type);
							// Here continue also skips ++member_type, so the next member panel
							// retries the same type.
							if (data == null) { continue; }
							ui.battle.ArthurMemberPanel arthur_panel = panelbase as ArthurMemberPanel;
							arthur_panel.initialize(member_type, data);
							// Every member panel is marked as NPC.
							arthur_panel.setPlayerType(ArthurMemberPanel.PLAYER_TYPE.NPC);
							++member_type;
						}
						break;
				}
				panelbase.inout(true);
				panelbase.show(true);
			}
		}

		TMonoBehaviourSingleton<ArthurPanelSet>.instance.setDisplay(ArthurPanelSet.DISPLAY.NORMAL);
		TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.NONE;

		if (m_input_timer == null)
		{
			// Looked up by object name, and only while the reference is null.
			GameObject teambutton = GameObject.Find("TeamBt_Time");
			m_input_timer = teambutton.GetComponent<InputTimeCounter>();
		}

		m_input_timer.setRun(false);
		m_input_timer.gameObject.SetActive(false);

		if (m_select_timer == null)
		{
			GameObject timebutton = GameObject.Find("Cmn_Time");
			m_select_timer = timebutton.GetComponent<TimeCounter>();
			// The selection timer is initialized with SELECT_ARTHUR_TIME only when first found.
			m_select_timer.initialize( SELECT_ARTHUR_TIME, 0f, true );
		}

		m_select_timer.setRun(false);
	}

	/// <summary>
	/// バトル終了
	/// </summary>
	public override void battleEnd()
	{
		// Closes the wait dialog only if it is currently shown.
		if(m_comebackwait_dialog != null && m_comebackwait_dialog.gameObject.activeSelf == true)
		{
			m_comebackwait_dialog.Close();
		}
	}

	//! カードのユーザー入力開始
	public override void inputStart()
	{
		// In ONE_MANUAL, timeups are sent right away for the unchosen members other than the
		// player. In ALL_AUTO, auto or decided plays are sent for all eligible members. Other
		// modes only start the countdown.
		m_input_timer.setRun(true);

		switch (TSingleton<BattleMgr>.instance.arthur_operate_mode)
		{
			case ARTHUR_OPERATE_MODE.ALL_MANUAL:
			case ARTHUR_OPERATE_MODE.ONE_MANUAL:
				playTimeupCPUCardPlay();
				openInfoBelt(true, false);
				break;
			case ARTHUR_OPERATE_MODE.ALL_AUTO:
				playCPUCard();
				closeInfoBelt();
				break;
		}
	}

	//! カードのユーザー入力終了
	public override void inputEnd()
	{
		// The timeout is disarmed before the base ends input, so no timeup is sent after input has
		// ended.
		m_input_timer.setNotifyEndFunc(null);

		base.inputEnd();
	}

	//! UI表示
	public override void showUI(bool show)
	{
		m_input_timer.gameObject.SetActive(show);
	}

	//! UI表示切り替え
	public override void inoutUI(bool sw)
	{
		TMonoBehaviourSingleton<Diagram>.instance.inout(sw);
		TMonoBehaviourSingleton<AutoBtn>.instance.inout(sw);

		TMonoBehaviourSingleton<RetireBtn>.instance.inout(sw);
		TMonoBehaviourSingleton<LimitTurnDisplay>.instance.inout(sw);
	}

	//! バトル開始演出終了コールバック
	public override void cbBattleStartDirectEnd()
	{
		TSingleton<PvPsvMgr>.instance.SendGameStartFinish();
	}

	// バトル終了演出終了コールバック
	public override void cbBattleEndDirectEnd()
	{
		bool is_win = false;
		// Any end type other than ENEMY_WIN counts as a win.
		if (TSingleton<BattleParamMgr>.instance.battle_end_type != BATTLE_END_TYPE.ENEMY_WIN)
		{
			is_win = true;
		}
		TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.NONE;

		// 試験結果情報を一時保存する
		TSingleton<ResultMgr>.instance.setTempInfoBattle(is_win);

		// ランク戦ならセーブ
		if (TSingleton<PvPMgr>.instance.battleType == PVP_BATTLE_TYPE.RANK)
		{
			// Only rank battles are saved, but the result is sent for every battle type.
			TSingleton<SaveDataMgr>.instance.savePvPOnline();
		}

		// ここで結果送信
		TSingleton<ResultMgr>.instance.PvPOnlineResultSend();
	}

	//! 演出ベースパスのインサート
	protected override void registHeadPath()
	{
		// BaseのPVP3Dパスを変更
		TSingleton<BattleDirectionMgr>.instance.direction.headPathList.Insert(0, "script/battle/3d/pvp/");

		// Both inserts go to index 0, so the one_on_one path ends up ahead of the pvp path in the
		// list.
		TSingleton<BattleDirectionMgr>.instance.direction.headPathList.Insert(0, "script/battle/3d/pvp/one_on_one/");
	}

	//! 情報欄の表示
	protected override void openInfoBelt( bool is_text_hide = false, bool is_synchro = false)
	{
		// The belt itself is opened only for the synchro wait.
		if (is_synchro == true && m_infobelt != null)
		{ m_infobelt.Open(); }

		base.openInfoBelt(is_text_hide, is_synchro);
	}

	//! 情報欄の非表示
	protected override void closeInfoBelt()
	{
		if (m_infobelt != null)
		{ m_infobelt.Close(); }

		base.closeInfoBelt();
	}

	//! CPUカードプレイ
	private void playCPUCard()
	{
		// Walks the panels from last to first. Skipped panels are those without data or an Arthur,
		// dead or passive ones, and those whose card is already chosen.
		for (int i = Const.BATTLE5_USER_MAX - 1; i >= 0; --i)
		{
			ArthurPanelBase panel_base = TMonoBehaviourSingleton<ArthurPanelSet>.instance.arthurpanels[i];
			MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData(panel_base.memberType);
			if (member_data == null) { continue; }
			if (member_data.arthur == null) { continue; }
			if (true == member_data.isDead()) { continue; }
			// 既にカードを選択済み
			if (true == member_data.arthur.hands_data.is_selected) { continue; }

			// Passive状態のメンバーであればスキップ
			if (panel_base.m_is_passive) { continue; }

			switch (TSingleton<BattleMgr>.instance.arthur_operate_mode)
			{
				case ARTHUR_OPERATE_MODE.ALL_MANUAL:
					// This continue skips to the next panel: ALL_MANUAL sends nothing, and
					// ONE_MANUAL skips the player's own panel.
					continue;
				case ARTHUR_OPERATE_MODE.ONE_MANUAL:
					if (BattleDefs.isPlayerMemberType(panel_base.memberType) == true)
					{ continue; }
					break;
			}

			// With no decided hand slots, the server is asked to auto-pick; otherwise the decided
			// play is sent.
			if (member_data.arthur.hands_data.getDecideHandSlots().Length <= 0)
			{
				TSingleton<PvPsvMgr>.instance.SendCardPlayAuto(panel_base.memberType);
			}
			else
			{
				TSingleton<PvPsvMgr>.instance.SendCardPlay(panel_base.memberType);
			}
		}
	}

	//! CPU制限時間切れカードプレイ
	private void playTimeupCPUCardPlay()
	{
		// Uses the same filters as playCPUCard, but always sends a timeup for each member that
		// passes them.
		for (int i = Const.BATTLE5_USER_MAX - 1; i >= 0; --i)
		{
			ArthurPanelBase panel_base = TMonoBehaviourSingleton<ArthurPanelSet>.instance.arthurpanels[i];
			MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData(panel_base.memberType);
			if (member_data == null) { continue; }
			if (member_data.arthur == null) { continue; }
			if (true == member_data.isDead()) { continue; }
			// 既にカードを選択済み
			if (true == member_data.arthur.hands_data.is_selected) { continue; }

			// Passive状態のメンバーであればスキップ
			if (panel_base.m_is_passive) { continue; }

			switch (TSingleton<BattleMgr>.instance.arthur_operate_mode)
			{
				case ARTHUR_OPERATE_MODE.ALL_MANUAL:
					continue;
				case ARTHUR_OPERATE_MODE.ONE_MANUAL:
					if (BattleDefs.isPlayerMemberType(panel_base.memberType) == true)
					{ continue; }
					break;
			}
			TSingleton<PvPsvMgr>.instance.SendCardPlayTimeup(panel_base.memberType);
		}
	}

}

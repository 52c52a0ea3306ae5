/*
 * Runs the solo battle presentation by turning UI events and presentation-end callbacks into calls
 * on the battle plugin, the result sender and the info belt. initialize loads the info belt and,
 * when web battle is enabled, the comeback dialogs; both load asynchronously, so their fields stay
 * null until loading finishes and every user checks for null. Most handlers first read the current
 * presentation step from BattleDirectionMgr and act only in the user input steps. Card play is
 * either sent at once or deferred to an Arthur panel animation-end callback. Battle end and retire
 * both record the solo result and save it before sending the end request.
 */
using UnityEngine;
using proto;

/// <summary>
/// バトル演出：ひとりバトル
/// </summary>
public class BattleDirectionExtendSolo : BattleDirectionExtendBase
{
	/** メンバ変数 */
	protected ui.battle.InfoBeltArthurChange m_infobelt_arthur;

	/** コンストラクタ */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public BattleDirectionExtendSolo()
	{
	}

	/**
	 * 初期化
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override bool initialize()
	{
		// If the base setup fails, nothing here is created and the failure is passed up.
		if (!base.initialize())
		{
			return false;
		}

		// InfoBeltArthurChange
		if (m_infobelt_arthur == null)
		{
			// Loads asynchronously, so m_infobelt_arthur stays null for a while after initialize
			// returns; openInfoBelt and closeInfoBelt return early until then.
			UIMgr
				.create2DAsync("Battle_InfoBelt02", Global.getAnchor(Global.ANCHOR.C).transform, (GameObject infobelt_obj) =>
				{
					// A failed load leaves the field null, so the belt simply never opens or
					// closes.
					if (infobelt_obj == null)
					{
						return;
					}

					this.m_infobelt_arthur = infobelt_obj.GetComponent<ui.battle.InfoBeltArthurChange>();
					// Starts hidden; only openInfoBelt(true) shows it, once its checks pass.
					this.m_infobelt_arthur.gameObject.SetActive(false);
					this.m_infobelt_arthur.setMsg(StrTable.format(StrTable.MAIN_ID.PVP, 50, 2));
				}
			, null);
		}

		//WEB関連(戻る処理(ポーズ中)＞復帰選択＞うぇいと＞バトル)
		initializeWeb();

		return true;
	}

	/**
	* NPC用、Scriptorをローディングする
	* @param	なし
	* @return	なし
	*/
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override Scriptor loadNPCEventScriptor()
	{
		// The event arguments depend on the step: the two battle-start steps pass only the step,
		// BATTLEEND also passes the end type, and any other step passes the result parameter.
		switch (BattleDirectionMgr.Instance.direction.step)
		{
			case BattleDirectionBase.STEP.BATTLESTART:
			case BattleDirectionBase.STEP.BATTLESTART_END:
				return NPCEventMgr.Instance.play(
					NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE,
					BattleDirectionMgr.Instance.direction.step);

			case BattleDirectionBase.STEP.BATTLEEND:
				return NPCEventMgr.Instance.play(
					NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE,
					BattleDirectionMgr.Instance.direction.step,
					battle.BattleParamMgr.Instance.battle_end_type);

			default:
				return NPCEventMgr.Instance.play(
					NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE,
					BattleDirectionMgr.Instance.direction.step,
					battle.BattleParamMgr.Instance.battle_result_param);
		}
	}

	/**
	 * 継続
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void onExecContinue()
	{
		//継続用にログを更新する
       	TSingleton<battle.BattleMgr>.Instance.battleFunction.updateReport();

		// The continue request runs after the report update above, and its reply is handled in
		// this callback.
		TeamBtMgr.Instance.TeamBattleSoloContinueSend((CommonReceiveData data) =>
		{
			// Any nonzero result code is an error, and the battle is not resumed in that case.
			if (data.res_code != 0) {
				// Only code -6700 gets the default error dialog with the go-to-title callback;
				// every other error hides the dialog and calls notifyContinue.
				if (data.res_code == -6700) {
					DialogMgr.Instance.openErrorDialogDefault(ref data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
				} else {
					DialogMgr.Instance.openErrorDialog(ref data, delegate(GameObject dialog_obj) {
						dialog_obj.SetActive(false);
						BattleDirectionMgr.Instance.notifyContinue();
					});
				}
				// Error paths return before clearing is_continue_phase, so the continue phase
				// stays active.
				return;
			}

			// On success the continue phase is cleared before the player's member is resumed.
			battle.BattleParamMgr.Instance.is_continue_phase = false;
			battle.BattlePluginMgr.Instance.Continue(battle.BattleDefs.getPlayerMemberType());
		});
	}

	/**
	 * 継続キャンセル
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void onCancelContinue()
	{
		// Cleared first so no continue is pending while the waiting members are ended.
		battle.BattleParamMgr.Instance.is_continue_phase = false;

		// Every member still waiting on a continue gets GameOver; a null list ends no one.
		BATTLE5_MEMBER_TYPE[] member_types =
			battle.BattleParamMgr.Instance.getContinueWaitList();

		if (member_types != null)
		{
			for (int ii = 0; ii < member_types.Length; ii++)
			{
				battle.BattlePluginMgr.Instance.GameOver(member_types[ii]);
			}
		}
	}

	/**
	 * リタイア
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void onExecRetire()
	{
        // Same steps as the loss branch of cbBattleEndDirectEnd: store a loss and save it, then
        // send the end request with false.
        SetSoloBattleState(false);
        // 全滅
        ResultMgr.Instance.TeamBattleSoloEndSend(false);
	}

	#region TouchReceiver

	/**
	 * カードプレイ通知
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyCardPlay()
	{
		// Only in USER_PHASE_INPUTEND is the card play sent at once, for the player's member type.
		if (BattleDirectionMgr.Instance.direction.step ==
			BattleDirectionBase.STEP.USER_PHASE_INPUTEND)
		{
			battle.BattlePluginMgr.Instance.UserCardPlay(battle.BattleDefs.getPlayerMemberType());
		}
		else
		{
			// In any other step the play waits for the Arthur panel animation to end;
			// arthurAnimationEndCallback then plays for getCardPlayMemberType, not
			// getPlayerMemberType.
			ui.battle.ArthurPanelSet.Instance.setAnimEndCallback(
				arthurAnimationEndCallback);
		}
	}

	/**
	 * カードプレイ自動通知
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyCardPlayAuto()
	{
		battle.BattlePluginMgr.Instance.CardPlayAuto();
	}

	/**
	 * バーストスキル発動通知
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyBurstSkillExec()
	{
		battle.BattlePluginMgr.Instance.BurstSkillExec();
	}

	/**
	 * 操作モード変更通知
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyOperateModeChange()
	{
		BattleDirectionBase.STEP current_step = BattleDirectionMgr.Instance.direction.step;

		// Outside the two input steps a mode change does nothing here.
		if ((current_step == BattleDirectionBase.STEP.USER_PHASE_INPUTSTART) ||
			(current_step == BattleDirectionBase.STEP.USER_PHASE_INPUT))
		{
			// The CPU card play is deferred until the Arthur panel animation ends.
			ui.battle.ArthurPanelSet.Instance.setAnimEndCallback(arthurAnimationEndCallbackForCPUCardPlay);

			// Only the two manual modes show the belt; openInfoBelt(true) still checks its own
			// conditions.
			if ((battle.BattleMgr.Instance.arthur_operate_mode == battle.ARTHUR_OPERATE_MODE.ALL_MANUAL) ||
				(battle.BattleMgr.Instance.arthur_operate_mode == battle.ARTHUR_OPERATE_MODE.ONE_MANUAL))
			{
				openInfoBelt(true);
			}
		}
	}

	/**
	 * プレイヤー変更通知
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyPlayerChange()
	{
		ui.battle.ArthurPanelSet.Instance.setAnimEndCallback(
			arthurAnimationEndCallbackForCPUCardPlay);
	}

	/**
	 * 上下フラワータッチ通知
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyUpDownHandSlotSet()
	{
		BattleDirectionBase.STEP current_step = BattleDirectionMgr.Instance.direction.step;

		// Hand slot changes matter only during input, which is also the only time openInfoBelt
		// would act.
		if ((current_step != BattleDirectionBase.STEP.USER_PHASE_INPUTSTART) &&
			(current_step != BattleDirectionBase.STEP.USER_PHASE_INPUT))
		{
			return;
		}

		switch (ui.battle.HandSlotSet.Instance.mode)
		{
			case ui.battle.HandSlotSet.MODE.UP:
				// With the hand raised the belt is closed, which matches openInfoBelt refusing to
				// open in UP mode.
				closeInfoBelt();
				break;

			default:
			// Lowering the hand brings the belt back, but only in manual operate modes.
			if ((battle.BattleMgr.Instance.arthur_operate_mode == battle.ARTHUR_OPERATE_MODE.ALL_MANUAL) ||
				(battle.BattleMgr.Instance.arthur_operate_mode == battle.ARTHUR_OPERATE_MODE.ONE_MANUAL))
			{
				openInfoBelt(true);
			}

				break;
		}
	}

	/**
	 * アーサー関連アニメーション終了時に呼び出されるコールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected virtual void arthurAnimationEndCallback()
	{
		// Called from the Arthur panel when the animation set up in notifyCardPlay ends.
		battle.BattlePluginMgr.Instance.UserCardPlay(
			battle.BattleDefs.getCardPlayMemberType());
	}

	/**
	 * CPU用カードプレイ関連アニメーション終了時に呼び出されるコールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected virtual void arthurAnimationEndCallbackForCPUCardPlay()
	{
		//アーサー：全員ターンまわし終了時に呼ばれる
		battle.BattlePluginMgr.Instance.CPUCardPlay();
	}

	#endregion


	#region BattleDirectionBase override

	/**
	 * 次バトル終了コールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void cbNextBattleDirectEnd()
	{
		// Starts the next battle once its presentation has finished.
		battle.BattleMgr.Instance.battleStart();
	}

	/**
	 * バトル開始終了コールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void cbBattleStartDirectEnd()
	{
		// Hands control to the turn phase after the start presentation.
		battle.BattlePluginMgr.Instance.TurnPhase();
	}

	/**
	 * バトル終了終了コールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void cbBattleEndDirectEnd()
	{
        //アーサー単独なので完全勝利を条件にする
        bool is_party_victoly = (battle.BattleParamMgr.Instance.battle_end_type == battle.BATTLE_END_TYPE.ENEMY_WIN) ? false : true;

        // Reset before the branches, so a loss or a final win leaves NONE; only a win with a
        // further battle sets it again.
        battle.BattleMgr.Instance.nextBattleType = battle.NEXTBATTLE_TYPE.NONE;
        //ひとりバトル：次戦闘なしの場合、報酬取得のsendを行う
		if (is_party_victoly)
		{
			// teambt and param are read once here; only param is used below.
			var teambt = TeamBtMgr.Instance;
			var param = battle.BattleParamMgr.Instance;
			// A won battle with another one to follow sets only the next battle type and sends
			// nothing. An AWAKE end type gives AWAKE, and any other end type gives NEXT.
			if (battle.BattleMgr.Instance.isNextBattle())
			{
				switch (param.battle_end_type)
				{
					case battle.BATTLE_END_TYPE.AWAKE:
						battle.BattleMgr.Instance.nextBattleType = battle.NEXTBATTLE_TYPE.AWAKE;
						break;
					default:
						battle.BattleMgr.Instance.nextBattleType = battle.NEXTBATTLE_TYPE.NEXT;
						break;
				}
			}
            else
            {
                // 次戦闘がないなら勝利でソロバトル状態を解除
                SetSoloBattleState(true);
                // 戦闘終了
                ResultMgr.Instance.TeamBattleSoloEndSend(true);
            }
		}
        else
        {
            // A loss records the result and saves it before the end request is sent with false.
            SetSoloBattleState(false);
            // 全滅
            ResultMgr.Instance.TeamBattleSoloEndSend(false);
        }
	}

	/**
	 * アクション終了終了コールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void cbActionDirectEnd()
	{
		// Outside USER_PHASE_INPUTEND an action's end triggers nothing.
		if (BattleDirectionMgr.Instance.direction.step == BattleDirectionBase.STEP.USER_PHASE_INPUTEND)
		{
			// The attack waits until every Arthur panel has played its card.
			if (ui.battle.ArthurPanelSet.Instance.isAllCardPlay())
			{
				battle.BattlePluginMgr.Instance.UserAttack();
			}
		}
	}

	#endregion


	#region BattleDirectionBase Protected override

	/**
	 * バトル開始演出
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void battleStart()
	{
		// Panel setup runs only while the panel set is uninitialized; later calls only reset the
		// display, continue window and item set below.
		if (!ui.battle.ArthurPanelSet.Instance.isInitialized())
		{
			// One slot per user up to BATTLE5_USER_MAX; slots without member data are skipped and
			// never slid in or shown.
			for (int ii = 0; ii < Const.BATTLE5_USER_MAX; ii++)
			{
				// Slot index ii maps to member type USER1+ii, so slot 2 is USER1+2.
				BATTLE5_MEMBER_TYPE member_type =
					BATTLE5_MEMBER_TYPE.USER1 + ii;

				ui.battle.ArthurPanelBase arthurPanel
					= ui.battle.ArthurPanelSet.Instance.arthurpanels[ii];

				battle.MemberData memberData =
					battle.BattleParamMgr.Instance.getMemberData(member_type);

				if (memberData == null)
				{
					continue;
				}

				// SELF panels are set up as the player's own panel. MEMBER panels are also marked
				// NPC. Other panel types get no setup but are still shown.
				switch (arthurPanel.getPanelType())
				{
					case ui.battle.ArthurPanelBase.PANEL_TYPE.SELF:
					{
						ui.battle.ArthurPanel panel = (ui.battle.ArthurPanel)arthurPanel;

						panel.initialize(member_type, memberData);
					}
						break;
					case ui.battle.ArthurPanelBase.PANEL_TYPE.MEMBER:
					{
						ui.battle.ArthurMemberPanel memberPanel
							= (ui.battle.ArthurMemberPanel)arthurPanel;

						memberPanel.initialize(member_type, memberData);
						memberPanel.setPlayerType(ui.battle.ArthurMemberPanel.PLAYER_TYPE.NPC);
					}
						break;

					default:
						break;
				}

				// Both calls run for every slot that has member data, whatever its panel type.
				arthurPanel.inout(true);
				arthurPanel.show(true);
			}
		}

		//ユーザーパネルセットのディスプレイ設定(１キャラのみ)
		ui.battle.ArthurPanelSet.Instance.setDisplay(ui.battle.ArthurPanelSet.DISPLAY.NORMAL);

		//コンティニューウィンドウセット
		if (ui.cmn.CmnWindowContinue.Instance == null)
		{
			// The mode is set in the load callback, because the window instance does not exist
			// until loading finishes.
			UIMgr
				.create2DAsync("Cmn_WindowContinue", Global.getAnchor(Global.ANCHOR.C).transform,
					delegate(GameObject window_obj)
					{
						ui.cmn.CmnWindowContinue.Instance.setMode(ui.cmn.CmnWindowContinue.MODE.SOLOBATTLE);
					}
				, null);
		}
		else
		{
			// An existing window is reused and switched to solo battle mode.
			ui.cmn.CmnWindowContinue.Instance.setMode(ui.cmn.CmnWindowContinue.MODE.SOLOBATTLE);
		}

		//取得アイテムセット
		ui.battle.GetItemSet.Instance.initialize();
		// The item set is initialized before it is slid in.
		ui.battle.GetItemSet.Instance.uiInOut(true);

		// The next battle type is reset at each battle start, so a value set at the previous
		// battle end does not carry over.
		battle.BattleMgr.Instance.nextBattleType = battle.NEXTBATTLE_TYPE.NONE;
	}

	/**
	 * 入力開始
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void inputStart()
	{
		//アーサー：CPUカードプレイ
		battle.BattlePluginMgr.Instance.CPUCardPlay();

		//アーサー：操作モードによって、インフォベルトの表示をする
		switch (battle.BattleMgr.Instance.arthur_operate_mode)
		{
			// Runs after CPUCardPlay above. Manual modes try to show the belt, ALL_AUTO hides it,
			// and any other mode leaves it as it is.
			case battle.ARTHUR_OPERATE_MODE.ALL_MANUAL:
			case battle.ARTHUR_OPERATE_MODE.ONE_MANUAL:
				openInfoBelt(true);
				break;

			case battle.ARTHUR_OPERATE_MODE.ALL_AUTO:
				closeInfoBelt();
				break;
		}
	}

	/**
	 * 入力終了
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void inputEnd()
	{
		//アーサー：インフォベルトを非表示にする
		closeInfoBelt();
	}

	/**
	 * 各種UIのIn/Outをする
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void inoutUI(bool sw)
	{
		// Slides the diagram, retire button and buddy button together, in or out depending on sw.
		ui.battle.Diagram.Instance.inout(sw);
		ui.battle.RetireBtn.Instance.inout(sw);
		ui.battle.BuddyBtn.Instance.inout(sw);
	}

	/**
	 * 速度変更UIのIn/Outをする
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void inoutSpeedUI(bool sw)
	{
		// The auto and speed buttons are moved separately from inoutUI.
		ui.battle.AutoBtn.Instance.inout(sw);
		ui.battle.SpeedChangeBtn.Instance.inout(sw);
	}

	/**
	 * ウインドウパスを登録する
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void registHeadPath()
	{
		//優先度のためInsert
		if (BattleDirectionMgr.Instance.is2D)
		{
			// The 2D or 3D solo path is picked by is2D.
			BattleDirectionMgr.Instance.direction.headPathList.Insert(
				0,
				"script/battle/2d/solo/");
		}
		else {
			BattleDirectionMgr.Instance.direction.headPathList.Insert(
				0,
				"script/battle/3d/solo/");
		}
	}

	/**
	 * インフォベルトを開く
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected virtual void openInfoBelt(bool sw)
	{
		//バトルの進行のカットインでないなら切替ボタン開かない
		BattleDirectionBase.STEP current_step = BattleDirectionMgr.Instance.direction.step;
		// Outside the input steps the belt never opens, even when sw is true.
		if ((current_step != BattleDirectionBase.STEP.USER_PHASE_INPUTSTART) &&
			(current_step != BattleDirectionBase.STEP.USER_PHASE_INPUT))
		{
			return;
		}

		//操作切替ボタンを開けるなら開く
		if (sw)
		{
			// The checks run in order: the belt is loaded, more than one member is alive, the hand
			// is not raised, and the scriptor is not paused. Any failure returns without opening.
			if (m_infobelt_arthur == null)
			{
				return;
			}

			if (!isMultipleMemberAlive())
			{
				//多人数がないなら操作切替ボタン非表示
				return;
			}

			if (ui.battle.HandSlotSet.Instance.mode == ui.battle.HandSlotSet.MODE.UP)
			{
				//カード手札表示中なら操作切替ボタン非表示
				return;
			}

			// A missing ScriptorMgr does not block opening; only a paused one does.
			if ((ScriptorMgr.Instance != null) && (ScriptorMgr.Instance.isPause()))
			{
				return;
			}

			m_infobelt_arthur.Open();
		}
	}

	/**
	 * インフォベルトを開く
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void openInfoBelt()
	{
		// With false, openInfoBelt(bool) passes the step check and then does nothing, so this
		// overload never opens the belt.
		openInfoBelt(false);
	}

	/**
	 * インフォベルトを閉じる
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void closeInfoBelt()
	{
		// Null until the async load in initialize completes.
		if (m_infobelt_arthur == null)
		{
			return;
		}

		m_infobelt_arthur.Close();
	}

    /// <summary>
    /// win is stored as temporary result info and then saved. Both retire and the battle-end
    /// branches call this before sending the end request.
    /// </summary>
    private void SetSoloBattleState(bool win)
	{
		// Without a TeamBtMgr instance neither the result nor the save is written.
		TeamBtMgr teamBtMgr = TeamBtMgr.Instance;
		if (teamBtMgr == null) {
			return;
		}

		//ソロバトル解除(戦闘終了)
		ResultMgr.Instance.setTempInfoBattle(win);
		SaveDataMgr.Instance.saveSoloBattle();
	}

	/**
	 * WEB関連画面の初期化
	 */	
	private void initializeWeb()
	{
		//バトルＷＥＢが有効なら、復帰選択画面の処理を追加する
		if (battle.BattlePlugin.IsEnableWeb(battle.BattleMgr.Instance.battleMode))
		{
			//対戦時にポーズ→「戻る」→YesNo三段→通信遮断
			if (m_comebackexec_dialog == null) {
				// Each of the three dialogs is created only once, since it is loaded only while
				// its field is null. Each starts hidden and is stored only when loading succeeds.
				UIMgr.create2DAsync("Cmn_Window02", Global.getAnchor(Global.ANCHOR.C).transform, delegate(GameObject window_obj) {
					if (window_obj == null) {
						return;
					}

					ui.cmn.CmnWindow02 script = window_obj.GetComponent<ui.cmn.CmnWindow02>();
					script.name = "ComebackExecDialog";
					script.gameObject.SetActive(false);
					script.transform.localPosition = new Vector3(script.transform.localPosition.x, script.transform.localPosition.y, -191.0f);//スタート表示と同じ

					// Auto close is off, so both buttons and the back action close the dialog
					// themselves through closeComebackExec.
					script.SetAutoClose( false );
					script.SetLeftButtonText( StrTable.format( StrTable.MAIN_ID.COMMON, 0, 0 ) );
					script.SetRightButtonText( StrTable.format( StrTable.MAIN_ID.COMMON, 0, 10 ) );
					script.SetTitleText( StrTable.format( StrTable.MAIN_ID.BATTLE, 1, 0 ) );
					script.SetBodyText( StrTable.format( StrTable.MAIN_ID.BATTLE, 1, 1 ) );
					// The left button runs the comeback; the right button and the back action both
					// go to cancel.
					script.onLeftButtonFunc += this.onExecComeback;
					script.onRightButtonFunc += this.onCancelComeback;
					script.notifyBackFunc += this.onCancelComeback;

					m_comebackexec_dialog = script;
				}, null);
			}

			//対戦時にポーズ→「戻る」
			if (m_comebackwait_dialog == null) {
				// This dialog and the next one are placed at z 9, unlike the -191 of the exec
				// dialog.
				UIMgr.create2DAsync("Cmn_Window01", Global.getAnchor(Global.ANCHOR.C).transform, delegate(GameObject window_obj) {
					if (window_obj == null) {
						return;
					}

					ui.cmn.CmnWindow01 script = window_obj.GetComponent<ui.cmn.CmnWindow01>();
					script.name = "ComebackWaitDialog";
					script.gameObject.SetActive(false);
					script.transform.localPosition = new Vector3(script.transform.localPosition.x, script.transform.localPosition.y, 9.0f);
					script.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 2));

					m_comebackwait_dialog = script;
				}, null);
			}

			//復帰の確認
			if (m_comeback_dialog == null) {
				UIMgr.create2DAsync("Cmn_Window01", Global.getAnchor(Global.ANCHOR.C).transform, delegate(GameObject window_obj) {
					if (window_obj == null) {
						return;
					}

					ui.cmn.CmnWindow01 script = window_obj.GetComponent<ui.cmn.CmnWindow01>();
					script.name = "ComebackDialog";
					script.gameObject.SetActive(false);
					script.transform.localPosition = new Vector3(script.transform.localPosition.x, script.transform.localPosition.y, 9.0f);
					script.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 3));

					m_comeback_dialog = script;
				}, null);
			}
		}
	}

	/// <summary>
	/// 復帰処理
	/// </summary>
	private void onExecComeback()
	{
		// The dialog is closed before the comeback request is made.
		closeComebackExec();
		battle.BattlePluginMgr.Instance.Comeback();
	}

	/// <summary>
	/// 戻る処理
	/// </summary>
	private void onCancelComeback()
	{
		closeComebackExec();
		// Cancelling leaves the battle and changes the next scene to home.
		scene.SimpleSceneMgr.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true);
	}


	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void notifyDisconnect()
	{
		// Base handling runs first. The wait flag is then cleared, and the wait, comeback and
		// synchro-wait displays are closed before the exec dialog opens, so only the choice dialog
		// is left.
		base.notifyDisconnect();

		m_is_comeback_wait = false;
		closeComebackWait();
		closeComeback();
		BattleDirectionMgr.Instance.notifyCloseSynchroWait();

		openComebackExec();
	}

	#endregion
}

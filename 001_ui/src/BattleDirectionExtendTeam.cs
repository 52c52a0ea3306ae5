/*
 * Drives the team-battle side of the battle presentation. It builds the reconnect dialogs and info
 * belt, sets up the member panels, chat and input timer when a battle starts, and turns UI events
 * into sends through BattlesvMgr. The input timer is only found in battleStart, so
 * notifyUserPhase, notifyUserAttack, inputStart, inputEnd and showUI need battleStart to have run
 * first. A timer timeout that arrives while a direction is playing waits in m_delay_callback until
 * update runs it. On a disconnect, notifyDisconnect opens the reconnect prompt, whose buttons lead
 * to onExecReconnect or onCancelReconnect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui;
using ui.battle;
using ui.cmn;
using ui.common;
using scene;
using battle;

/// <summary>
/// Team-battle version of the shared direction extension; the info belt and comeback dialog fields
/// it fills in initialize come from the base class.
/// </summary>
public class BattleDirectionExtendTeam : BattleDirectionExtendBase
{
	/// <summary>
	/// 指示時間を表す変数名
	/// </summary>
	protected static readonly string DIRECT_TIMER_VALUE_NAME = "timer";




	// ▼チャットのUI
	protected GameObject m_chat_ui;
	// ▼入力用のタイマー(すでに専用クラスを作っているのでここには持たないようにしたかった)
	protected InputTimeCounter m_input_timer;
	// ▼指示中なら処理を遅延してもらうコールバック
	protected System.Action m_delay_callback;


	public override bool initialize()
	{
		// The base setup runs first; if it fails, none of the UI below is created and false is
		// returned.
		if (!base.initialize())
			return false;

		// ▼UIの初期化
		m_chat_ui = null;
		// Both are filled in again by battleStart, which looks them up by object name, so clearing
		// them here forces a fresh lookup after a re-initialize.
		m_input_timer = null;

		// Each piece is created only while its field is still null, and creation is asynchronous:
		// the field stays null until the load callback runs, and a null load leaves it null so a
		// later initialize tries again.
		if (m_infobelt == null)
		{
			UIMgr.create2DAsync("Battle_InfoBelt", Global.getAnchor(Global.ANCHOR.C).transform,
				(obj) => { if(obj == null)return; m_infobelt = obj.GetComponent<InfoBelt>();m_infobelt.gameObject.SetActive(false);m_infobelt.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE,2,0)); }, null);
		}
		if (m_comebackexec_dialog == null)
		{
			UIMgr.create2DAsync("Cmn_Window02",Global.getAnchor(Global.ANCHOR.C).transform,
			(obj) => {
				if (obj == null)
					return;

				m_comebackexec_dialog = obj.GetComponent<CmnWindow02>();
				m_comebackexec_dialog.name = "ComebackExecDialog";
				m_comebackexec_dialog.gameObject.SetActive(false);
				m_comebackexec_dialog.transform.localPosition = new Vector3(
					m_comebackexec_dialog.transform.localPosition.x,
					m_comebackexec_dialog.transform.localPosition.y,
					-191);

				// Auto-close is off, so this dialog only closes through closeComebackExec, which
				// both button handlers call before doing anything else.
				m_comebackexec_dialog.SetAutoClose(false);
				m_comebackexec_dialog.SetLeftButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 0));
				m_comebackexec_dialog.SetRightButtonText(StrTable.format(StrTable.MAIN_ID.COMMON, 0, 10));
				m_comebackexec_dialog.SetTitleText(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 0));
				m_comebackexec_dialog.SetBodyText(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 1));
				// The left button retries the connection; the right button and the back action
				// both cancel, retire and go home.
				m_comebackexec_dialog.onLeftButtonFunc	+= onExecReconnect;
				m_comebackexec_dialog.onRightButtonFunc	+= onCancelReconnect;
				m_comebackexec_dialog.notifyBackFunc	+= onCancelReconnect;
			}, null);
		}
		if (m_comebackwait_dialog == null)
		{
			UIMgr.create2DAsync("Cmn_Window01",Global.getAnchor(Global.ANCHOR.C).transform,
			(obj) => {
				if (obj == null)
					return;

				m_comebackwait_dialog = obj.GetComponent<CmnWindow01>();
				m_comebackwait_dialog.name = "ComebackWaitDialog";
				m_comebackwait_dialog.gameObject.SetActive(false);
				m_comebackwait_dialog.transform.localPosition = new Vector3(
					m_comebackwait_dialog.transform.localPosition.x,
					m_comebackwait_dialog.transform.localPosition.y,
					9);

				m_comebackwait_dialog.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 2));
			}, null);
		}
		if (m_comeback_dialog == null)
		{
			UIMgr.create2DAsync("Cmn_Window01",Global.getAnchor(Global.ANCHOR.C).transform,
			(obj) => {
				if (obj == null)
					return;

				m_comeback_dialog = obj.GetComponent<CmnWindow01>();
				m_comeback_dialog.name = "ComebackDialog";
				m_comeback_dialog.gameObject.SetActive(false);
				m_comeback_dialog.transform.localPosition = new Vector3(
					m_comeback_dialog.transform.localPosition.x,
					m_comeback_dialog.transform.localPosition.y,
					9);

				m_comeback_dialog.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 3));
			}, null);
		}

		return true;
	}


	//--------------------------------
	// シーン指示関連
	//--------------------------------

	/// <summary>
	/// ミニストーリーをロードする
	/// </summary>
	/// <returns></returns>
	public override Scriptor loadNPCEventScriptor()
	{
		// Picks the mini-story for the current direction step, and the extra argument changes with
		// the step: none at battle start and its end, the battle end type at BATTLEEND, and the
		// direct parameter for every other step.
		switch (TSingleton<BattleDirectionMgr>.instance.direction.step)
		{
		 case BattleDirectionBase.STEP.BATTLESTART:
		 case BattleDirectionBase.STEP.BATTLESTART_END:
			 return TSingleton<NPCEventMgr>.instance.play(NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE,TSingleton<BattleDirectionMgr>.instance.direction.step);
		 case BattleDirectionBase.STEP.BATTLEEND:
			 return TSingleton<NPCEventMgr>.instance.play(NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE,TSingleton<BattleDirectionMgr>.instance.direction.step,TSingleton<BattleParamMgr>.instance.battle_end_type);
		 default:
			 return TSingleton<NPCEventMgr>.instance.play(NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE,TSingleton<BattleDirectionMgr>.instance.direction.step,TSingleton<BattleParamMgr>.instance.directParam);
		}
	}



	/// <summary>
	/// 実行を更新する
	/// </summary>
	public override void update()
	{
		// ▼遅延実行指定があれば実行
		if (m_delay_callback != null &&
			!TSingleton<BattleDirectionMgr>.instance.isDirect())
		{
			// Cleared after it runs, so a deferred timeout fires exactly once; until then it waits
			// across frames for as long as isDirect stays true.
			m_delay_callback();
			m_delay_callback = null;
		}
	}

	//--------------------------------
	// シーン指示関連
	//--------------------------------
	public virtual void onExecReconnect()
	{
		// The prompt is closed before the asynchronous reconnect begins, and the outcome arrives
		// later in the callback.
		closeComebackExec();

		TSingleton<TeamBtMgr>.instance.BattleSvReConnect((ret) => {
			if (ret)
			{
				Dbg.LogBattle("再接続成功！", true);

				// After a successful reconnect the comeback request is sent; if SendComeback
				// reports false, closing the error dialog retires the battle and schedules the
				// home scene.
				if (!TSingleton<BattlesvMgr>.instance.SendComeback())
				{

					TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 10), (gameObj) => {
						gameObj.SetActive(false);
						TSingleton<BattlesvMgr>.instance.retire();
						SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
					});
				}
			}
			else
			{
				Dbg.LogBattle("再接続失敗！", true);

				// A failed reconnect is handed back to BattleDirectionMgr as a new disconnect
				// instead of being retried here.
				TSingleton<BattleDirectionMgr>.instance.notifyDisconnect();
			}
		});
	}

	public void onCancelReconnect()
	{
		closeComebackExec();

		// Cancelling gives up the battle: retire through BattlesvMgr first, then schedule the home
		// scene.
		TSingleton<BattlesvMgr>.instance.retire();

		SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
	}


	//--------------------------------
	// UI通知関連
	//--------------------------------
	/// <summary>
	/// ユーザ選択タイムアップの通知
	/// </summary>
	/// <param name="a"></param>
	public void notifyTimerEndFunc(Timer a)
	{
		// While a direction plays, the timeout is parked for update to run later; the slot holds
		// one callback, so a second timeout in that time overwrites it rather than queueing.
		if(TSingleton<BattleDirectionMgr>.instance.isDirect())
		{
			// ▼演出中なら遅延実行するコールバックを指定し帰る
			m_delay_callback = _notifyTimerEndFunc;
		}
		else
		{
			_notifyTimerEndFunc();
		}
	}
	/// <summary>
	/// ユーザ選択のタイムアップ即実行
	/// </summary>
	private void _notifyTimerEndFunc()
	{
		// ▼戦闘が終了していれば送信は無し
		if(TSingleton<BattleMgr>.instance.isGameEnd())
			return;
		// ▼まだ初期化されていないので送信は無し
		if(TSingleton<BattlesvMgr>.instance == null)
			return;

		// The direction is told that input has ended before the timeup is sent to the server.
		TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();
		TSingleton<BattlesvMgr>.instance.SendCardPlayTimeup();
	}
	/// <summary>
	/// ユーザフェイズ継続を実行した
	/// </summary>
	public override void onExecContinue()
	{
		// Returns quietly when no BattlesvMgr exists yet, as onCancelContinue,
		// cbBattleStartDirectEnd and notifyReadyToComeback also do.
		if (TSingleton<BattlesvMgr>.instance == null)
			return;
		TSingleton<BattlesvMgr>.instance.sendMgr.SendContinue();
	}
	/// <summary>
	/// ユーザフェイズ継続をキャンセルした
	/// </summary>
	public override void onCancelContinue()
	{
		if(TSingleton<BattlesvMgr>.instance == null)
			return;
		TSingleton<BattlesvMgr>.instance.sendMgr.SendContinuePhaseFinish();
	}

	//--------------------------------
	// 戦闘の流れ関連
	//--------------------------------
	/// <summary>
	/// カード選択を行った
	/// </summary>
	public override void notifyCardPlay()
	{
		TSingleton<BattlesvMgr>.instance.SendCardPlay();
	}
	/// <summary>
	/// カード選択予定を行った
	/// </summary>
	public override void notifyCardPlayPlan()
	{
		TSingleton<BattlesvMgr>.instance.SendCardPlayPlan();
	}
	/// <summary>
	/// バーストスキル実行を選択した
	/// </summary>
	public override void notifyBurstSkillExec()
	{
		TSingleton<BattlesvMgr>.instance.SendBurstSkillExecReserve();
	}
	/// <summary>
	/// 次の戦闘の演出が終了した事の通知で行う
	/// </summary>
	public override void cbNextBattleDirectEnd()
	{
		TSingleton<BattleMgr>.instance.battleStart();
	}
	/// <summary>
	/// 戦闘開始の演出が終了した事の通知で行う
	/// </summary>
	public override void cbBattleStartDirectEnd()
	{
		// The synchro-wait UI opens before GameStartFinish is sent; battleStartEnd and
		// notifyDisconnect close it again.
		TSingleton<BattleDirectionMgr>.instance.notifyOpenSynchroWait();
		if (TSingleton<BattlesvMgr>.instance == null)
			return;
		TSingleton<BattlesvMgr>.instance.sendMgr.SendGameStartFinish();
	}
	/// <summary>
	/// 戦闘終了の演出が終了した事の通知で行う
	/// </summary>
	public override void cbBattleEndDirectEnd()
	{
		TeamBtMgr teamBtMgr = TSingleton<TeamBtMgr>.instance;
		// Every end type except ENEMY_WIN counts as a clear.
		bool isClear = (TSingleton<BattleParamMgr>.instance.battle_end_type != BATTLE_END_TYPE.ENEMY_WIN);
		// Stage types 13 and 16 set isReward. Such stages go to results whether the battle was won
		// or lost, and they never chain into a next battle.
		bool isReward = (teamBtMgr.mbossGrpInfo.stage_type == 13 || teamBtMgr.mbossGrpInfo.stage_type == 16);
		// Reset first, so every path that does not choose a next battle leaves NONE.
		TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.NONE;

		if(isClear || isReward)
		{
			// Example: a clear on stage type 13 skips the next-battle branch and goes to results.
			// A clear on another stage with isNextBattle true sets AWAKE or NEXT and sends no
			// result.
			BattleParamMgr battleParamMgr = TSingleton<BattleParamMgr>.instance;
			// ▼次バトルがある場合
			if(isClear && !isReward && 
				TSingleton<BattleMgr>.instance.isNextBattle())
			{
				switch(battleParamMgr.battle_end_type)
				{
				// ▼目覚めた
				case BATTLE_END_TYPE.AWAKE:
					TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.AWAKE;
					break;
				// ▼次ステージ
				default:
					TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.NEXT;
					break;
				}
			}
			// ▼次戦闘がない場合はフィニッシュ
			else
			{
				// 結果を作成
				TSingleton<ResultMgr>.instance.setTempInfoBattle(isClear);
				// Result info is built before saving, and the save happens before
				// TeamBattleResultSend.
				TSingleton<SaveDataMgr>.instance.saveTeamBattle();
				TSingleton<ResultMgr>.instance.TeamBattleResultSend();
			}
		}
		else
		{
			// A loss on any stage other than 13 or 16 skips results and goes straight to the home
			// scene.
			SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
		}
	}




	/// <summary>
	/// ユーザフェイズ開始の演出を実行する
	/// </summary>
	/// <param name="_script"></param>
	public override void notifyUserPhase(Scriptor _script)
	{
		// Each user phase restarts the countdown and reattaches the timeout handler, because
		// inputEnd and notifyComebackResult detach it.
		m_input_timer.resetTime();
		m_input_timer.setNotifyEndFunc(notifyTimerEndFunc);

		if(_script != null)
		{
			// The timer's GameObject is given to the script under the variable named by
			// DIRECT_TIMER_VALUE_NAME, but only when a script was passed.
			_script.setValue(DIRECT_TIMER_VALUE_NAME,new ScriptorVariableGameObject(m_input_timer.gameObject,false));
		}
	}
	/// <summary>
	/// ユーザフェイズ攻撃の演出を実行する
	/// </summary>
	/// <param name="_script"></param>
	public override void notifyUserAttack(Scriptor _script)
	{
		// The countdown stops when the attack direction begins; its timeout handler stays
		// attached.
		m_input_timer.setRun(false);

		if(_script != null)
		{
			_script.setValue(DIRECT_TIMER_VALUE_NAME,new ScriptorVariableGameObject(m_input_timer.gameObject,false));
		}
	}

	//--------------------------------
	// 戦闘の復帰関連
	//--------------------------------
	/// <summary>
	/// 切断を受け取った
	/// </summary>
	public override void notifyDisconnect()
	{
		// The wait flag is cleared, and the waiting, comeback and synchro overlays and the screen
		// wall are all removed before the reconnect prompt opens.
		m_is_comeback_wait = false;
		closeComebackWait();

		closeComeback();
		TSingleton<BattleDirectionMgr>.instance.notifyCloseSynchroWait();
		TSingleton<ScreenEffectMgr>.instance.clearWall();
		// ▼復帰認可を取る処理の開始
		openComebackExec();
	}
	/// <summary>
	/// 再接続の結果を受け取った
	/// </summary>
	public override void notifyComebackResult()
	{
		base.notifyComebackResult();

		if(m_input_timer != null)
		{
			// With the handler detached, a timer that expires during the rejoin no longer reaches
			// notifyTimerEndFunc until notifyUserPhase attaches it again. The null check covers a
			// result that arrives before battleStart has found the timer.
			m_input_timer.setNotifyEndFunc(null);
		}
	}
	/// <summary>
	/// ルーム復帰を行った
	/// </summary>
	public override void notifyRoomComeback()
	{
		base.notifyRoomComeback();

		if(m_input_timer != null)
		{
			// Same null guard as above; the countdown is only stopped here, and its handler is
			// left as it was.
			m_input_timer.setRun(false);
		}
	}
	/// <summary>
	/// 再接続の処理が完了した
	/// </summary>
	public override void notifyReadyToComeback()
	{
		// The base preparation finishes before SendReadyToComeback is sent.
		base.notifyReadyToComeback();
		if (TSingleton<BattlesvMgr>.instance == null)
			return;
		TSingleton<BattlesvMgr>.instance.sendMgr.SendReadyToComeback();
	}

	//--------------------------------
	// UI関連
	//--------------------------------
	/// <summary>
	/// バトルスタート演出
	/// </summary>
	public override void battleStart()
	{
		//!----------
		//! アーサー関連の初期化フェーズ
		if (!ArthurPanelSet.instance.isInitialized())
		{
		 	// ▼ユーザアバタータイプバトルの順番を調整する
			List<BATTLE5_MEMBER_TYPE> tyepeList = new List<BATTLE5_MEMBER_TYPE>();
			// The local player goes first, then the other slots in USER1 order with the local player
			// skipped. For example, if the player is USER3, the panel order is USER3, USER1, USER2, USER4,
			// and so on.
			tyepeList.Add(getRoomMemberInfoPlayer().member_type);
			for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i )
			{
				BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1 + i;
				//自分の場合はスルー
				if(type == tyepeList[0])
					continue;
				tyepeList.Add(type);
			}


			// ▼アーサーパネルを初期化する
			for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i)
			{
				// Panel i gets entry i of that order, so panel 0 always shows the local player;
				// arthurpanels needs at least BATTLE5_USER_MAX entries. A slot with no member data
				// or no room info leaves its panel untouched.
				ArthurPanelBase panel = ArthurPanelSet.instance.arthurpanels[i];
				BATTLE5_MEMBER_TYPE	memberType	= tyepeList[i];

				RoomMemberInfo roomMemberInfo = getRoomMemberInfo(memberType);
				MemberData memberData = TSingleton<BattleParamMgr>.instance.getMemberData(memberType);
				if (memberData == null)
					continue;
				if (roomMemberInfo == null)
					continue;

				// The third argument is true when the room member's userid is negative.
				panel.initialize(memberType, memberData, (roomMemberInfo.userid < 0));
				panel.inout(true);
				panel.show(true);

				// ▼プレイヤーの種類を設定する
				if (panel.getPanelType() != ArthurPanelBase.PANEL_TYPE.MEMBER)
					continue;

				ArthurMemberPanel memberPanel = (ArthurMemberPanel)panel;

				// Only member panels get a player type: a nonzero is_cpu marks the panel NPC, and
				// zero marks it ONLINE.
				memberPanel.setPlayerType( roomMemberInfo.is_cpu != 0
					? ArthurMemberPanel.PLAYER_TYPE.NPC
					: ArthurMemberPanel.PLAYER_TYPE.ONLINE);
			}
		}

		// バトルUIの表示を通常に設定する
		ArthurPanelSet.instance.setDisplay(ArthurPanelSet.DISPLAY.NORMAL);

		//!----------
		//! チャットUI

		//!----------
		//! 入力用タイマー
		if (m_chat_ui == null)
			m_chat_ui = GameObject.Find("Chat");

		// The timer is looked up by name once and cached; every battleStart then reinitializes it,
		// stops it and hides it.
		if (m_input_timer == null)
		{
			GameObject gameObj = GameObject.Find("TeamBt_Time");

			m_input_timer = gameObj.GetComponent<InputTimeCounter>();
		}
		m_input_timer.initialize();
		m_input_timer.setRun(false);
		m_input_timer.gameObject.SetActive(false);

		//!----------
		//! 選択継続ボタンの生成
		if (CmnWindowContinue.instance == null)
		{
			// The load callback ignores obj and reads CmnWindowContinue.instance, so it relies on
			// the loaded window having set that static instance.
			UIMgr.create2DAsync("Cmn_WindowContinue", Global.getAnchor(Global.ANCHOR.C).transform, (obj) => {
				CmnWindowContinue.instance.setMode(CmnWindowContinue.MODE.TEAMBATTLE);
			}, null);
			
		}
		else
		{
			CmnWindowContinue.instance.setMode(CmnWindowContinue.MODE.TEAMBATTLE);
		}

		// ▼アイテム取得パネルの初期化
		GetItemSet.instance.initialize();
		GetItemSet.instance.uiInOut(true);
	}

	/// <summary>
	/// バトルスタート演出の停止通知
	/// </summary>
	public override void battleStartEnd()
	{
		TSingleton<BattleDirectionMgr>.instance.notifyCloseSynchroWait();
	}

	/// <summary>
	/// 入力演出のスタート
	/// </summary>
	public override void inputStart()
	{
		m_input_timer.setRun(true);
	}
	/// <summary>
	/// 入力演出の終了
	/// </summary>
	public override void inputEnd()
	{
		// Only the timeout handler is removed; the countdown's run state is left as it is.
		m_input_timer.setNotifyEndFunc(null);
	}
	/// <summary>
	/// UIの表示切り替え
	/// </summary>
	public override void showUI(bool _isShow)
	{
		m_chat_ui.SetActive(_isShow);
		m_input_timer.gameObject.SetActive(_isShow);
	}
	public override void inoutUI(bool _isIn)
	{
		// Chat is opened when moving in but is not closed when moving out, while the other three
		// widgets follow _isIn both ways.
		if(_isIn)
			Chat.instance.Open();
		Diagram.instance.inout(_isIn);
		RetireBtn.instance.inout(_isIn);
		BuddyBtn.instance.inout(_isIn);
	}
	public override void inoutChatUI(bool _isIn)
	{
		m_chat_ui.SetActive(_isIn);
		if(_isIn)
			Chat.instance.Open();
	}

	//--------------------------------
	// protected　関数
	//--------------------------------
	/// <summary>
	/// 指示ファイルの向き先を登録する
	/// </summary>
	protected override void registHeadPath()
	{
		string path;
		if (TSingleton<BattleDirectionMgr>.instance.is2D)
		{
			path = "script/battle/2d/team/";
		}
		else
		{
			path = "script/battle/3d/team/";
		}
		// Inserted at index 0, the team folder goes ahead of every head path already registered.
		TSingleton<BattleDirectionMgr>.instance.direction.headPathList.Insert(0, path);
	}


	/// <summary>
	/// ルームメンバーを取得する
	/// </summary>
	/// <returns></returns>
	protected virtual RoomMemberInfo getRoomMemberInfo(BATTLE5_MEMBER_TYPE _type)
	{
		// Overridable lookup; this version reads room members from BattlesvMgr, as
		// getRoomMemberInfoPlayer does.
		return TSingleton<BattlesvMgr>.instance.GetRoomMemberInfo(_type);
	}

	/// <summary>
	/// プレイヤールームメンバーを取得する
	/// </summary>
	/// <returns></returns>
	protected virtual RoomMemberInfo getRoomMemberInfoPlayer()
	{
		return TSingleton<BattlesvMgr>.instance.GetRoomMemberInfoPlayer();
	}
}

/*
 * Keeps the one battle direction for the current battle and routes nearly every battle event to
 * it. initialize releases any previous direction, stores the 2D flag and builds a direction chosen
 * by BATTLE5_MODE. release tears that direction down together with the shared battle UI
 * singletons, then deletes the manager itself. Apart from the property getters and
 * notifyDirectionEnd, every method checks m_direction first, so calls before initialize, after
 * release, or after a mode with no direction do nothing, and queries return false or null. The
 * loading UI is shown in initialize and hidden when notifyBattleStart reaches a direction.
 */
using UnityEngine;
using battle;
using ui.battle;
using ui.cmn;

/// <summary>
/// TSingletonとしての戦闘演出管理
/// </summary>
public class BattleDirectionMgr : TSingleton<BattleDirectionMgr>
{
	/// <summary>
	/// TSingletonで管理する戦闘演出のインスタンス
	/// </summary>
	private BattleDirectionBase m_direction;
	/// <summary>
	/// カメラが2Dか
	/// </summary>
	private bool m_is_2d = true;


	/// <summary>
	/// 戦闘演出の取得
	/// </summary>
	/// <returns></returns>
	public BattleDirectionBase direction
	{
		// Null before initialize, after release, or when initialize met a mode with no direction.
		get	{ return m_direction; }
	}
	/// <summary>
	/// カメラが2Dか判定
	/// </summary>
	/// <returns></returns>
	public bool is2D
	{
		// Starts as true and keeps the flag from the last initialize, even for modes whose
		// direction does not use it.
		get	{ return m_is_2d; }
	}

	/// <summary>
	/// The extension direction of the current mode, which handles the battle result.
	/// </summary>
	public BattleDirectionExtendBase resultDirection
	{
		// Null while no direction exists; otherwise it is whatever extension the direction holds.
		get	{ return (m_direction != null) ? m_direction.extendDirection : null; }
	}

	/// <summary>
	/// Which entry and charge events the direction has reached, read from its step.
	/// </summary>
	public struct EventNameFlag
	{
		public bool entry_setup;
		public bool entry_end;
		public bool charge_setup;
		public bool charge_end;
	}

	public EventNameFlag battle_direction_event_name_flag
	{
		get
		{
			EventNameFlag flag = new EventNameFlag();
			if (m_direction == null)
			{
				return flag;
			}
			// All four flags stay false when there is no direction or the step is NONE.
			BattleDirectionBase.STEP step = m_direction.step;
			if (step == BattleDirectionBase.STEP.NONE)
			{
				return flag;
			}
			// Example: at CHARGE, entry_setup, entry_end and charge_setup are true and charge_end
			// is false; at BATTLESTART, entry_end is false.
			flag.entry_setup	= true;
			flag.entry_end		= (step != BattleDirectionBase.STEP.BATTLESTART);
			// The charge flags compare step values, so they depend on the numeric order of the
			// STEP enum.
			flag.charge_setup	= (step >= BattleDirectionBase.STEP.CHARGE);
			flag.charge_end		= (step > BattleDirectionBase.STEP.CHARGE);
			return flag;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public bool initialize(BATTLE5_MODE _mode, bool _is_2d)
	{
		// The loading UI stays up until notifyBattleStart hides it.
		LoadingUIMgr.show();
		// A direction left over from an earlier battle is released before a new one is built.
		if (m_direction != null)
		{
			m_direction.release();
			m_direction = null;
		}

		// 2Dか3Dを取得
		m_is_2d = _is_2d;

		// ▼バトルスタート
		switch (_mode)
		{
		// Explore, team battle and story choose the 2D or 3D direction by _is_2d; the PvP, online
		// PvP and team race modes each have one fixed direction.
		case BATTLE5_MODE.EXPLORE:		//探索
		case BATTLE5_MODE.TEAMBATTLE:	//チームバトル
		case BATTLE5_MODE.STORY:		//ストーリー
			if(m_is_2d)
			{
				m_direction = new BattleDirection2D();
			}
			else
			{
				m_direction = new BattleDirection3D();
			}
			break;
		case BATTLE5_MODE.PVP:			//ＰｖＰ
			m_direction = new BattleDirectionPvP();
			break;
		case BATTLE5_MODE.PVP_ONLINE:	//ＰｖＰ対人
			m_direction = new BattleDirectionPvPOnline();
			break;
		case BATTLE5_MODE.TEAMRACE:		//チームレース
			m_direction = new BattleDirectionTeamRace();
			break;
		}

		// A mode not listed above leaves m_direction null, so false is returned; otherwise the
		// direction's own initialize decides the result.
		if(m_direction != null)
			return m_direction.initialize(_mode);

		return false;
	}
	/// <summary>
	/// 解放
	/// </summary>
	public void release()
	{
		// Teardown order: the direction, then the continue window, skill info, hand slots, cost
		// display, enemies and Arthur panels, each only if its instance exists.
		if (m_direction != null)
		{
			m_direction.release();
			m_direction = null;
		}

		// ▼選択ボタンのリリース
		if(CmnWindowContinue.instance != null)
			GameObject.Destroy(CmnWindowContinue.instance.gameObject);

		if (SkillInfoPanelMgr.instance != null)
		{
			SkillInfoPanelMgr.instance.release();
		}

		// Hand slots and the cost display are released before their GameObjects are destroyed.
		if (HandSlotSet.instance != null)
		{
			HandSlotSet.instance.release();
			GameObject.Destroy(HandSlotSet.instance.gameObject);
		}

		if(CostSet.instance != null)
		{
			CostSet.instance.release();
			GameObject.Destroy(CostSet.instance.gameObject);
		}

		if(EnemySet.instance != null)
		{
			EnemySet.instance.release();
			EnemySet.deleteGameObject();
		}

		if(ArthurPanelSet.instance != null)
		{
			ArthurPanelSet.deleteGameObject();
		}

		// The manager's own singleton is deleted last, after everything it holds has been torn
		// down.
		TSingleton<BattleDirectionMgr>.delete();
	}


	/// <summary>
	/// 演出を実行する
	/// </summary>
	public void update()
	{
		// Does nothing until a direction exists.
		if (m_direction == null)
			return;
		m_direction.update();
	}
	/// <summary>
	/// 演出中かを返す
	/// </summary>
	/// <returns></returns>
	public bool isDirect()
	{
		// False when there is no direction. BattleDirectionExtendTeam checks this to decide
		// whether a timer timeout runs at once or waits.
		if (m_direction == null)
			return false;
		return m_direction.isDirect();
	}

	/// <summary>
	/// 戦闘用のカメラオブジェクトの取得
	/// </summary>
	/// <returns></returns>
	public GameObject getCameraObj()
	{
		if(m_direction == null)
			return null;
		return m_direction.getCameraObj();
	}
	/// <summary>
	/// 戦闘用のカメラコンポーネントの取得
	/// </summary>
	/// <returns></returns>
	public Camera getCamera()
	{
		if(m_direction == null)
			return null;
		return m_direction.getCamera();
	}




	/// <summary>
	/// スキップ演出の表示
	/// </summary>
	public void showSkipDirect()
	{
		if (m_direction == null)
			return;
		m_direction.showSkipDirect();
	}


	//------------------------------------------
	// 演出中断ダイアログの操作
	//------------------------------------------
	/// <summary>
	/// 演出停止ダイアログ(実行時)が押された
	/// </summary>
	public void onExecContinue()
	{
		if (m_direction == null)
			return;
		m_direction.onExecContinue();
	}

	/// <summary>
	/// 演出停止ダイアログ(キャンセル時)が押された
	/// </summary>
	public void onCancelContinue()
	{
		if (m_direction == null)
			return;
		m_direction.onCancelContinue();
	}


	//------------------------------------------
	// 撤退ダイアログの操作
	//------------------------------------------
	/// <summary>
	/// 撤退ダイアログ(実行時)が押された
	/// </summary>
	public void onExecRetire()
	{
		if (m_direction == null)
			return;
		m_direction.onExecRetire();
	}


	//------------------------------------------
	// 戦闘結果の通知受け取る
	//------------------------------------------
	/// <summary>
	/// 戦闘結果の演出が終わった
	/// </summary>
	public void notifyDirectionEnd()
	{
		// The one notify that skips the m_direction check: it goes straight to BattleResultCmdMgr.
		TSingleton<BattleResultCmdMgr>.instance.notifyDirectionEnd();
	}
	/// <summary>
	/// BattleManager側からの結果を受け取る
	/// </summary>
	/// <param name="_cmd_group"></param>
	public void notifyResultCmd(ResultCmdGroup _cmd_group)
	{
		// Result command groups reach the direction here and are dropped when there is none.
		if (m_direction == null)
			return;
		m_direction.notifyResultCmd(_cmd_group);
	}
	public void notifyResultCmdEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyResultCmdEnd();
	}
	/// <summary>
	/// BattleManager側からの結果を即実行として受け取る
	/// </summary>
	/// <param name="_cmd_group"></param>
	public void notifyResultCmdImmediate(ResultCmdGroup _cmd_group)
	{
		if (m_direction == null)
			return;
		m_direction.notifyResultCmdImmediate(_cmd_group);
	}

	/// <summary>
	/// BattleManager側からの結果(ギミック用)を受け取る
	/// </summary>
	/// <param name="_cmd_group"></param>
	public void notifyBtlActResultCmd(ResultCmdGroup _cmd_group)
	{
		if (m_direction == null)
			return;
		m_direction.notifyBtlActResultCmd(_cmd_group);
	}
	public void notifyBtlActResultCmdEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyBtlActResultCmdEnd();
	}


	/// <summary>
	/// バトルスタート演出
	/// </summary>
	/// <returns></returns>
	public void notifyBattleStart()
	{
		if (m_direction == null)
			return;
		// The loading UI is hidden only when a direction exists to start.
		LoadingUIMgr.hide();
		m_direction.notifyBattleStart();
	}
	/// <summary>
	/// バトルスタート演出終了
	/// </summary>
	/// <returns></returns>
	public void notifyBattleStartEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyBattleStartEnd();
	}

	/// <summary>
	/// バトルエンド演出
	/// </summary>
	/// <returns></returns>
	public void notifyBattleEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyBattleEnd();
	}

	//! @state ターンフェイズ演出

	/// <summary>
	/// ターンフェイズ演出を実行する
	/// </summary>
	public void notifyTurnPhase()
	{
		if (m_direction == null)
			return;
		m_direction.notifyTurnPhase();
	}
	/// <summary>
	/// ターンフェイズ演出を終了する
	/// </summary>
	public void notifyTurnPhaseEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyTurnPhaseEnd();
	}

	//! @state ユーザーフェイズ演出

	/// <summary>
	/// ユーザーフェイズ演出
	/// </summary>
	/// <returns></returns>
	public void notifyUserPhase()
	{
		if (m_direction == null)
			return;
		m_direction.notifyUserPhase();
	}
	/// <summary>
	/// 入力演出のスタート
	/// </summary>
	public void notifyInputStart()
	{
		if (m_direction == null)
			return;
		m_direction.notifyInputStart();
	}
	/// <summary>
	/// 入力演出を終了する
	/// </summary>
	public void notifyInputEnd()
	{
		if (m_direction == null)
			return;
		// BattleDirectionExtendTeam calls this on an input timeout, just before it sends the
		// timeup.
		m_direction.notifyInputEnd();
	}


	/// <summary>
	/// カードを選択した
	/// </summary>
	public void notifyCardPlay()
	{
		if (m_direction == null)
			return;
		m_direction.notifyCardPlay();
	}
	public void notifyCardPlayAuto()
	{
		if (m_direction == null)
			return;
		m_direction.notifyCardPlayAuto();
	}
	/// <summary>
	/// カードの選択予定を行った
	/// </summary>
	public void notifyCardPlayPlan()
	{
		if (m_direction == null)
			return;
		m_direction.notifyCardPlayPlan();
	}


	/// <summary> 
	/// 操作のモードが変更された
	/// </summary>
	public void notifyOperateModeChange()
	{
		if (m_direction == null)
			return;
		m_direction.notifyOperateModeChange();
	}
	/// <summary>
	/// 操作キャラが変更された
	/// </summary>
	public void notifyPlayerChange()
	{
		if (m_direction == null)
			return;
		m_direction.notifyPlayerChange();
	}

	/// <summary>
	/// 手札スロットの上下演出を開始する
	/// </summary>
	public void notifyUpDownHandSlotSet()
	{
		if (m_direction == null)
			return;
		m_direction.notifyUpDownHandSlotSet();
	}


	public void notifyBurstSkillExec()
	{
		if (m_direction == null)
			return;
		m_direction.notifyBurstSkillExec();
	}


	/// <summary>
	/// カード演出
	/// </summary>
	public void notifyCardPlayDirection()
	{
		if (m_direction == null)
			return;
		m_direction.notifyCardPlayDirection();
	}

	/// <summary>
	/// ユーザーフェイズ攻撃演出
	/// </summary>
	/// <returns></returns>
	public void notifyUserAttack()
	{
		if (m_direction == null)
			return;
		m_direction.notifyUserAttack();
	}

	/// <summary>
	/// ユーザーフェイズ終了演出
	/// </summary>
	/// <returns></returns>
	public void notifyUserPhaseEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyUserPhaseEnd();
	}

	public void notifyChaliceSphrExecUserPhase()
	{
		if (m_direction == null)
			return;
		m_direction.notifyChaliceSphrExecUserPhase();
	}

	public void notifyChaliceSphrExecUserPhaseEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyChaliceSphrExecUserPhaseEnd();
	}


	/// <summary>
	/// エネミーフェイズ演出
	/// </summary>
	/// <returns></returns>
	public void notifyEnemyPhase()
	{
		if (m_direction == null)
			return;
		m_direction.notifyEnemyPhase();
	}

	/// <summary>
	/// エネミー攻撃演出
	/// </summary>
	/// <returns></returns>
	public void notifyEnemyAttack()
	{
		if (m_direction == null)
			return;
		m_direction.notifyEnemyAttack();
	}

	/// <summary>
	/// エネミーフェイズ終了演出
	/// </summary>
	/// <returns></returns>
	public void notifyEnemyPhaseEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyEnemyPhaseEnd();
	}

	public void notifyChaliceSphrExecEnemyPhase()
	{
		if (m_direction == null)
			return;
		m_direction.notifyChaliceSphrExecEnemyPhase();
	}

	public void notifyChaliceSphrExecEnemyPhaseEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyChaliceSphrExecEnemyPhaseEnd();
	}

	/// <summary>
	/// フェイズ継続選択
	/// </summary>
	/// <returns></returns>
	public void notifyContinue()
	{
		if (m_direction == null)
			return;
		m_direction.notifyContinue();
	}
	/// <summary>
	/// フェイズ継続選択終了
	/// </summary>
	/// <returns></returns>
	public void notifyContinueEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyContinueEnd();
	}

	/// <summary>
	/// サーバとの通信が切れた
	/// </summary>
	public void notifyDisconnect()
	{
		if (m_direction == null)
			return;
		// BattleDirectionExtendTeam also calls this when a reconnect attempt fails, which runs the
		// disconnect handling again.
		m_direction.notifyDisconnect();
	}
	/// <summary>
	/// 再接続の結果を受け取った
	/// </summary>
	public void notifyComebackResult()
	{
		if (m_direction == null)
			return;
		m_direction.notifyComebackResult();
	}
	/// <summary>
	/// 戦闘を復帰した
	/// </summary>
	public void notifyRoomComeback()
	{
		if (m_direction == null)
			return;
		m_direction.notifyRoomComeback();
	}
	/// <summary>
	/// 戦闘を復帰できなかった
	/// </summary>
	public void notifyComebackFailed()
	{
		if (m_direction == null)
			return;
		m_direction.notifyComebackFailed();
	}
	/// <summary>
	/// 戦闘復帰の準備が総て整った
	/// </summary>
	public void notifyReadyToComeback()
	{
		if (m_direction == null)
			return;
		m_direction.notifyReadyToComeback();
	}
	/// <summary>
	/// 戦闘復帰の前に行いたい処理を実行する
	/// </summary>
	public void notifyPreExecComeback()
	{
		if (m_direction == null)
			return;
		m_direction.notifyPreExecComeback();
	}

	/// <summary>
	/// 同期待ちUIを表示する
	/// </summary>
	public void notifyOpenSynchroWait()
	{
		if (m_direction == null)
			return;
		// BattleDirectionExtendTeam opens this after the battle-start direction;
		// notifyCloseSynchroWait is the matching close.
		m_direction.notifyOpenSynchroWait();
	}
	/// <summary>
	/// 同期待ちUIを閉じる
	/// </summary>
	public void notifyCloseSynchroWait()
	{
		if (m_direction == null)
			return;
		m_direction.notifyCloseSynchroWait();
	}



	/// <summary>
	/// 戦闘復帰UIを開く
	/// </summary>
	public void notifyOpenComeback()
	{
		if (m_direction == null)
			return;
		m_direction.notifyOpenComeback();
	}
	/// <summary>
	/// 戦闘復帰UIを閉じる
	/// </summary>
	public void notifyCloseComeback()
	{
		if (m_direction == null)
			return;
		m_direction.notifyCloseComeback();
	}

	/// <summary>
	/// アーサーの選択が終了した
	/// </summary>
	public void notifyArthurSelectEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyArthurSelectEnd();
	}

	/// <summary>
	/// 制限時間の通知
	/// </summary>
	public void notifyLimitTime()
	{
		if (m_direction == null)
			return;
		m_direction.notifyLimitTime();
	}

	/// <summary>
	/// アーサー選択の制限時間開始
	/// </summary>
	public void notifySelectArthurTimerStart()
	{
		if (m_direction == null)
			return;
		m_direction.notifySelectArthurTimerStart();
	}

	/// <summary>
	/// アーサー選択の制限時間終了
	/// </summary>
	public void notifySelectArthurTimerEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifySelectArthurTimerEnd();
	}

	//! <summary>
	//! 効果範囲プレビュー
	//! </summary>
	public void notifyGimmickPreview()
	{
		if (m_direction == null)
			return;
		m_direction.notifyGimmickPreview();
	}

	//! <summary>
	//! ギミック攻撃
	//! </summary>
	public void notifyGimmickPhase()
	{
		if (m_direction == null)
			return;
		m_direction.notifyGimmickPhase();
	}

	//! <summary>
	//! ギミック攻撃終了
	//! </summary>
	public void notifyGimmickPhaseEnd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyGimmickPhaseEnd();
	}


	//! <summary>
	//! ギミック固定
	//! </summary>
	public void notifyGimmickFix()
	{
		if (m_direction == null)
			return;
		m_direction.notifyGimmickFix();
	}

	//! <summary>
	//! レース用のメッセージ
	//! </summary>
	public void notifyRaceMessage()
	{
		if (m_direction == null)
			return;
		m_direction.notifyRaceMessage();
	}

	/// <summary>
	/// Like every forwarder here, a debug command is ignored when there is no direction.
	/// </summary>
	public void notifyBtlDebugCmd()
	{
		if (m_direction == null)
			return;
		m_direction.notifyBtlDebugCmd();
	}
}















/// <summary>
/// 待機中コールバック追加管理データのベースクラス
/// </summary>
public abstract class WaitCallbacksBase
{
	//! 待機処理を開始する
	public abstract void BeginWait();
	//! 待機処理を終了する
	public abstract void EndWait();

	//! コールバックを追加できるか
	public abstract bool CanAdd();
	//! 追加する
	public abstract void Add(System.Action callback);


	//! コールバックが総て実行できるか
	public abstract bool CanExecuteAll();
	//! コールバックの実行
	public abstract void ExecuteAll();
}

/*
 * Runs the team race battle presentation on top of the team battle presentation. It loads a
 * gimmick window asynchronously and forwards the input, attack and gimmick preview, fix and phase
 * events to it. Reconnects go through TeamRaceMgr and BattlesvMgr, with a retire and a return home
 * if the comeback request cannot be sent. When a battle ends, a win with another battle still to
 * come only marks the next battle; any other outcome saves and sends the team race result. Room
 * member info is read from the race room.
 */
using UnityEngine;
using ui.battle;
using ui.common;
using battle;
using scene;

public class BattleDirectionExtendTeamRace : BattleDirectionExtendTeam
{
	protected TeamRaceReserveGimmick m_reserve_gimmick;	//!< 奥義演出

	//! 初期化
	public override bool initialize()
	{
		if (false == base.initialize())
			return false;

		// Requested once. m_reserve_gimmick stays null until the load callback runs, yet
		// inputStart, notifyUserAttack and inoutUI use it directly.
		if( m_reserve_gimmick == null )
		{
			UIMgr.create2DAsync("Battle_RaceGimmickWindow", Global.getAnchor(Global.ANCHOR.R).transform,
				(obj) =>
				{
					if (obj == null)
					{ return; }
					m_reserve_gimmick = obj.GetComponent<TeamRaceReserveGimmick>();
				},
				null
			);
		}

		return true;
	}

	public override void onExecReconnect()
	{
		closeComebackExec();

		// On success, a comeback request is sent; if that send fails, closing the error dialog
		// retires and returns home. On failure, the manager is told of a disconnect.
		TSingleton<TeamRaceMgr>.instance.connectBtlSVSend((result) =>
		{
			if (true == result)
			{
				Dbg.LogBattle("再接続成功！", true);
				if (false == TSingleton<BattlesvMgr>.instance.SendComeback())
				{
					TSingleton<DialogMgr>.instance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 10), (a_go) =>
					{
						a_go.SetActive(false);

						TSingleton<BattlesvMgr>.instance.retire();

						TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, null);

					}, null);
				}
			}
			else
			{
				Dbg.LogBattle("再接続失敗！", true);
				TSingleton<BattleDirectionMgr>.instance.notifyDisconnect();
			}

		}, true);
	}

	//! バトル終了演出終了コールバック
	public override void cbBattleEndDirectEnd()
	{
		bool is_win = false;
		if (TSingleton<BattleParamMgr>.instance.battle_end_type != BATTLE_END_TYPE.ENEMY_WIN)
		{
			is_win = true;
		}
		TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.NONE;

		// For example, after a win with a next battle and AlreadyCheckAllFinish false,
		// nextBattleType becomes NEXT and no result is sent. If AlreadyCheckAllFinish is true,
		// nothing is set or sent here.
		if (is_win)
		{
			// 勝利なので次のバトルがあるか調べる
			if (TSingleton<BattleMgr>.instance.isNextBattle() == true)
			{
				if (TSingleton<BattlesvMgr>.instance.AlreadyCheckAllFinish() == false)
				{
					TSingleton<BattleMgr>.instance.nextBattleType = NEXTBATTLE_TYPE.NEXT;
				}
			}
			else
			{
				sendResult( is_win );
			}
		}
		else
		{
			sendResult(is_win);
		}
	}

	private void sendResult(bool is_win)
	{
		// 試験結果情報を一時保存する
		TSingleton<ResultMgr>.instance.setTempInfoBattle(is_win);
		// The team race save happens after the result is stored temporarily and before it is sent.
		TSingleton<SaveDataMgr>.instance.saveTeamRace();

		// ここで結果送信
		TSingleton<ResultMgr>.instance.TeamRaceResultSend();
	}

	//! ユーザーカード選択開始(カード予告演出終了後)
	public override void notifyUserPhase(Scriptor sender)
	{
		m_input_timer.resetTime();
		m_input_timer.setNotifyEndFunc(notifyTimerEndFunc);

		if (sender != null)
		{
			sender.setValue(DIRECT_TIMER_VALUE_NAME, new ScriptorVariableGameObject(m_input_timer.gameObject));
		}
	}

	/// <summary>
	/// ルーム復帰
	/// 前線復帰する場合もあり
	/// </summary>
	public override void notifyRoomComeback()
	{
		base.notifyRoomComeback();

		// Without a battle server manager, gimmick comeback is skipped.
		if (TSingleton<BattlesvMgr>.instance == null) { return; }

		// Replays each gimmick slot from 0 up to the skill use maximum, then marks the gimmick
		// comeback as done.
		for (int i = 0; i < Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX; ++i )
		{
			m_reserve_gimmick.notifyGimmickComeback( i );
		}

		TSingleton<BattlesvMgr>.instance.endGimmickComeback();
	}

	public override void battleStart()
	{
		base.battleStart();

		TMonoBehaviourSingleton<TeamRaceBtlInfo>.instance.setPoint(TSingleton<BattlesvMgr>.instance.getTeamRacePt());
		TMonoBehaviourSingleton<GetItemSet>.instance.uiInOut(false);
	}

	//! カードのユーザー入力開始
	public override void inputStart()
	{
		// The gimmick window is told before the base starts the countdown.
		m_reserve_gimmick.notifyInputStart();

		base.inputStart();
	}

	//! ユーザーカード攻撃モーション開始
	public override void notifyUserAttack(Scriptor sender)
	{
		m_reserve_gimmick.notifyUserAttack();
		
		base.notifyUserAttack(sender);
	}

	/// <summary>
	/// 奥義による激高度バフの予告演出開始
	/// </summary>
	/// <param name="sender">演出先クラス</param>
	public override void notifyGimmickPreview(Scriptor sender, int index)
	{
		// A null sender ignores the preview; the fix and phase handlers below do the same.
		if (sender == null) { return; }
		m_reserve_gimmick.notifyGimmickPreview( sender, index );
	}

	/// <summary>
	/// 奥義による激高度バフの予告演出受け取り状態確認
	/// </summary>
	/// <param name="index">スキル使用順番</param>
	public bool checkGimmickPreviewAction(int index)
	{
		return m_reserve_gimmick.checkGimmickPreviewAction(index);
	}

	/// <summary>
	/// 奥義による激高度バフの予告確定演出開始
	/// </summary>
	/// <param name="sender">演出先クラス</param>
	public override void notifyGimmickFix(Scriptor sender, int index)
	{
		if (sender == null) { return; }
		m_reserve_gimmick.notifyGimmickFix(sender, index );
	}

	/// <summary>
	/// 奥義による激高度バフの予告確定演出受け取り状態確認
	/// </summary>
	/// <param name="skill_index">スキル使用順番</param>
	public bool checkGimmickFixAction( int skill_index )
	{
		return m_reserve_gimmick.checkGimmickFixAction( skill_index );
	}


	/// <summary>
	/// 奥義による残り何ターンかの表示開始
	/// </summary>
	/// <param name="sender">演出先クラス</param>
	/// <param name="turn">ターン数</param>
	public override void notifyGimmickPhase(Scriptor sender, int turn)
	{
		if (sender == null) { return; }
		m_reserve_gimmick.notifyGimmickPhase(sender, turn);

	}

	/// <summary>
	/// 奥義による残り何ターンかの表示受け取り状態確認
	/// </summary>
	/// <param name="skill_index">スキル使用順番</param>
	public bool checkGimmickPhaseAction( int skill_index)
	{
		return m_reserve_gimmick.checkGimmickPhaseAction( skill_index );
	}

	//! チャット画面が開いていたら閉じる
	private void closeChatWindow()
	{
		if( TSceneBaseBehaviourSingleton<Chat>.instance != null && TSceneBaseBehaviourSingleton<Chat>.instance.isWindowOpen() )
		{
			TSceneBaseBehaviourSingleton<Chat>.instance.Close();
		}
	}

	//! UI表示切り替え
	public override void inoutUI(bool sw)
	{
		TMonoBehaviourSingleton<LimitTurnDisplay>.instance.inout(sw);
		TMonoBehaviourSingleton<TeamRaceBtlInfo>.instance.inout(sw);
		// The gimmick window is switched separately from the base UI.
		m_reserve_gimmick.uiInOut(sw, false);
		base.inoutUI(sw);
		// Called after base.inoutUI, so Diagram is hidden whatever sw is.
		TMonoBehaviourSingleton<Diagram>.instance.inout(false);
	}

	//! 演出ベースパスのインサート
	protected override void registHeadPath()
	{ 
		//BaseのTeam2D/3Dパスを挿入
		string path = TSingleton<BattleDirectionMgr>.instance.is2D ? "2d" : "3d";
		// The team path is inserted first and then the race path at index 0, so the race path,
		// always 2d, ends up ahead of the team path.
		TSingleton<BattleDirectionMgr>.instance.direction.headPathList.Insert(0, "script/battle/" + path + "/team/");

		// 自身のTeamRace2Dパスを挿入
		TSingleton<BattleDirectionMgr>.instance.direction.headPathList.Insert(0, "script/battle/2d/teamrace/");
	}

	// 不自然なハブ村帰還のバグの修正
	// こちらを使用すると、対人の背景が山になる
	protected override RoomMemberInfo getRoomMemberInfo(BATTLE5_MEMBER_TYPE type)
	{
		// Reads member info from the race room using TeamRaceMgr's RoomId.
		return TSingleton<BattlesvMgr>.instance.GetRaceRoomMemberInfo(type, TSingleton<TeamRaceMgr>.instance.RoomId);
	}

	// 不自然なハブ村帰還のバグの修正
	// Playerタイプの取得修正
	protected override RoomMemberInfo getRoomMemberInfoPlayer()
	{
		return TSingleton<BattlesvMgr>.instance.GetRaceRoomMemberInfoPlayer();
	}

}

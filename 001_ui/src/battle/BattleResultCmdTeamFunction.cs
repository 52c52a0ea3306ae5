/*
 * Result-command handler for team battles, using groups named RecvApi…. It keeps the base update
 * loop and sets up start and end hooks much like the solo handler. In execDirectionEnd it does not
 * request the next phase itself. Instead it reports each finished phase to the battle server
 * client through Send…Finish, and skips this when instanceNoCreate returns null. execComeback
 * clears every wait flag and then runs the room-comeback and game-end groups.
 */
using System.Collections.Generic;

namespace battle
{
	/// <summary>
	/// 協力専用バトルの結果コマンド群を管理するクラス
	/// </summary>
	public class BattleResultCmdTeamFunction : BattleResultCmdFunctionBase
	{
		#region 結果コマンド実行グループ名/生成コードリスト
		/// <summary>
		/// 結果コマンド実行グループ名/標準スキルID生成コードリスト
		/// </summary>
		static private Dictionary<string, int> m_code_list_normal;
		
		/// <summary>
		/// 結果コマンド実行グループ名/リバースコアスキルID生成コードリスト
		/// </summary>
		static private Dictionary<string, int> m_code_list_reverse;
		
		/// <summary>
		/// 結果コマンド実行グループ名/バーストスキルID生成コードリスト
		/// </summary>
		static private Dictionary<string, int> m_code_list_burst;
		#endregion//結果コマンド実行グループ名/生成コードリスト

		public BattleResultCmdTeamFunction()
		{
		}

		protected override void execResultCmdGrpStart()
		{
			base.execResultCmdGrpStart();
			switch(m_res_cmd_grp_name)
			{
			case "RecvApiGameStart":
				TSingleton<BattleDirectionMgr>.I.notifyBattleStart();
				break;
			case "RecvApiTurnPhase":
				TSingleton<BattleDirectionMgr>.I.notifyCloseSynchroWait();	// SynchroWait閉じる処理を入れる(協力は同期待ち入ったり、入らなかったりしないから)
				TSingleton<BattleParamMgr>.I.notifyTurnPhase();
				execExtract(BATTLE5_RESULT_CMD.TURN);
				if (BattleDefs.isPvPMode())
					execExtract(BATTLE5_RESULT_CMD.COST);
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyTurnPhase();
				break;
			case "RecvApiUserPhase":
				TSingleton<BattleParamMgr>.I.notifyUserPhase();
				execExtract(BATTLE5_RESULT_CMD.CARD_HAND_SLOT, true);
				execExtract(BATTLE5_RESULT_CMD.CARD_DEAL, true);
				execExtract(BATTLE5_RESULT_CMD.CARD_COST, true);
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyUserPhase();
				break;
			// A received card-play plan only updates the parameters; no direction or wait is
			// started.
			case "RecvApiCardPlayPlanR":
				TSingleton<BattleParamMgr>.I.notifyCardPlayPlan();
				break;
			case "RecvApiBurstSkillExecR":
				// 失敗なら飛んでこない
				if(isExistResCmd(BATTLE5_RESULT_CMD.HAND_DISCARD))
				{
					TSingleton<BattleParamMgr>.I.notifyHandDiscardExec();
				}
				break;
			case "RecvApiUserAttack":
				execExtract(BATTLE5_RESULT_CMD.CHALICE_SPHR_PLAYABLE, true);
				// This clears the input-time ignore flag that was set when the user phase ended,
				// so the attack direction is waited on.
				m_ignore_wait_direction = false;
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyUserAttack();
				break;
			case "RecvApiChaliceSphrExecUserPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecUserPhase();
				break;
			case "RecvApiEnemyPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyEnemyPhase();
				break;
			case "RecvApiChaliceSphrExecEnemyPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecEnemyPhase();
				break;
			}
		}

		protected override void execResultCmdGrpEnd()
		{
			base.execResultCmdGrpEnd();

			switch(m_last_res_cmd_grp_name)
			{
			case "RecvApiGameStart":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyBattleStartEnd();
				break;
			case "RecvApiTurnPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyTurnPhaseEnd();
				break;
			case "RecvApiUserPhase":
				TSingleton<BattleParamMgr>.I.notifyInputStart();
				m_ignore_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyInputStart();
				break;
			case "RecvApiUserAttack":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyUserPhaseEnd();
				break;
			case "RecvApiChaliceSphrExecUserPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecUserPhaseEnd();
				break;
			case "RecvApiEnemyPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyEnemyPhaseEnd();
				break;
			case "RecvApiChaliceSphrExecEnemyPhase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecEnemyPhaseEnd();
				break;
			// The continue direction starts without setting m_wait_direction.
			case "RecvApiContinuePhaseStart":
				TSingleton<BattleDirectionMgr>.I.notifyContinue();
				break;
			case "RecvApiContinue":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyContinueEnd();
				break;
			case "RecvApiGameOver":
				// Both conditions must hold. When waveNo is 0, game over does not end the continue
				// direction, even if the wait count is 0.
				if (TSingleton<BattleParamMgr>.I.getContinueWaitNum() <= 0 && TSingleton<BattleMgr>.I.waveNo != 0)
				{
					m_wait_direction = true;
					TSingleton<BattleDirectionMgr>.I.notifyContinueEnd();
				}
				break;
			case "RecvApiGameEnd":
				// バトル終了のSendを投げるため、ここを通っていたらもう一回投げる
				TSingleton<BattleResultCmdMgr>.I.notifyDirectionEnd();
				break;
			}
		}

		protected override void execDirectionEnd()
		{
			if(!TSingleton<BattleMgr>.I.isRun()) return;

			if(string.IsNullOrEmpty(m_res_cmd_grp_name))
			{
				// Unlike the solo handler, battle end does not return here. The last phase is
				// still reported below.
				if(TSingleton<BattleParamMgr>.I.is_sequence_end)
				{
					TSingleton<BattleDirectionMgr>.I.notifyBattleEnd();
				}

				switch(m_last_res_cmd_grp_name)
				{
				case "RecvApiTurnPhase":
					// instanceNoCreate is checked before I, so nothing is sent when no BattlesvMgr
					// instance exists.
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					TSingleton<BattlesvMgr>.I.m_btlsv_client.SendTurnPhaseFinish();
					break;
				case "RecvApiUserAttack":
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					TSingleton<BattlesvMgr>.I.m_btlsv_client.SendUserAttackFinish();
					break;
				case "RecvApiChaliceSphrExecUserPhase":
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					TSingleton<BattlesvMgr>.I.m_btlsv_client.SendChaliceSphrExecUserPhaseFinish();
					break;
				case "RecvApiEnemyPhase":
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					TSingleton<BattlesvMgr>.I.m_btlsv_client.SendEnemyPhaseFinish();
					break;
				case "RecvApiChaliceSphrExecEnemyPhase":
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					TSingleton<BattlesvMgr>.I.m_btlsv_client.SendChaliceSphrExecEnemyPhaseFinish();
					break;
				case "RecvApiContinue":
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					// The end of continue is reported with the same game-over finish message.
					TSingleton<BattlesvMgr>.I.m_btlsv_client.SendGameOverPhaseFinish();
					break;
				case "RecvApiGameOver":
					if(TSingleton<BattlesvMgr>.instanceNoCreate==null) break;
					// Same rule as in the end hook: the finish is sent only after wave 0 and when
					// no member is waiting to continue.
					if (TSingleton<BattleParamMgr>.I.getContinueWaitNum() <= 0 && TSingleton<BattleMgr>.I.waveNo != 0)
					{
						TSingleton<BattlesvMgr>.I.m_btlsv_client.SendGameOverPhaseFinish();
					}
					break;
				}
			}
		}

		public override void execComeback()
		{
			// しっかりこない可能性があるから、SelfOnlyの判定無視
			if(!m_wait_comeback) return;
			
			// 特殊なアニメーション中に戻ってくると、滞りが発生するので
			// 帰りと同時に基底フラグは降ろす
			m_wait_direction = false;
			m_ignore_wait_direction = false;
			m_wait_comeback = false;

			// The room-comeback group runs first, then the game-end group, so a game end received
			// while away is still handled.
			execExtractGroup("RecvRoomComeback", true, true);
			execExtractGroup("RecvApiGameEnd", true, true);
		}
	}
}

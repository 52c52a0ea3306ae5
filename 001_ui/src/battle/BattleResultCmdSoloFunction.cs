/*
 * Runs result-command groups for solo battles, whose group names begin with battle5_api_. Each
 * update works on the head of the base's group queue. It finishes the head group once that group
 * is empty, starts the next group if none is current, and then calls exec. Any of these steps
 * stops as soon as isWait() reports a wait. The start and end hooks send phase directions and
 * mostly set m_wait_direction. When a direction ends, execDirectionEnd looks at the last finished
 * group and chooses to end the battle, enter continue, request game over, or ask nextPhase for the
 * next phase.
 */
using System.Collections.Generic;

namespace battle
{
	/// <summary>
	/// ソロ専用バトルの結果コマンド群を管理するクラス
	/// </summary>
	public class BattleResultCmdSoloFunction : BattleResultCmdFunctionBase
	{
		/// <summary>
		/// コンティニュー要求前の結果コマンド実行グループ名
		/// </summary>
		protected string m_precontinue_res_cmd_grp_name = string.Empty;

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
		
		/// <summary>
		/// 結果コマンド実行グループ名/リンクバーストスキルID生成コードリスト
		/// </summary>
		static private Dictionary<string, int> m_code_list_link_burst;
		#endregion//結果コマンド実行グループ名/生成コードリスト

		public BattleResultCmdSoloFunction()
		{
		}

		public override void update()
		{
			// While isWait() is true, this frame does nothing at all, not even exec.
			if(isWait()) return;

			// コマンドのグループを終える処理
			if(0 < m_res_cmd_grp_list.Count && !string.IsNullOrEmpty(m_res_cmd_grp_name))
			{
				ResultCmdGroup group = m_res_cmd_grp_list[0];       // 現在実行中グループ(実行中だと空にはならない)
				// The head group is finished only after it has no commands left.
				if(group.isEmpty())
				{
					// SPHR選択状態の場合は終了しない
					if (TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.I != null &&
						TMonoBehaviourSingleton<ui.battle.SphrSelectWindow>.I.isOpen &&
						false == TSingleton<BattleParamMgr>.I.is_sequence_end) {
						// The empty group stays queued while the sphere select window is open and
						// the sequence has not ended. Its end hook therefore waits for the
						// selection.
						return;
					}

					// 演出から戻ってこれない演出防止処理
					if(group.is_force_wait_direction)
					{
						// Lifts the wall that was raised when the group started. A self-only group
						// lifts it only when is_self is set; any other group always does. For
						// example, is_self_only=true with is_self=false leaves the wall alone.
						bool is_wall = (group.is_self_only) ? group.is_self : true;
						if(is_wall)
						{
							TSingleton<ScreenEffectMgr>.I.clearWall();
						}
					}
					
					// The end hook runs first, then the group is dequeued. If the hook started a
					// direction wait, the isWait check that follows stops a new group from
					// starting in the same frame.
					execResultCmdGrpEnd();
					m_res_cmd_grp_list.RemoveAt(0);
					if(isWait()) return;
				}
			}
			
			// 新たにグループを作って実行するタイミング
			if(0 < m_res_cmd_grp_list.Count && string.IsNullOrEmpty(m_res_cmd_grp_name))
			{
				// A new group starts only when no group name is current, which is true right after
				// a group has ended.
				ResultCmdGroup group = m_res_cmd_grp_list[0];
				
				// 演出から戻ってこれない演出防止処理
				if(group.is_force_wait_direction)
				{
					bool is_wall = (group.is_self_only) ? group.is_self : true;
					if(is_wall)
					{
						// Raises the wall with the same is_self_only rule used when it is cleared
						// at group end.
						TSingleton<ScreenEffectMgr>.I.wall();
					}
				}
				
				// グループの開始処理
				execResultCmdGrpStart();
				if(isWait()) return;
			}
			
			exec();
		}

		protected override void execResultCmdGrpStart()
		{
			base.execResultCmdGrpStart();

			switch(m_res_cmd_grp_name)
			{
			case "battle5_api_start":
				TSingleton<BattleDirectionMgr>.I.notifyBattleStart();
				break;
			// The turn phase takes TURN, takes COST only in PvP mode, and takes PLAY_LOG_STATE. It
			// then waits for the turn direction.
			case "battle5_api_turn_phase":
				TSingleton<BattleParamMgr>.I.notifyTurnPhase();
				execExtract(BATTLE5_RESULT_CMD.TURN);
				if (BattleDefs.isPvPMode())
					execExtract(BATTLE5_RESULT_CMD.COST);
				execExtract(BATTLE5_RESULT_CMD.PLAY_LOG_STATE);
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyTurnPhase();
				break;
			case "battle5_api_user_phase":
				TSingleton<BattleParamMgr>.I.notifyUserPhase();
				execExtract(BATTLE5_RESULT_CMD.CARD_HAND_SLOT, true);
				execExtract(BATTLE5_RESULT_CMD.CARD_DEAL, true);
				execExtract(BATTLE5_RESULT_CMD.CARD_COST, true);
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyUserPhase();
				break;
			case "battle5_api_user_attack":
				execExtract(BATTLE5_RESULT_CMD.CHALICE_SPHR_PLAYABLE, true);
				// This clears the ignore flag that was set when the user phase ended. The attack
				// direction is then waited on as normal.
				m_ignore_wait_direction = false;
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyUserAttack();
				break;
			case "battle5_api_chalice_sphr_exec_user_phase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecUserPhase();
				break;
			case "battle5_api_enemy_phase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyEnemyPhase();
				break;
			case "battle5_api_chalice_sphr_exec_enemy_phase":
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
			case "battle5_api_start":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyBattleStartEnd();
				break;
			case "battle5_api_turn_phase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyTurnPhaseEnd();
				break;
			case "battle5_api_user_phase":
				TSingleton<BattleParamMgr>.I.notifyInputStart();
				// While the player is giving input, direction waits are ignored. The user-attack
				// group turns them back on.
				m_ignore_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyInputStart();
				break;
			case "battle5_api_user_attack":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyUserPhaseEnd();
				break;
			case "battle5_api_chalice_sphr_exec_user_phase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecUserPhaseEnd();
				break;
			case "battle5_api_enemy_phase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyEnemyPhaseEnd();
				break;
			case "battle5_api_chalice_sphr_exec_enemy_phase":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyChaliceSphrExecEnemyPhaseEnd();
				break;
			case "battle5_api_continue":
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.I.notifyContinueEnd();
				break;
			case "battle5_api_gameover":
				// Game over closes the continue direction only when no member is still waiting to
				// continue.
				if(TSingleton<BattleParamMgr>.I.getContinueWaitNum() <= 0)
				{
					m_wait_direction = true;
					TSingleton<BattleDirectionMgr>.I.notifyContinueEnd();
				}
				break;
			case "battle5_api_continue_data_get":
				// After continue data arrives, the hand, player panel and enemy UI are restored
				// before the direction end is reported.
				TMonoBehaviourSingleton<ui.battle.HandSlotSet>.I.notifyRoomComeback();
				TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.I.notifyRoomComeback();	// プレイヤー情報の戻り
				TMonoBehaviourSingleton<ui.battle.EnemySet>.I.notifyRoomComeback();			// 敵情報の戻り
				TSingleton<BattleDirectionMgr>.I.notifyDirectionEnd();
				break;
			}
		}

		protected override void execDirectionEnd()
		{
			// Nothing happens here while the battle is not running.
			if(!TSingleton<BattleMgr>.I.isRun()) return;

			// Decisions are made only between groups, when no group name is current.
			if(string.IsNullOrEmpty(m_res_cmd_grp_name))
			{
				// バトル終了演出の開始
				if(TSingleton<BattleParamMgr>.I.is_sequence_end)
				{
					TSingleton<BattleDirectionMgr>.I.notifyBattleEnd();
					return;
				}
				// コンティニューに入る演出
				else if(TSingleton<BattleParamMgr>.I.is_continue_phase)
				{
					// The phase that was interrupted is saved here, so nextPhase can resume from
					// it after continue data is fetched.
					m_precontinue_res_cmd_grp_name = m_last_res_cmd_grp_name;
					TSingleton<BattleDirectionMgr>.I.notifyContinue();
					return;
				}
				else if(TSingleton<BattleMgr>.I.waveNo == 0
					|| TSingleton<BattleMgr>.I.battleMode == BATTLE5_MODE.STORY)
				{
					// コンティニュー待ちのメンバーを取得する
					BATTLE5_MEMBER_TYPE[] contiune_num = TSingleton<BattleParamMgr>.I.getContinueWaitList();
					// In wave 0 or in story mode, each member waiting to continue gets a GameOver
					// request. The return skips nextPhase until those game-over groups finish.
					if (0 < contiune_num.Length)
					{
						for (int i = 0; i < contiune_num.Length; i++)
						{
							TSingleton<BattlePluginMgr>.I.GameOver(contiune_num[i]);
						}
						m_precontinue_res_cmd_grp_name = m_last_res_cmd_grp_name;
						return;
					}
				}

				// バトル終了でない時だけ処理する
				if(!TSingleton<BattleParamMgr>.I.is_sequence_end
					&& !TSingleton<BattleParamMgr>.I.is_continue_phase)
				{
					DisableCanDoNextPhase();

					switch(m_last_res_cmd_grp_name)
					{
					// 実行したグループ名
					case "battle5_api_turn_phase":
					case "battle5_api_user_attack":
					case "battle5_api_chalice_sphr_exec_user_phase":
					case "battle5_api_enemy_phase":
					case "battle5_api_chalice_sphr_exec_enemy_phase":
						nextPhase(m_last_res_cmd_grp_name);
						break;
					case "battle5_api_continue":				// コンティニュー演出終了
						// When the continue direction ends, data is requested again. The
						// continue_data_get group that follows restores the UI and resumes the
						// saved phase.
						TSingleton<BattleParamMgr>.I.notifyRoomComeback();
						TSingleton<BattlePluginMgr>.I.ContinueDataGet();
						break;
					case "battle5_api_continue_data_get":
						nextPhase(m_precontinue_res_cmd_grp_name);
						break;
					case "battle5_api_gameover":						// 死亡演出の終了
						TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.I.changePlayerDead();	// プレイヤーデッド状態にステータスを変更する
						if(TSingleton<BattleParamMgr>.I.getContinueWaitNum() <= 0)
						{
							// The saved phase resumes only when no member is still waiting to
							// continue. An empty saved name falls through to TurnPhase.
							nextPhase(m_precontinue_res_cmd_grp_name);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// フェイズを進める
		/// </summary>
		protected void nextPhase(string last_name)
		{
			// Maps the phase that just finished to the next request: turn to user, user attack to
			// chalice user, chalice user to enemy, enemy to chalice enemy, and chalice enemy back
			// to turn. Any other name, including an empty one, starts a turn phase.
			switch(last_name)
			{
			case "battle5_api_turn_phase":
				TSingleton<BattlePluginMgr>.I.UserPhase();
				break;
			case "battle5_api_user_attack":
				TSingleton<BattlePluginMgr>.I.ChaliceSphrExecUserPhase();
				break;
			case "battle5_api_chalice_sphr_exec_user_phase":
				TSingleton<BattlePluginMgr>.I.EnemyPhase();
				break;
			case "battle5_api_enemy_phase":
				TSingleton<BattlePluginMgr>.I.ChaliceSphrExecEnemyPhase();
				break;
			case "battle5_api_chalice_sphr_exec_enemy_phase":
				TSingleton<BattlePluginMgr>.I.TurnPhase();
				break;
			default:	// 基本はターンフェイズに
				TSingleton<BattlePluginMgr>.I.TurnPhase();
				break;
			}
		}

		public override void execComeback()
		{
			base.execComeback();

			// The base comeback handling runs first; after it, the queued RecvRoomComeback group
			// is run.
			execExtractGroup("RecvRoomComeback", true, true);
		}
	}

}

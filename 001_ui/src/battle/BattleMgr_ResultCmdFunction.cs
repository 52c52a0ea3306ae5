/**
 * 1画面用の処理を書く
 * シーン・Procなら汚れでもいいが、BattleResultCmdFunctionの都合で作っているものなので共通を汚すのは嫌だった
 */

namespace battle
{
    /// <summary>
    /// Handles PvP result-command groups whose names start with battle5_api_pvp: the start and end
    /// of a group notify BattleDirectionMgr, and when a direction finishes, execDirectionEnd moves
    /// play to the next phase through BattlePluginMgr.
    /// </summary>
    public class BattleResultCmdPvPFunction : BattleResultCmdFunctionBase
    {
        /// <summary>
        /// Holds the group that had last ended when game-over members were handed to GameOver, so
        /// that after the member_gameover group nextPhase resumes from the phase that was
        /// interrupted.
        /// </summary>
        protected string m_precontinue_res_cmd_grp_name = string.Empty;

        protected override void execResultCmd(ResultCmd cmd)
        {
            if (cmd == null)
            {
                return;
            }
            switch (cmd.cmd)
            {
                case BATTLE5_RESULT_CMD.TURN:
                    // The first argument of a TURN command becomes the current turn; every other
                    // command goes to the base handler.
                    BattleParamMgr.instance.turn = cmd[0];
                    break;
                default:
                    base.execResultCmd(cmd);
                    break;
            }
        }

        // cmdグループが開始された
        protected override void execResultCmdGrpStart()
        {
            base.execResultCmdGrpStart();
            // Switches on the group that has just started; m_last_res_cmd_grp_name is read instead
            // once a group ends.
            switch (m_res_cmd_grp_name)
            {
                case "battle5_api_pvp_start":
                    BattleDirectionMgr.instance.notifyBattleStart();
                    break;
                case "battle5_api_pvp_turn_phase":
                    BattleParamMgr.instance.notifyTurnPhase();
                    // TURN, and COST when steps are enabled, are extracted before notifyTurnPhase,
                    // so the turn value is already set when that direction starts.
                    execExtract(BATTLE5_RESULT_CMD.TURN, false, false);
                    if (BattleParamMgr.instance.enabled_use_step)
                    {
                        execExtract(BATTLE5_RESULT_CMD.COST, false, false);
                    }
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyTurnPhase();
                    break;
            
                case "battle5_api_pvp_user_phase":
                    BattleParamMgr.instance.notifyUserPhase();
                    execExtract(BATTLE5_RESULT_CMD.CARD_HAND_SLOT, true, false);
                    execExtract(BATTLE5_RESULT_CMD.CARD_DEAL, true, false);
                    execExtract(BATTLE5_RESULT_CMD.CARD_COST, true, false);
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyUserPhase();
                    break;

                case "battle5_api_pvp_user_attack":
                    // Clears the ignore flag that the end of the user_phase group set, so the
                    // attack direction is waited on again.
                    m_ignore_wait_direction = false;
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyUserAttack();
                    break;
            }
        }

        // cmdグループが終了した
        protected override void execResultCmdGrpEnd()
        {
            base.execResultCmdGrpEnd();
            switch (m_last_res_cmd_grp_name)
            {
                case "battle5_api_pvp_start":
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyBattleStartEnd();
                    break;

                case "battle5_api_pvp_turn_phase":
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyTurnPhaseEnd();
                    break;

                case "battle5_api_pvp_user_phase":
                    BattleParamMgr.instance.notifyInputStart();
                    // Set while input is open and cleared again when the user_attack group starts.
                    m_ignore_wait_direction = true;
                    BattleDirectionMgr.instance.notifyInputStart();
                    break;

                case "battle5_api_pvp_user_attack":
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyUserPhaseEnd();
                    break;

                case "battle5_api_pvp_member_gameover":
                    // The direction end is signalled only once no member is still waiting for
                    // game-over.
                    if (BattleParamMgr.instance.getGameOverWaitNum() <= 0)
                    {
                        BattleDirectionMgr.instance.notifyDirectionEnd();
                    }
                    break;
            }
        }

        // 演出命令完了処理
        protected override void execDirectionEnd()
        {
            // Does nothing until the battle sequence has finished, and then acts only when no
            // group is open. It either ends the battle, starts game-over handling, or moves to the
            // next phase.
            if (!BattleMgr.instance.m_is_sequence_finish_battle)
            {
                return;
            }
            if (string.IsNullOrEmpty(m_res_cmd_grp_name))
            {
                var gameover_members = BattleParamMgr.instance.getGameOverWaitList();

                // The battle ends only when the sequence is over and no member is waiting; with
                // waiting members, each one gets GameOver and the last group name is saved for
                // resuming.
                if (BattleParamMgr.instance.is_sequence_end && gameover_members.Length <= 0)
                {
                    BattleDirectionMgr.instance.notifyBattleEnd();
                } else if(gameover_members.Length > 0){
                    for(int i = 0; i < gameover_members.Length; i++)
                    {
                        BattlePluginMgr.instance.GameOver(gameover_members[i]);
                    }
                    m_precontinue_res_cmd_grp_name = m_last_res_cmd_grp_name;
                } else {
                    // 敗北ルートがある時、gameover2種が発生するため、絞り込む
                    if (!(BattleParamMgr.instance.battle_end_type == BATTLE_END_TYPE.USER_WIN) && !BattleParamMgr.instance.is_retire)
                    {
                        // Only when the result is not USER_WIN and there was no retirement: a turn
                        // phase moves to UserPhase, a user attack moves to TurnPhase, and
                        // member_gameover shows the dead panel and resumes from the saved group
                        // once no member waits.
                        switch (m_last_res_cmd_grp_name)
                        {
                            case "battle5_api_pvp_turn_phase":
                            case ("battle5_api_pvp_user_attack"):
                                nextPhase(m_last_res_cmd_grp_name);
                                break;

                            case "battle5_api_pvp_member_gameover":
                                {
                                    //演出だけはきちんと実行しておく
                                    ui.battle.ArthurPanelSet pnl_api = ui.battle.ArthurPanelSet.instance;
                                    pnl_api.changePlayerDead();
                                    if (BattleParamMgr.instance.getGameOverWaitNum() <= 0)
                                    {
                                        nextPhase(m_precontinue_res_cmd_grp_name);
                                    }
                                }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the group that just finished to the next phase; any other name, including an empty
        /// one, falls through to TurnPhase. For example, a saved "battle5_api_pvp_user_attack"
        /// calls TurnPhase.
        /// </summary>
        protected void nextPhase(string cmd_grp_name)
        {
            switch (cmd_grp_name)
            {
                case "battle5_api_pvp_turn_phase":
                    BattlePluginMgr.instance.UserPhase();
                    break;
                case "battle5_api_pvp_user_attack":
                    BattlePluginMgr.instance.TurnPhase();
                    break;
                default:
                    BattlePluginMgr.instance.TurnPhase();
                    break;
            }
        }
    }

    /**
     * PVPオンライン用
     */
    public class BattleResultCmdPvPOnlineFunction : BattleResultCmdFunctionBase
    {
        /// <summary>
        /// PvP online version of the handler: group names arrive as Recv… names, and a finished
        /// phase is reported to PvPsvMgr instead of being advanced locally.
        /// </summary>
        protected override void execResultCmd(ResultCmd cmd)
        {
            if (cmd == null)
            {
                return;
            }
            switch (cmd.cmd)
            {
                case BATTLE5_RESULT_CMD.TURN:
                    BattleParamMgr.instance.turn = cmd[0];
                    break;

                case BATTLE5_RESULT_CMD.END:
                    // The server value is converted by PvPsvMgr; when the local player is on the
                    // enemy side, USER_WIN and ENEMY_WIN are swapped so the stored result is from
                    // the local player's view, and other end types stay as they are.
                    BattleParamMgr.instance.setBattleEnd(convBattleEndType(cmd[0]));
                    if (BattleDefs.isEnemyMember(BattleDefs.getSelfMemberType()))
                    {
                        // 自分が敵の場合は反転する
                        switch (BattleParamMgr.instance.battle_end_type)
                        {
                            case BATTLE_END_TYPE.USER_WIN:
                                BattleParamMgr.instance.setBattleEndType(BATTLE_END_TYPE.ENEMY_WIN);
                                break;
                            case BATTLE_END_TYPE.ENEMY_WIN:
                                BattleParamMgr.instance.setBattleEndType(BATTLE_END_TYPE.USER_WIN);
                                break;
                        }
                    }
                    break;

                case BATTLE5_RESULT_CMD.RESUME_TURN:
                    // A resumed turn sets the current turn the same way a TURN command does.
                    BattleParamMgr.instance.turn = cmd[0];
                    break;
                default:
                    base.execResultCmd(cmd);
                    break;
            }
        }

        // cmdグループが開始された
        protected override void execResultCmdGrpStart()
        {
            base.execResultCmdGrpStart();
            switch (m_res_cmd_grp_name)
            {
                case "RecvApiGameStart":
                    BattleDirectionMgr.instance.notifyBattleStart();
                    break;
                case "RecvApiTurnPhase":
                    // A turn phase closes the synchro wait before its own direction starts.
                    BattleDirectionMgr.instance.notifyCloseSynchroWait();
                    BattleParamMgr.instance.notifyTurnPhase();
                    execExtract(BATTLE5_RESULT_CMD.TURN, false, false);
                    if (BattleParamMgr.instance.enabled_use_step)
                    {
                        execExtract(BATTLE5_RESULT_CMD.COST, false, false);
                    }
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyTurnPhase();
                    break;

                case "RecvApiUserPhase":
                    BattleParamMgr.instance.notifyUserPhase();
                    execExtract(BATTLE5_RESULT_CMD.CARD_HAND_SLOT, true, false);
                    execExtract(BATTLE5_RESULT_CMD.CARD_DEAL, true, false);
                    execExtract(BATTLE5_RESULT_CMD.CARD_COST, true, false);
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyUserPhase();
                    break;

                case "RecvApiCardPlayPlanR":
                    // A card play plan only notifies BattleParamMgr and raises no wait flag.
                    BattleParamMgr.instance.notifyCardPlayPlan();
                    break;
                    
                case "RecvApiUserAttack":
                    m_ignore_wait_direction = false;
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyUserAttack();
                    break;
            }
        }

        // cmdグループが終了した
        protected override void execResultCmdGrpEnd()
        {
            base.execResultCmdGrpEnd();
            switch (m_last_res_cmd_grp_name)
            {
                case "RecvApiGameStart":
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyBattleStartEnd();
                    break;

                case "RecvApiTurnPhase":
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyTurnPhaseEnd();
                    break;

                case "RecvApiUserPhase":
                    BattleParamMgr.instance.notifyInputStart();
                    m_ignore_wait_direction = true;
                    BattleDirectionMgr.instance.notifyInputStart();
                    break;

                case "RecvApiUserAttack":
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyUserPhaseEnd();
                    break;
                case "RecvApiGameEnd":
                    // The end of a game end group goes to BattleResultCmdMgr, not to
                    // BattleDirectionMgr.
                    BattleResultCmdMgr.instance.notifyDirectionEnd();
                    break;
            }
        }

        // 演出命令完了処理
        protected override void execDirectionEnd()
        {
            // Unlike the offline version, notifyBattleEnd does not stop the rest: the dead panel
            // is still shown for any result other than USER_WIN, and a finished turn phase or user
            // attack is still reported to PvPsvMgr.
            if (!BattleMgr.instance.m_is_sequence_finish_battle)
            {
                return;
            }
            if (string.IsNullOrEmpty(m_res_cmd_grp_name))
            {
                var member_typelist = BattleParamMgr.instance.getGameOverWaitList();
                if (BattleParamMgr.instance.is_sequence_end && member_typelist.Length <= 0)
                {
                    BattleDirectionMgr.instance.notifyBattleEnd();
                }

                if (!(BattleParamMgr.instance.battle_end_type == BATTLE_END_TYPE.USER_WIN))
                {
                    ui.battle.ArthurPanelSet pnl_api = ui.battle.ArthurPanelSet.instance;
                    pnl_api.changePlayerDead();
                }

                // 再開時の処理に書けないので、直接実装
                switch (m_last_res_cmd_grp_name)
                {
                    case "RecvApiTurnPhase":
                        PvPsvMgr.instance.SendTurnPhaseFinish();
                        break;

                    case "RecvApiUserAttack":
                        PvPsvMgr.instance.SendUserAttackFinish();
                        break;
                }
            }
        }

        public override void execComeback()
        {
            // Runs only while a comeback is awaited; all three wait flags are cleared before the
            // "RecvRoomComeback" group is extracted.
            if (!m_wait_comeback)
            {
                return;
            }
            m_wait_direction = false;
            m_ignore_wait_direction = false;
            m_wait_comeback = false;
            execExtractGroup("RecvRoomComeback", true, true);
        }

        protected override BATTLE_END convBattleEndType(int value)
        {
            // The integer is cast to BATTLE_END and converted by PvPsvMgr.
            return PvPsvMgr.instance.convBattleEndType((BATTLE_END)value);
        }
    }

    /// <summary>
    /// Adds the gimmick phase groups of a team race on top of the team handling, and shows gimmick
    /// previews or fixes after some phases.
    /// </summary>
    public class BattleResultCmdTeamRaceFunction : BattleResultCmdTeamFunction
    {
        // cmdグループが開始された
        protected override void execResultCmdGrpStart()
        {
            base.execResultCmdGrpStart();
            switch (m_res_cmd_grp_name)
            {
                case "RecvGimmickAttackPhase":
                    // Only the gimmick attack phase start waits for a direction; the skill
                    // execution group does nothing at its start or end.
                    m_wait_direction = true;
                    BattleDirectionMgr.instance.notifyGimmickPhase();
                    break;

                case "RecvApiGimmickSkillExec":
                    break;

                case "RecvGimmickAttackPhaseEnd":
                    BattleDirectionMgr.instance.notifyGimmickPhaseEnd();
                    break;
            }
        }

        // cmdグループが終了した
        protected override void execResultCmdGrpEnd()
        {
            base.execResultCmdGrpEnd();
            switch (m_last_res_cmd_grp_name)
            {
                case "RecvGimmickAttackPhase":
                    break;

                case "RecvApiGimmickSkillExec":
                    break;

                case "RecvGimmickAttackPhaseEnd":
                    // Once the gimmick phase end group is over, the server is told the phase
                    // finished, provided BattlesvMgr exists.
                    if(BattlesvMgr.instance == null) { break; }
                    BattlesvMgr.instance.server.SendGimmickAttackPhaseFinish();
                    break;
            }
        }

        // 演出命令完了処理
        protected override void execDirectionEnd()
        {
            if (!BattleMgr.instance.m_is_sequence_finish_battle)
            {
                return;
            }
            // Acts only after the sequence has finished and no group is open.
            if (!string.IsNullOrEmpty(m_res_cmd_grp_name))
            {
                return;
            }

            switch (m_last_res_cmd_grp_name)
            {
                // A pending gimmick preview after a turn phase, or a gimmick fix after a user
                // attack, is shown and returns without calling the base; without BattlesvMgr or
                // that data, the base handling runs.
                case "RecvApiTurnPhase":
                    if(BattlesvMgr.instance == null) { break; }
                    if(BattlesvMgr.instance.m_gimmick_preview == null) { break; }
                    BattleDirectionMgr.instance.notifyGimmickPreview();
                    return;

                case "RecvApiUserAttack":
                    if(BattlesvMgr.instance == null) { break; }
                    if(BattlesvMgr.instance.m_gimmick_fix == null) { break; }
                    BattleDirectionMgr.instance.notifyGimmickFix();
                    return;

                case "RecvGimmickAttackPhase":
                    break;

                case "RecvApiGimmickSkillExec":
                    break;

                case "RecvGimmickAttackPhaseEnd":
                    break;
            }
            base.execDirectionEnd();
        }
    }
}

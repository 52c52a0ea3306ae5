/*
 * Runs the team-race battle's directions: gimmick preview, fix and action scripts, race messages,
 * the battle-end message and the user's continue. Each gimmick step loops over every gimmick slot
 * and starts one script per slot that passes the extend direction's check, tracking it in
 * m_direct_list. When no slot starts, the server notice or direction-end notice is sent at once.
 * Otherwise each script's end callback removes itself and sends the notice once isDirect() is
 * false. Race messages are popped one at a time from the battle server manager. A signal from the
 * script refreshes the stack flag while the message plays.
 */
using System.Collections.Generic;
using battle;
using ui.battle;

//=============================================================
//  バトル演出（チーム戦）
//------------------
public class BattleDirectionTeamRace : BattleDirection2D
{
    //=============================================================
    // プライベート変数
    //=============================================================
    private static readonly string GIMMICK_PREVIEW_FILE_PATH = "gimmick_preview";
    private static readonly string GIMMICK_FIX_FILE_PATH = "gimmick_fix";
    private static readonly string GIMMICK_ACTION_FILE_PATH = "gimmick_action";
    private static readonly string RACE_MESSAGE_FILE_PATH = "race_message";

    /// <summary>
    /// Script variable names for a gimmick director's running index and the upper bound passed with
    /// it.
    /// </summary>
    private static readonly string GIMMICK_DIRECTION_IDX_VALUE_NAME = "gimmick_direction_idx";
    private static readonly string GIMMICK_DIRECTION_MAX_IDX_VALUE_NAME = "gimmick_direction_max_idx";
    /// <summary>
    /// Script variable names for the race message text, its type and the stack flag.
    /// </summary>
    private static readonly string RACE_MESSAGE_VALUE_NAME = "race_msg";
    private static readonly string RACE_MESSAGE_TYPE_VALUE_NAME = "race_msg_type";
    private static readonly string RACE_MESSAGE_IS_STACK_VALUE_NAME = "race_msg_is_stack";
    private static readonly string RACE_MESSAGE_SIGNAL_NAME = "RaceMessageSignal";

    //=============================================================
    // パブリック関数
    //=============================================================
    // コンテニュー
    public override void notifyContinue()
    {
        // Continue is not offered here: the step jumps straight to CONTINUE_PHASE_END and the
        // continue is cancelled.
        m_step = STEP.CONTINUE_PHASE_END;
        TSingleton<BattleDirectionMgr>.Instance.onCancelContinue();
    }

    // 敵発動演出（敵行動前通知）
    public override void notifyTurnPhase()
    {
        // The remaining turn count is shown before the base turn-phase handling runs.
        TMonoBehaviourSingleton<LimitTurnDisplay>.Instance.setTurn( TSingleton<BattleParamMgr>.Instance.getRemainingNegativeTurnNum() );
        base.notifyTurnPhase();
    }

    // ギミック発動演出
    public override void notifyGimmickPreview()
    {
        Scriptor director = null;
        int director_idx = 0;

        var extend_direction = this.m_extend_direction as BattleDirectionExtendTeamRace;
        // One preview director starts per passing slot. If only slots 1 and 3 pass, they get idx 0
        // and 1, while the max variable still holds the constant rather than 2.
        for( int i = 0; i < Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX; ++i ) {
            if( !extend_direction.checkGimmickPreviewAction( i ) ) {
                continue;
            }

            loadScriptor( out director, GIMMICK_PREVIEW_FILE_PATH, null );
            m_extend_direction.notifyGimmickPreview( director, i );
            director.setValue( GIMMICK_DIRECTION_IDX_VALUE_NAME, new ScriptorVariableInt( director_idx++ ) );
            director.setValue( GIMMICK_DIRECTION_MAX_IDX_VALUE_NAME, new ScriptorVariableInt( Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX ) );
            m_direct_list.Add( director );
            director.start( false, notifyGimmickPreviewEndFunc );
        }
        // If no slot started a director, no end callback will fire, so the turn-phase finish is
        // sent here directly.
        if( director_idx != 0 ) {
            return;
        }
        // Without a battle server manager the finish notice is skipped.
        if( TSingleton<BattlesvMgr>.Instance == null ) {
            return;
        }
        TSingleton<BattlesvMgr>.Instance.connection.SendTurnPhaseFinish();
        TSingleton<BattlesvMgr>.Instance.endGimmickPreview();
    }

    // ギミック発動演出終了通知
    public void notifyGimmickPreviewEndFunc( ScriptorBase director_end )
    {
        // The finished director is removed first; the finish notice goes out only once isDirect()
        // reports false.
        m_direct_list.Remove( director_end );
        if( isDirect() ) {
            return;
        }
        if( TSingleton<BattlesvMgr>.Instance == null ) {
            return;
        }
        TSingleton<BattlesvMgr>.Instance.connection.SendTurnPhaseFinish();
        TSingleton<BattlesvMgr>.Instance.endGimmickPreview();
    }

    // ギミック発動前攻撃演出
    public override void notifyGimmickFix()
    {
        Scriptor director = null;
        int director_idx = 0;

        var extend_direction = this.m_extend_direction as BattleDirectionExtendTeamRace;
        for( int i = 0; i < Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX; ++i ) {
            if( !extend_direction.checkGimmickFixAction( i ) ) {
                continue;
            }

            loadScriptor( out director, GIMMICK_FIX_FILE_PATH, null );
            m_extend_direction.notifyGimmickFix( director, i );
            director.setValue( GIMMICK_DIRECTION_IDX_VALUE_NAME, new ScriptorVariableInt( director_idx++ ) );
            director.setValue( GIMMICK_DIRECTION_MAX_IDX_VALUE_NAME, new ScriptorVariableInt( Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX ) );
            m_direct_list.Add( director );
            director.start( false, notifyGimmickFixEndFunc );
        }
        if( director_idx != 0 ) {
            return;
        }
        if( TSingleton<BattlesvMgr>.Instance == null ) {
            return;
        }
        // When force_battle_end is set, the battle end notice is raised before the attack-finish
        // notice is sent.
        if( TSingleton<BattleParamMgr>.Instance.force_battle_end ) {
            TSingleton<BattleDirectionMgr>.Instance.notifyBattleEnd();
        }
        TSingleton<BattlesvMgr>.Instance.connection.SendUserAttackFinish();
        TSingleton<BattlesvMgr>.Instance.endGimmickFix();
    }

    // ギミック発動前攻撃演出終了通知
    public void notifyGimmickFixEndFunc( ScriptorBase director_end )
    {
        // Same completion rule as the preview callback, ending with the attack-finish notice
        // instead.
        m_direct_list.Remove( director_end );
        if( isDirect() ) {
            return;
        }
        if( TSingleton<BattlesvMgr>.Instance == null ) {
            return;
        }
        if( TSingleton<BattleParamMgr>.Instance.force_battle_end ) {
            TSingleton<BattleDirectionMgr>.Instance.notifyBattleEnd();
        }
        TSingleton<BattlesvMgr>.Instance.connection.SendUserAttackFinish();
        TSingleton<BattlesvMgr>.Instance.endGimmickFix();
    }

    // ギミック発動攻撃演出
    public override void notifyGimmickPhase()
    {
        Scriptor director = null;
        int director_idx = 0;

        var extend_direction = this.m_extend_direction as BattleDirectionExtendTeamRace;
        for( int i = 0; i < Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX; ++i ) {
            if( !extend_direction.checkGimmickPhaseAction( i ) ) {
                continue;
            }

            loadScriptor( out director, GIMMICK_ACTION_FILE_PATH, null );
            m_extend_direction.notifyGimmickPhase( director, i );
            director.setValue( GIMMICK_DIRECTION_IDX_VALUE_NAME, new ScriptorVariableInt( director_idx++ ) );
            director.setValue( GIMMICK_DIRECTION_MAX_IDX_VALUE_NAME, new ScriptorVariableInt( Const.TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX ) );
            m_direct_list.Add( director );
            director.start( false, notifyGimmickPhaseEndFunc );
        }
        // Unlike preview and fix, this path ends with a direction-end notice and ends the gimmick
        // action on the server manager.
        if( director_idx != 0 ) {
            return;
        }
        TSingleton<BattleDirectionMgr>.Instance.notifyDirectionEnd();
        TSingleton<BattlesvMgr>.Instance.endGimmickAction();
    }

    // ギミック発動攻撃演出終了通知
    public void notifyGimmickPhaseEndFunc( ScriptorBase director_end )
    {
        m_direct_list.Remove( director_end );
        if( isDirect() ) {
            return;
        }
        TSingleton<BattleDirectionMgr>.Instance.notifyDirectionEnd();
        TSingleton<BattlesvMgr>.Instance.endGimmickAction();
    }

    // レースメッセージ通知
    public override void notifyRaceMessage()
    {
        if( TSingleton<BattlesvMgr>.Instance == null ) {
            return;
        }

        Scriptor director = null;
        // Takes the next queued message; with none queued, no script loads and nothing starts.
        RaceMessage message = TSingleton<BattlesvMgr>.Instance.popRaceMessage();
        if( message == null ) {
            return;
        }
        loadScriptor( out director, RACE_MESSAGE_FILE_PATH, null );
        m_extend_direction.notifyRaceMessage( director );
        // Tags in the message text are converted before the text is handed to the script.
        director.setValue( RACE_MESSAGE_VALUE_NAME, new ScriptorVariableString( StrTable.convTag( message.msg ) ) );
        director.setValue( RACE_MESSAGE_TYPE_VALUE_NAME, new ScriptorVariableInt( message.type ) );
        // Passes 1 when isStackRaceMessage() is true, else 0; raceMessageSignal refreshes this
        // value while the script runs.
        director.setValue( RACE_MESSAGE_IS_STACK_VALUE_NAME, new ScriptorVariableInt( TSingleton<BattlesvMgr>.Instance.isStackRaceMessage() ? 1 : 0 ) );
        director.AddSignalFunc( RACE_MESSAGE_SIGNAL_NAME, raceMessageSignal );
        director.start( false, notifyRaceMessageEndFunc );
    }

    // レースメッセージ通知終了通知
    public void notifyRaceMessageEndFunc( ScriptorBase director_end )
    {
        // Ends the current race message on the server manager; this callback does not touch
        // m_direct_list.
        TSingleton<BattlesvMgr>.Instance.endRaceMessage();
    }

    //=============================================================
    // パブリック関数　シグナル系
    //=============================================================
    // レースメッセージシグナル
    public void raceMessageSignal( ScriptorBase director )
    {
        if( TSingleton<BattlesvMgr>.Instance == null ) {
            return;
        }

        // Rewrites the stack flag each time the script raises RaceMessageSignal, so the script
        // sees the manager's current state.
        director.setValue( RACE_MESSAGE_IS_STACK_VALUE_NAME, new ScriptorVariableInt( TSingleton<BattlesvMgr>.Instance.isStackRaceMessage() ? 1 : 0 ) );
    }

    // バトル終了メッセージ補正
    protected override void setBattleEndMsg( ScriptorBase parent_direct )
    {
        // Without a parent director there is nowhere to put the message, so nothing is computed,
        // including the point deduction below.
        if( parent_direct == null ) {
            return;
        }

        string msg = string.Empty;
        switch( TSingleton<BattleParamMgr>.Instance.battle_end_type )
        {
        case BATTLE_END_TYPE.USER_WIN:
            {
                // If getWinTeamRacePt returns 30, the message is formatted with 30 and
                // sumTeamRacePt(-30) then subtracts those points, so each call consumes the win
                // points.
                var caid_num = TSingleton<BattlesvMgr>.Instance.getWinTeamRacePt();
                msg = string.Format( StrTable.getString( StrTable.MAIN_ID.TEAM_RACE, 15, 0 ), caid_num );
                TSingleton<BattlesvMgr>.Instance.sumTeamRacePt( -caid_num );
                break;
            }
        case BATTLE_END_TYPE.ESCAPE:
            msg = StrTable.getString( StrTable.MAIN_ID.TEAM_RACE, 15, 1 );
            break;
        }

        // Other end types keep the empty string, so the script always receives a value.
        parent_direct.setValue( DIRECT_BTL_END_MSG_VALUE_NAME, new ScriptorVariableString( msg ) );
    }

    //=============================================================
    // プロテクト関数
    //=============================================================
    // コンテニュー演出
    protected override void popActionDirectContinue( BATTLE5_MEMBER_TYPE member_type, ref Scriptor direct, ref bool is_entry_pop_queue )
    {
        // コンテニュー演出の対象がプレイヤーではなかった場合
        if( member_type != BATTLE5_MEMBER_TYPE.USER1 ) {
            base.popActionDirectContinue( member_type, ref direct, ref is_entry_pop_queue );
            return;
        }

        var arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getSelfArthurPanel();
        Scriptor function_preview = null;
        if( arthur_panel != null ) {
            function_preview = arthur_panel.directExecContinue();
        } else {
            function_preview = null;
        }

        direct = function_preview;
        // With no panel or no director, is_entry_pop_queue keeps its incoming value and nothing
        // starts.
        if( direct == null ) {
            return;
        }

        m_direct_list.Add( direct );
        direct.start( false, cbActionDirectEnd );
        // The flag is set only after the director is tracked and started.
        is_entry_pop_queue = true;
    }
}

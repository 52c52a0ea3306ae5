/*
 * Plays the online PvP battle's start, input-end and card-selection directions, filling scripts
 * with data from the PvP, battle and room-member singletons. notifyBattleStartEnd hides the UI,
 * loads the intro script, feeds it both players' names, ranks and Arthur types, and tracks and
 * starts it, or calls the end callback directly when there is no script. Card plays first reset
 * and mark each side's hand state, then show the card on the user's panel or the enemy's figure.
 * Only during USER_PHASE_INPUTEND is the returned card director started.
 */
using battle;
using ui.battle;

// バトル演出（PvP）
public class BattleDirectionPvPOnline : BattleDirectionPvP
{
    /// <summary>
    /// Set to true, together with m_is_battle_start, when the battle start notice arrives; nothing
    /// else in this class reads or clears them.
    /// </summary>
    private bool m_is_manual_view;
    private bool m_is_battle_start;

    //=============================================================
    // パブリック関数
    //=============================================================
    // 入力終了通知
    public override void notifyInputEnd()
    {
        // Shared input-end handling runs first; the input-end script plays only if loadScriptor
        // succeeds, and otherwise nothing more happens here.
        inputEnd();

        Scriptor direct = null;
        if( loadScriptor( out direct, DIRECT_INPUTEND_FILE_PATH, null ) ) {
            // The HideHandSet signal handler is registered before start so the script can call
            // back into this class while it plays.
            direct.AddSignalFunc( "HideHandSet", notifySignalHideHandSet );
            direct.start( false, cbActionDirectEnd );
        }
    }

    protected override string getEnemyName()
    {
        // The opponent's name comes from the online room's member info rather than from battle
        // parameters.
        return TSingleton<PvPsvMgr>.Instance.getEnemyRoomMemberInfo().name;
    }

    // バトル開始通知
    public override void notifyBattleStartEnd()
    {
        battleStartEnd();

        showUI( false );
        m_is_manual_view = true;
        m_is_battle_start = true;

        Scriptor direct = null;
        // The return value is ignored; the null check below decides whether the intro script runs.
        loadScriptor( out direct, DIRECT_START_FILE_PATH, null );

        if( direct != null ) {
            MemberData member = TSingleton<BattleParamMgr>.Instance.getMemberData( BattleDefs.getPlayerMemberType() );
            proto.UserInfo user_info = TSingleton<GameMgr>.Instance.player_info;

            // The player's rank is resolved from the rank table by total PvP points, while the
            // opponent's rank is read straight from room info.
            PvPRankCsvData rank_data = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint( TSingleton<PvPMgr>.Instance.pvpShowData.pvp_point );
            ARTHUR_TYPE user_arthur_type = member.arthur.user_data.arthur_type;
            PvPRoomMemberInfo enemy_member_info = TSingleton<PvPsvMgr>.Instance.getEnemyRoomMemberInfo();
            ARTHUR_TYPE enemy_arthur_type = (ARTHUR_TYPE)enemy_member_info.arthur_type;

            direct.setValue( DIRECT_BATTLE_UI_VALUE_NAME, new ScriptorVariableGameObject( m_battle_ui, false ) );
            // プレイヤーの情報
            direct.setValue( DIRECT_PLAYER_NAME, new ScriptorVariableString( user_info.name ) );
            direct.setValue( DIRECT_PLAYER_RANK_NAME, new ScriptorVariableInt( rank_data.rank ) );
            direct.setValue( DIRECT_PLAYER_ARTHUR_NAME, new ScriptorVariableInt( ( int )user_arthur_type ) );
            // 相手の情報
            direct.setValue( DIRECT_ENEMY_NAME, new ScriptorVariableString( enemy_member_info.name ) );
            direct.setValue( DIRECT_ENEMY_RANK_NAME, new ScriptorVariableInt( enemy_member_info.pvp_rank ) );
            direct.setValue( DIRECT_ENEMY_ARTHUR_NAME, new ScriptorVariableInt( ( int )enemy_arthur_type ) );

            // Added to m_direct_list before starting so the director is counted while it plays.
            m_direct_list.Add( direct );
            direct.start( false, cbBattleStartDirectEnd );
        } else {
            // With no intro script the end callback is called at once with null, so the start flow
            // still moves on.
            cbBattleStartDirectEnd( null );
        }
    }

    //=============================================================
    // プロテクト関数
    //=============================================================
    // カード選択演出
    protected override void popActionDirectCardPlay( BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT element, int pow, int group_cnt, ref Scriptor parent_direct )
    {
        // 対象が味方の場合
        MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData( member_type );
        if( BattleDefs.isUserMember( member_type ) ) {
            ArthurPanelBase panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel( member_type );
            if( panel != null ) {
                if( member_data != null && member_data.arthur != null ) {
                    // Only PLAN and PLAY cause a hand reset, and each moves to its SHOW state, so
                    // a later card in that state skips the reset; other states leave the hand as
                    // is.
                    switch( member_data.arthur.hands_data.play_state ) {
                        case HAND_PLAY_STATE.PLAN:
                            panel.resetHand();
                            member_data.arthur.hands_data.play_state = HAND_PLAY_STATE.PLAN_SHOW;
                            break;
                        case HAND_PLAY_STATE.PLAY:
                            panel.resetHand();
                            member_data.arthur.hands_data.play_state = HAND_PLAY_STATE.PLAY_SHOW;
                            break;
                    }
                }
                // The director returned by setHand becomes parent_direct; the enemy branch never
                // assigns it, so there it keeps the value the caller passed in.
                parent_direct = panel.setHand( card_type, element, pow, group_cnt, true, true );
            }
        }
        // 対象が敵の場合
        else if( BattleDefs.isEnemyMember( member_type ) ) {
            EnemyArthur enemy_arthur = ( EnemyArthur )TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType( member_type );
            if( enemy_arthur != null ) {
                if( member_data != null && member_data.arthur != null ) {
                    switch( member_data.arthur.hands_data.play_state ) {
                        case HAND_PLAY_STATE.PLAN:
                            enemy_arthur.resetHand();
                            member_data.arthur.hands_data.play_state = HAND_PLAY_STATE.PLAN_SHOW;
                            break;
                        case HAND_PLAY_STATE.PLAY:
                            enemy_arthur.resetHand();
                            member_data.arthur.hands_data.play_state = HAND_PLAY_STATE.PLAY_SHOW;
                            break;
                    }
                }
                enemy_arthur.setSelectHand( card_type, element );
            }
        }

        if( parent_direct != null ) {
            // Card directors play only in USER_PHASE_INPUTEND; in every other step parent_direct
            // is cleared and nothing starts.
            switch( m_step ) {
                case STEP.USER_PHASE_INPUTEND:
                    // カード属性演出が存在する場合
                    if( m_rescmdgrp_list.Count > 0 ) {
                        // When queued result command groups hold a CARD_PLAY or SPHR_PLAY command,
                        // this director is dropped and not started.
                        if( isExistResCmd( BATTLE5_RESULT_CMD.CARD_PLAY ) ||
                            isExistResCmd( BATTLE5_RESULT_CMD.SPHR_PLAY ) )  {
                            parent_direct = null;
                            break;
                        }
                    }

                    Dbg.LogBattle("CARD_PLAY : member_type = " + member_type.ToString(), false);

                    // Only the player's own card play is reported to the direction manager.
                    if( BattleDefs.isPlayerMemberType( member_type ) ) {
                        // カードプレイ演出の通知
                        TSingleton<BattleDirectionMgr>.Instance.notifyCardPlayDirection();
                    }
                    m_direct_list.Add( parent_direct );
                    parent_direct.start( false, cbActionDirectEnd );
                    break;
                default:
                    parent_direct = null;
                    break;
            }
        }
    }

    // カード選択演出（計画）
    protected override void popActionDirectCardPlayPlan( BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT element, int pow, int group_cnt )
    {
        // 対象が敵の場合
        if( BattleDefs.isEnemyMember( member_type ) ) {
            // Mirrors the enemy branch of popActionDirectCardPlay but returns and starts no
            // director; user members get no handling.
            MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData( member_type );
            EnemyArthur enemy_arthur = ( EnemyArthur )TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType( member_type );
            if( enemy_arthur != null ) {
                if( member_data != null && member_data.arthur != null ) {
                    switch( member_data.arthur.hands_data.play_state ) {
                        case HAND_PLAY_STATE.PLAN:
                            enemy_arthur.resetHand();
                            member_data.arthur.hands_data.play_state = HAND_PLAY_STATE.PLAN_SHOW;
                            break;
                        case HAND_PLAY_STATE.PLAY:
                            enemy_arthur.resetHand();
                            member_data.arthur.hands_data.play_state = HAND_PLAY_STATE.PLAY_SHOW;
                            break;
                    }
                }
                enemy_arthur.setSelectHand( card_type, element );
            }
        }
    }
}

/*
 * Turns a banner or link string into an action. GetCommandType classifies the string by the first
 * keyword it contains, in a fixed priority order, and ExecCommand acts on that type. It opens a
 * browser or web view, opens the store review, or, for in-game features, checks the matching bit
 * of GameMgr's unlock_feature_flag and schedules the next scene through SimpleSceneMgr with an ID
 * parsed after a colon. ExecCommand returns the type when it acted and NONE when the feature is
 * locked, a limit dialog was shown, or the type has no action.
 */
using UnityEngine;
using System;
using scene;

/// <summary>
/// コマンド実行クラス.
/// </summary>
public static class CommandExecutor {

    /// <summary>
    /// 実行コマンドタイプ.
    /// </summary>
    public enum TYPE {
        NONE = 0,               // 該当無し.
        EXTERNAL_WEB,           // Webビュー（ブラウザ画面遷移）（外部Webページ）.
        WEB,                    // Webビュー.
        QUEST,                  // クエスト画面.
        EXPLORE,                // 探索画面
        TEAM_BATTLE,            // チームバトル.
        TEAM_BATTLE_JOIN,       // 参加
        TEAM_BATTLE_ONE,        // ワンドロップバトル.
        GACHA,                  // ガチャ.
        ARENA,                  // アリーナ.
        MAIN_STORY,             // メインストーリー.
        SUB_STORY,              // サブストーリー.
        EVENT_STORY,            // イベントストーリー.
        EXP_FUSION,             // 経験値獲得合成.
        EVO_FUSION,             // 進化合成.
        CARD_COLLECTION,        // 図鑑.
        APP_STORE,              // アプリストア.
        TRADE,                  // トレード.
        MISSION,                // ミッション.
        TOWERQUEST,             // タワークエスト
    }

    /// <summary>
    /// コマンドタイプを取得.
    /// </summary>
    /// <param name="run_string">実行コマンド文字列.</param>
    /// <returns></returns>
    public static TYPE GetCommandType(string run_string) {
        {
            // Checks run top to bottom, and the first keyword found anywhere in the string wins,
            // using a case-sensitive search. Because the web checks come early, any string
            // containing http is WEB even when it also holds a feature keyword: a link ending in
            // /gacha is WEB, not GACHA. An external link also contains http, so it must be tested
            // before the web checks.
            int find = run_string.IndexOf( "external" );
            if ( find >= 0 ) {
                return TYPE.EXTERNAL_WEB;
            }
        }
        {
            int find = run_string.IndexOf( "https" );
            if ( find >= 0 ) {
                return TYPE.WEB;
            }
        }
        {
            int find = run_string.IndexOf( "http" );
            if ( find >= 0 ) {
                return TYPE.WEB;
            }
        }
        {
            int find = run_string.IndexOf( "explore" );
            if ( find >= 0 ) {
                return TYPE.EXPLORE;
            }
        }
        {
            // teambattleone and teambattle_join both contain teambattle, so they must be matched
            // before it; moving the teambattle check up would turn teambattleone:3 into
            // TEAM_BATTLE.
            int find = run_string.IndexOf( "teambattleone" );
            if ( find >= 0 ) {
                return TYPE.TEAM_BATTLE_ONE;
            }
        }
        {
            int find = run_string.IndexOf( "teambattle_join" );
            if ( find >= 0 ) {
                return TYPE.TEAM_BATTLE_JOIN;
            }
        }
        {
            int find = run_string.IndexOf( "teambattle" );
            if ( find >= 0 ) {
                return TYPE.TEAM_BATTLE;
            }
        }
        {
            int find = run_string.IndexOf( "gacha" );
            if ( find >= 0 ) {
                return TYPE.GACHA;
            }
        }
        {
            int find = run_string.IndexOf( "arena" );
            if ( find >= 0 ) {
                return TYPE.ARENA;
            }
        }
        {
            int find = run_string.IndexOf( "mainstory" );
            if ( find >= 0 ) {
                return TYPE.MAIN_STORY;
            }
        }
        {
            int find = run_string.IndexOf( "substory" );
            if ( find >= 0 ) {
                return TYPE.SUB_STORY;
            }
        }
        {
            int find = run_string.IndexOf( "eventstory" );
            if ( find >= 0 ) {
                return TYPE.EVENT_STORY;
            }
        }
        {
            int find = run_string.IndexOf( "exp_fusion" );
            if ( find >= 0 ) {
                return TYPE.EXP_FUSION;
            }
        }
        {
            int find = run_string.IndexOf( "evo_fusion" );
            if ( find >= 0 ) {
                return TYPE.EVO_FUSION;
            }
        }
        {
            int find = run_string.IndexOf( "card_collection" );
            if ( find >= 0 ) {
                return TYPE.CARD_COLLECTION;
            }
        }
        {
            // The keyword review selects APP_STORE.
            int find = run_string.IndexOf( "review" );
            if ( find >= 0 ) {
                return TYPE.APP_STORE;
            }
        }
        {
            int find = run_string.IndexOf( "trade" );
            if ( find >= 0 ) {
                return TYPE.TRADE;
            }
        }
        {
            int find = run_string.IndexOf( "mission" );
            if ( find >= 0 )
            {
                return TYPE.MISSION;
            }
        }
        {
            int find = run_string.IndexOf("towerquest");
            if ( find >= 0 )
            {
                return TYPE.TOWERQUEST;
            }
        }
        // Unmatched strings give NONE, which Banner treats as a banner with no texture to load.
        return TYPE.NONE;
    }

    /// <summary>
    /// 文字列に記載されているコマンドを実行する.
    /// </summary>
    /// <param name="run_string">実行文字列.</param>
    /// <param name="is_event">イベント限定のクエストか(クエストのみ判定).</param>
    /// <returns>コマンドを実行したら成功とし、成功したコマンドのタイプを返す.</returns>
    public static TYPE ExecCommand(string run_string, bool is_event = false) {
        TYPE type = GetCommandType(run_string);
        switch ( type ) {
            case TYPE.EXTERNAL_WEB:
                {
                    int find = run_string.IndexOf( "http" );
                    string open_url = run_string.Substring( find );
                    UnityEngine.Application.OpenURL( open_url );
                    return type;
                }
            case TYPE.WEB:
                // The whole string, not just the part after a keyword, is passed to the web view.
                TSingleton<WebMgr>.Instance.openWeb( run_string, true );
                return type;

            case TYPE.EXPLORE:
                // EXPLORE is recognised but has no action, so it falls through to NONE.
                break;

            case TYPE.TEAM_BATTLE:
            case TYPE.TEAM_BATTLE_ONE:
                {
                    // When card or sphere storage is full, a limit dialog is shown and the result
                    // is NONE, before any parsing or unlock check; the card check comes first.
                    proto.UserInfo user = TSingleton<GameMgr>.Instance.User;
                    //カードが壊の場合の判定
                    if ( user.card_max <= user.card_num )
                    {
                        TSingleton<DialogMgr>.Instance.openCardLimitErrorDialog();
                    }
                    //スフィアの枠が足りない場合の判定
                    else if ( user.sphr_max <= user.sphr_num )
                    {
                        TSingleton<DialogMgr>.Instance.openSphrLimitErrorDialog();
                    }
                    else
                    {
                        // Defaults are chapter 0 and stage value 1 when the string has no colon or
                        // nothing follows it.
                        int chapter_id = 0;
                        int stage_id_raw = 1;
                        {
                            int find = run_string.IndexOf(":");
                            if ( find >= 0 &&
                                0 < run_string.Length - ( find + 1 ) )
                            {
                                find += 1;
                                int len;
                                // With a dot, the chapter is the text between the colon and the
                                // dot, and the stage value becomes 0 if top appears after the
                                // colon, otherwise it stays 1. Without a dot the chapter runs to
                                // the end. Examples: teambattle:12.top gives chapter 12, stage 0;
                                // teambattle:7 gives chapter 7, stage 1. The chapter text must
                                // parse as an int.
                                int dot_pos = run_string.IndexOf(".", find);
                                if ( dot_pos >= 0 )
                                {
                                    len = dot_pos-find;
                                    dot_pos += 1;
                                    if( run_string.IndexOf("top", find) >= 0 )
                                    {
                                        stage_id_raw = 0;
                                    }
                                    else if( run_string.IndexOf("in", find) >= 0 )
                                    {
                                        stage_id_raw = 1;
                                    }
                                }
                                else
                                {
                                    len = run_string.Length - find;
                                }

                                string str = run_string.Substring(find, len);
                                chapter_id = int.Parse(str);
                                Dbg.Log( string.Format("banner.action: stage_id {0}", chapter_id) );
                            }
                        }
                        proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                        SCENE_ID scene = SCENE_ID.SCENE_STAGE_SELECT;
                        // TEAM_BATTLE needs bit 13 and TEAM_BATTLE_ONE needs bit 12 of
                        // unlock_feature_flag; if the bit is clear, no scene is set and NONE is
                        // returned.
                        if( type == TYPE.TEAM_BATTLE && 
                            ( notice.unlock_feature_flag & ( 1<<13 ) ) != 0)
                        {
                            scene = SCENE_ID.SCENE_TEAMSELECTSTAGE;
                        }
                        else if(type == TYPE.TEAM_BATTLE_ONE && 
                            (notice.unlock_feature_flag & ( 1<<12 ) ) != 0)
                        {
                            scene = SCENE_ID.SCENE_TEAM_START_ONE;
                        }
                        else
                        {
                            return TYPE.NONE;
                        }

                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)scene, chapter_id, stage_id_raw, SimpleSceneMgr.RENDITION.DEFAULT);
                        return type;
                    }
                }
                break;
            case TYPE.TEAM_BATTLE_JOIN:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    // Uses the same bit 13 as TEAM_BATTLE; the type test always holds inside this
                    // case.
                    if( type == TYPE.TEAM_BATTLE_JOIN && 
                        ( notice.unlock_feature_flag & ( 1<<13 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_TEAM_START_SEARCH);
                        return type;
                    }
                }
                break;
            case TYPE.GACHA:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    // Either bit 19 or bit 20 unlocks gacha. The gacha ID is everything after the
                    // colon, or 0 if absent, so gacha:15 opens gacha 15.
                    long bit_flag = 1<<19 | 1<<20;
                    if( ( notice.unlock_feature_flag & bit_flag ) != 0 )
                    {
                        int gacha_id = 0;
                        {
                            int find = run_string.IndexOf(":");
                            if ( find >= 0 &&
                                 0 < run_string.Length - ( find + 1 ) )
                            {
                                find += 1;
                                int len = run_string.Length - find;
                                string str = run_string.Substring(find, len);
                                gacha_id = int.Parse(str);
                            }
                        }
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_GACHA, gacha_id);
                        return type;
                    }
                }
                break;

            case TYPE.ARENA:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<28 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_PVP_START_NPC);
                        return type;
                    }
                }
                break;

            case TYPE.MAIN_STORY:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<8 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_STORY_MENU);
                        return type;
                    }
                }
                break;
            case TYPE.SUB_STORY:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<9 ) ) != 0 )
                    {
                        // Sub and event stories share bit 9 and the story menu scene; only the
                        // page ID packed by Utility.Param.Make differs.
                        long sel_story_type = Utility.Param.Make((int)StoryMenu.PageID.SubChar, 0);
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_STORY_MENU, 0, sel_story_type);
                        return type;
                    }
                }
                break;
            case TYPE.EVENT_STORY:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<9 ) ) != 0 )
                    {
                        long sel_story_type = Utility.Param.Make((int)StoryMenu.PageID.EventStory, 0);
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_STORY_MENU, 0, sel_story_type);
                        return type;
                    }
                }
                break;

            case TYPE.EXP_FUSION:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<16 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_CARDEXPFUSION);
                        return type;
                    }
                }
                break;

            case TYPE.EVO_FUSION:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<17 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_CARDEVOFUSION);
                        return type;
                    }
                }
                break;

            case TYPE.CARD_COLLECTION:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<10 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_CARDCL);
                        return type;
                    }
                }
                break;
            case TYPE.TRADE:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<25 ) ) != 0 )
                    {
                        int exchange_id = 0;
                        {
                            int find = run_string.IndexOf(":");
                            if ( find >= 0 &&
                                0 < run_string.Length - ( find + 1 ) )
                            {
                                find += 1;
                                int len = run_string.Length - find;
                                string str = run_string.Substring(find, len);
                                exchange_id = int.Parse(str);
                                // The exchange ID is stored in GameMgr only when one follows the
                                // colon; otherwise TradeShopidWhenOpening keeps its earlier value.
                                TSingleton<GameMgr>.Instance.TradeShopidWhenOpening = exchange_id;
                            }
                        }
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( (int)SCENE_ID.SCENE_CARD_EXCHANGE);
                        // is_event defaults to false, so a call without it overwrites any earlier
                        // true on CardExchange.
                        CardExchange.is_event = is_event;
                        return type;
                    }
                }
                break;
            case TYPE.MISSION:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<27 ) ) != 0 )
                    {
                        int mission_no = 0;
                        {
                            int find = run_string.IndexOf(":");
                            if ( find >= 0 &&
                                 0 < run_string.Length - ( find + 1 ) )
                            {
                                find += 1;
                                int len = run_string.Length - find;
                                string str = run_string.Substring(find, len);
                                mission_no = int.Parse(str);
                            }
                        }
                        // The mission number after the colon, or 0 if absent, is packed with 1 by
                        // Utility.Param.Make and passed as the scene's third argument;
                        // Mission.is_event is assigned the same way as for trade.
                        long sel_type = Utility.Param.Make(1, mission_no);
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_MISSION, 0, sel_type);
                        Mission.is_event = is_event;
                        return type;
                    }
                }
                break;
            case TYPE.TOWERQUEST:
                {
                    proto.HomeNotificationInfo notice = TSingleton<GameMgr>.Instance.NotificationInfo;
                    if( ( notice.unlock_feature_flag & ( 1<<31 ) ) != 0 )
                    {
                        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_TOWER_QUEST_SELECT);
                        return type;
                    }
                }
                break;

            case TYPE.APP_STORE:
                // The store review opens without any unlock check.
                TSingleton<ReviewMgr>.Instance.openReview();
                return type;
        }
        // Reached by every case that did not return: locked features, limit dialogs, EXPLORE and
        // NONE.
        return TYPE.NONE;
    }
}

/*
 * Shows the Explore panel as the start action finishes and, when the map has a leader card, runs
 * the explore start script with that leader's id, start comment and start voice. Control returns
 * through ScriptEndCallback, which ends the action event. With no leader, the event ends at once.
 */
using UnityEngine;

namespace Explore
{
    //--------------------------------------------------------
    // 探索開始
    //--------------------------------------------------------
    public class Explore_ScriptStart : Explore_ActionStart
    {
        //--------------------------------------------------------
        // 初期化
        //--------------------------------------------------------
        public override void EndCallback()
        {
            // The panel is made active before its In animation starts, so the animation plays on a
            // visible object.
            SetInOutActive( IN_OUT_TYPE.Explore, true );
            ChangeInOut( IN_OUT_TYPE.Explore, IN_OUT_ANIMATION.In );
            ScriptStart();
        }

        //--------------------------------------------------------
        // スクリプトスタート
        //--------------------------------------------------------
        void ScriptStart()
        {
            int leader_card_id = TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.explore_map.leader_cardid;
            // A leader card id of 0 means there is no leader, so no card data is looked up and no
            // script runs.
            if ( leader_card_id != 0 )
            {
                CardCsvData acd = TSingleton<CardDataContainer>.Instance.getCardCsvData( leader_card_id );
                // 使用するスクリプト
                ExploreScriptor script = TSingleton<ScriptorMgr>.Instance.createScriptor<ExploreScriptor>( "Explore_ScriptStart" );
                // CSVファイル
                string read_file = "script/explore/start";
                // The CSV is loaded first. The leader variables are set on the loaded script, and
                // only then is it started.
                script.loadCSV( read_file );
                // リーダー
                script.setValue( SCRIPT_LEADER_ID, new ScriptorVariableInt( leader_card_id ) );
                // コメント
                script.setValue( SCRIPT_LEADER_COMMENT, new ScriptorVariableString( acd.GetComment(CardCsvData.COMMENT_TYPE.EXPLORE_START) ) );
                // ボイス
                script.setValue( SCRIPT_EVENT_VOICE, new ScriptorVariableInt( acd.GetVoiceID(CardCsvData.VOICE_TYPE.EXPLORE_START) ) );
                //イベント処理終了のコールバック設定
                script.start( true, ScriptEndCallback );
            }
            else
            {
                // Without a leader the action event is ended here, so the stage flow moves on
                // without waiting for a script.
                ChangeActionEventEnd();
            }
        }

        //--------------------------------------------------------
        // イベント処理終了のコールバック設定
        //--------------------------------------------------------
        public void ScriptEndCallback( ScriptorBase _sb )
        {
            // Both paths, with and without a leader, end in ChangeActionEventEnd.
            ChangeActionEventEnd();
        }
    }
}

/*
 * Plays a buff effect for one battle result group and ends the action once its directions have
 * played out. Init checks its input and starts playback through the shared BattleDamageMgr, after
 * registering this object's start and end handlers there; if anything is missing it ends at once.
 * Those handlers move two counters. When no end notifications remain pending, the state switches
 * to WAIT, and Exec counts down a short delay before calling EndCallback. Exit unregisters both
 * handlers.
 */
using UnityEngine;

/// <summary>
/// アクション・バフエフェクト
/// </summary>
namespace battle
{
    /// <summary>
    /// アクション・バフエフェクト
    /// </summary>
    public class BattleActionBuffEffect : BattleActionInfoBase
    {
        /// <summary>
        /// Seconds that Exec accumulates from Time.deltaTime while in WAIT before ending; at 60 fps
        /// this is about 12 frames.
        /// </summary>
        private const float WAIT_UPDATE = 0.2f ;

        /// <summary>
        /// 更新タイプ
        /// </summary>
        private enum UPDATE_TYPE
        {
            /// <summary>
            /// 処理しない
            /// </summary>
            NONE = 0,

            /// <summary>
            /// 処理が終わるまで待機
            /// </summary>
            WAIT,
        };
        /// <summary>
        /// NONE makes Exec do nothing; only cbEffectEnd switches the state to WAIT.
        /// </summary>
        private UPDATE_TYPE update_type;

        /// <summary>
        /// 効果発生待ち戦闘結果
        /// </summary>
        private ResultCmdGroup result_cmd = new ResultCmdGroup();

        /// <summary>
        /// 残りダメージ演出指示数
        /// </summary>
        private int remaining_damage_direction;

        /// <summary>
        /// 演出待機時間
        /// </summary>
        private float wait_count;

        /// <summary>
        /// 残り回復演出指示数
        /// </summary>
        private int remaining_heal_direction;

        public BattleActionBuffEffect()
        {
            // update_type already holds its default NONE, so ChangeUpdate returns early and
            // nothing changes here.
            ChangeUpdate( UPDATE_TYPE.NONE );
        }

        /// <summary>
        /// 戦闘結果コマンド設定
        /// </summary>
        /// <param name="res_cmd_group">戦闘結果コマンドグループ</param>
        public override void SetResultCmdGroup( ResultCmdGroup res_cmd_group )
        {
            // Replaces the empty default group; if null is passed, CalcBuffEffect fails and Init
            // ends the action immediately.
            result_cmd = res_cmd_group;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            base.Init();

            // False means there is no result group or no damage manager, so no handler will ever
            // call back and the action has to end here.
            if( !CalcBuffEffect() )
            {
                EndCallback();
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Exec()
        {
            switch( update_type )
            {
                case UPDATE_TYPE.WAIT:
                {
                    wait_count += UnityEngine.Time.deltaTime;
                    if( wait_count >= WAIT_UPDATE )
                    {
                        EndCallback();
                    }
                }
                break;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            ChangeUpdate( UPDATE_TYPE.NONE );
            TSingleton<BattleDamageMgr>.instance.SetAnimStartCallback = null;
            TSingleton<BattleDamageMgr>.instance.SetAnimEndCallback = null;
        }

        /// <summary>
        /// 実行タイプ変更
        /// </summary>
        /// <param name="type">実行タイプ</param>
        private void ChangeUpdate( UPDATE_TYPE type )
        {
            // Returning early on a repeated request means a second WAIT does not restart the delay
            // already being counted.
            if( update_type == type )
            {
                return;
            }

            update_type = type;
            wait_count = 0;
        }

        /// <summary>
        /// バフエフェクト再生
        /// </summary>
        private bool CalcBuffEffect()
        {
            if( result_cmd == null ) { return false; }

            // ダメージサービス空ならfalse
            if( TSingleton<BattleDamageMgr>.instance == null ) { return false; }

            // ダメージ演出指示数更新
            remaining_damage_direction = 0;

            // コールバック設定
            TSingleton<BattleDamageMgr>.instance.SetAnimStartCallback = cbEffectStart;
            // Both handlers are registered before playback starts below, so the first start
            // notification is not missed.
            TSingleton<BattleDamageMgr>.instance.SetAnimEndCallback = cbEffectEnd;

            // 被ダメージ者を検索
            BATTLE5_MEMBER_TYPE target_type = ( BATTLE5_MEMBER_TYPE )result_cmd.cmd.args[1];

            // 回復演出指示数更新
            remaining_heal_direction = 0;
            // Each DMG, HEAL or SKILL_REVIVE entry counts as one expected start notification; for
            // example, two DMG entries and one HEAL entry give 3.
            for( int i = 0; i < result_cmd.res_cmd_list.Count; ++i )
            {
                ResultCmd res_cmd = result_cmd.res_cmd_list[i];
                switch( res_cmd.cmd )
                {
                    case BATTLE5_RESULT_CMD.DMG:
                    case BATTLE5_RESULT_CMD.HEAL:
                    case BATTLE5_RESULT_CMD.SKILL_REVIVE:
                        ++remaining_heal_direction;
                        break;
                }
            }

            TSingleton<BattleDamageMgr>.instance.setDamageData( target_type, -1, result_cmd );
            TSingleton<BattleDamageMgr>.instance.BuffEffect( DAMAGE_TYPE.Upper );

            return true;
        }

        // Callback関数

        /// <summary>
        /// 演出開始時
        /// </summary>
        private void cbEffectStart( bool is_heal )
        {
            // Each start consumes one expected notification, and a true flag adds one end
            // notification to wait for. With two entries both started as true, the counters go
            // 2/0, then 1/1, then 0/2, so the end handler must run twice.
            --remaining_heal_direction;
            if( is_heal )
            {
                ++remaining_damage_direction;
            }

            // If every start arrives with false, both counters are at or below zero and the action
            // ends right here, with no WAIT delay.
            if( remaining_heal_direction <= 0
            && remaining_damage_direction <= 0 )
            {
                EndCallback();
            }
        }

        /// <summary>
        /// 演出終了時
        /// </summary>
        private void cbEffectEnd()
        {
            --remaining_damage_direction;

            // After the last pending end, the WAIT state adds the WAIT_UPDATE delay before
            // EndCallback.
            if( remaining_damage_direction <= 0 )
            {
                ChangeUpdate( UPDATE_TYPE.WAIT );
            }
        }
    }
}

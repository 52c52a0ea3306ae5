/*
 * Declares the battle direction step and system-message enums, and adds to SkillDirection a check
 * of whether one skill role hits a whole group instead of a single target. isAllTarget decides
 * first from the role's own target in role_csvdata. Only when that target is SELECT does it fall
 * back to the skill-level target in skill_csvdata. The nested Target class holds per-result target
 * data whose index and count fields start at -1.
 */
using UnityEngine;

//--------------------------------------------------------------
// @brief : 演出基底クラス
// @since : 0.20170929
// @date  : 2017/09/29
//--------------------------------------------------------------
public abstract partial class BattleDirectionBase
{

//--------------------------------------------------------------
//定数や列挙体
//--------------------------------------------------------------
    public enum STEP
    {
        /// <summary>
        /// Members have no explicit values, so NONE is 0 and each later member is one higher.
        /// Inserting or reordering a member shifts the numeric value of every step after it.
        /// </summary>
        NONE,//何もしていない状態
        //--------------
        BATTLESTART,//バトルの開始
        BATTLESTART_END,//開始演出終了

        BATTLEEND,//バトル終了

        //--------------
        TURN_PHASE_START,//ターンフェーズ開始
        TURN_PHASE,//ターンフェーズ
        TURN_PHASE_END,//ターンフェーズ終了

        /// <summary>
        /// CHARGE sits between the turn-phase and user-phase groups, so its numeric value lies
        /// between theirs.
        /// </summary>
        CHARGE,//チャージ仲間一括処理用

        //--------------
        USER_PHASE_START,//ユーザーフェーズ開始
        USER_PHASE_INPUTSTART,//ユーザーフェーズ入力開始
        USER_PHASE_INPUT,//ユーザーフェーズ入力中
        USER_PHASE_INPUTEND,//ユーザーフェーズ入力終了
        USER_PHASE_ATTACK,//ユーザーフェーズ攻撃中
        USER_PHASE_END,//ユーザーフェーズ終了
        //--------------
        CHALICE_SPHR_EXEC_USER_PHASE_START,
        CHALICE_SPHR_EXEC_USER_PHASE,
        CHALICE_SPHR_EXEC_USER_PHASE_END,
        //--------------
        ENEMY_PHASE_START,//敵フェーズ開始
        ENEMY_PHASE_ATTACK,//敵フェーズ攻撃中
        ENEMY_PHASE_END,//敵フェーズ終了
        //--------------
        CHALICE_SPHR_EXEC_ENEMY_PHASE_START,
        CHALICE_SPHR_EXEC_ENEMY_PHASE,
        CHALICE_SPHR_EXEC_ENEMY_PHASE_END,
        //--------------
        CONTINUE_PHASE,//コンテニュー演出
        CONTINUE_PHASE_END,//コンテニュー演出終了
        //--------------
        DISCONNECT,//通信失敗
        /// <summary>
        /// The comeback group runs from failure through waiting and readiness to execution, in
        /// declaration order.
        /// </summary>
        COMEBACK_FAILED,//ルーム破棄
        COMEBACK_WAIT,//カムバック待ち
        COMEBACK_READY,//カムバック再開準備完了
        COMEBACK_EXEC,//カムバック実行中
    }

    /// <summary>
    /// Protected, so only BattleDirectionBase and classes derived from it can name these message
    /// kinds.
    /// </summary>
    protected enum SYSMSG_TYPE
    {
        ANNOUNCE,
        ACT,
        BUFF,
        DEBUFF,
    }

//--------------------------------------------------------------
//クラス内クラス
//--------------------------------------------------------------
    // スキルの状態異常の追加削除などの演出用情報
    public partial class SkillDirection
    {
        /// <summary>
        /// Returns true when role role_idx of this skill targets a whole group, and false when
        /// isValid fails, when the index is at or past the end of roles, or when the role entry is
        /// null. For example, a FRIEND_ALL role gives true. A SELECT role on a skill whose target
        /// is ENEMY_ALL gives true, and a SELECT role on an ENEMY_ONE skill gives false.
        /// </summary>
        public bool isAllTarget( int role_idx )
        {
            if (!isValid()) return false;

            if (role_idx >= role_csvdata.roles.Length) return false;
            SkillRoleCsvData.ROLE role = role_csvdata.roles[role_idx];
            if (role == null) return false;

            //スキルロールを参照しターゲットが全体になっているか
            switch( role.role_target )
            {
            // SELECT is the only role target that breaks instead of returning, so it hands the
            // decision to the skill-level target switch below.
            case SKILL_ROLE_TARGET.SELECT:
                break;
            case SKILL_ROLE_TARGET.SELF:
            case SKILL_ROLE_TARGET.TEAMBATTLE_FRIEND_ONE:
            case SKILL_ROLE_TARGET.TEAMBATTLE_ENEMY_ONE:
            case SKILL_ROLE_TARGET.PVP_FRIEND_ONE:
            case SKILL_ROLE_TARGET.PVP_ENEMY_ONE:
            case SKILL_ROLE_TARGET.SELF_INVOLVE_DEAD:
                return false;
            case SKILL_ROLE_TARGET.FRIEND_ALL:
            case SKILL_ROLE_TARGET.ENEMY_ALL:
            case SKILL_ROLE_TARGET.TEAMBATTLE_FRIEND_ALL:
            case SKILL_ROLE_TARGET.TEAMBATTLE_ENEMY_ALL:
            case SKILL_ROLE_TARGET.PVP_FRIEND_ALL:
            case SKILL_ROLE_TARGET.PVP_ENEMY_ALL:
            case SKILL_ROLE_TARGET.FRIEND_ALL_INVOLVE_DEAD:
            case SKILL_ROLE_TARGET.ENEMY_ALL_INVOLVE_DEAD:
            case SKILL_ROLE_TARGET.HAND_ALL:
                return true;
            // Any role target not listed here is treated as single-target.
            default:
                return false;
            }
            // Reached only when the role target is SELECT, because every other branch of the first
            // switch returns.
            switch( skill_csvdata.target )
            {
            case SKILL_TARGET.SELF:
            case SKILL_TARGET.USER_ONE:
            case SKILL_TARGET.ENEMY_ONE:
            case SKILL_TARGET.DEAD_ENEMY_ONE:
            case SKILL_TARGET.SELF_INVOLVE_DEAD:
            case SKILL_TARGET.USER_ONE_INVOLVE_DEAD:
            case SKILL_TARGET.ENEMY_ONE_INVOLVE_DEAD:
            case SKILL_TARGET.MERCENARY:
            case SKILL_TARGET.MILLIONAIRE:
            case SKILL_TARGET.THIEF:
            case SKILL_TARGET.SINGER:
            case SKILL_TARGET.HIGH_ATK_USER:
            case SKILL_TARGET.HIGH_INT_USER:
            case SKILL_TARGET.HIGH_DEF_USER:
            case SKILL_TARGET.HIGH_MDEF_USER:
            case SKILL_TARGET.PARENT:
            case SKILL_TARGET.HIGH_HP_ENEMY:
            case SKILL_TARGET.HIGH_DEF_ENEMY:
            case SKILL_TARGET.HIGH_MDEF_ENEMY:
            case SKILL_TARGET.LOW_HP_ENEMY:
            case SKILL_TARGET.LOW_DEF_ENEMY:
            case SKILL_TARGET.LOW_MDEF_ENEMY:
            case SKILL_TARGET.HAND_SELECT:
                return false;
            case SKILL_TARGET.USER_ALL:
            case SKILL_TARGET.ENEMY_ALL:
            case SKILL_TARGET.DEAD_ENEMY_ALL:
            case SKILL_TARGET.ALL:
            case SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
            case SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
            case SKILL_TARGET.HAND_ALL:
                return true;
            // Skill targets not listed in either group fall through to the final false.
            default:
                break;
            }
            return false;
        }

        // そのスキルのターゲット情報
        public class Target
        {
            /// <summary>
            /// Result command that this target entry belongs to.
            /// </summary>
            public BATTLE5_RESULT_CMD  res_cmd;
            /// <summary>
            /// Starts at -1 rather than 0, so an unset entry cannot be mistaken for the first role
            /// or a zero count.
            /// </summary>
            public int                 role_idx = -1;
            public int                 cnt = -1;
            //
            public int[] member_cnt = new int[12];
        }
    }
}

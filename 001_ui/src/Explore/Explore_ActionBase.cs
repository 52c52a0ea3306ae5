/*
 * Base class for explore stage actions. Its properties and helpers forward to the
 * Explore_StageAction and Explore_Camera singletons, plus the ExploreMgr and SoundMgr services.
 * When a target is missing they return a neutral value (None, null, 0, NONE or false) instead of
 * throwing, so subclasses can call them without their own null checks. Subclasses override the
 * empty Init, Exec, Exit and EventChangeAnimation hooks, and Awake, which the constructor calls.
 */
using System;
using UnityEngine;
using Explore;

namespace Explore
{
    public class Explore_ActionBase
    {
		// アニメーションブレーク目標速度.
		protected const float	break_change_sec = 0.3f;

        // シナリオパラメータ.
        public const string SCRIPT_LEADER_ID = "leader_id";
        public const string SCRIPT_LEADER_COMMENT = "leader_comment";
        public const string SCRIPT_EVENT_PREFAB = "event_prefab";
        public const string SCRIPT_EVENT_ANIM = "event_anim";
        public const string SCRIPT_EVENT_EFFECT = "event_effect";
        public const string SCRIPT_EVENT_ANCHER = "event_ancher";
        public const string SCRIPT_EVENT_VOICE = "event_voice";

        public Explore_ActionBase()
        {
            // Virtual call from the base constructor: a subclass's Awake override runs before the
            // subclass constructor body, so it must not depend on fields set there.
            Awake();
        }

        // ステージアクションの取得.
        protected EXPLORE_STAGE_ACTION NowAction
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.NowAction;
                }
                return EXPLORE_STAGE_ACTION.None;
            }
        }

        // プレイヤー動作アニメーション.
        protected AnimationRateControl WalkAnime
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.walk_anim_ctrl;
                }
                return null;
            }
        }

        // 探索イベント番号.
        protected int m_nEventSeq
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.event_seq;
                }
                return 0;
            }
            // With no stage instance, the setter silently drops the value and the getter reports
            // 0.
            set
            {
                if (Explore_StageAction.Instance != null)
                {
                    Explore_StageAction.Instance.event_seq = value;
                }
            }
        }

        // 探索イベント情報.
        public proto.ExploreEventInfo m_EventInfo
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.event_info;
                }
                return null;
            }
        }

        // 現在イベント発生タイプ.
        protected EXPLORE_EVENT_TYPE m_nNowEventType
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.now_event_type;
                }
                return EXPLORE_EVENT_TYPE.NONE;
            }
        }

        // 次イベント発生タイプ.
        protected EXPLORE_EVENT_TYPE m_nNextEventType
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.next_event_type;
                }
                return EXPLORE_EVENT_TYPE.NONE;
            }
        }

        // イベントUI参照.
        protected Explore_NPCMsgWindow m_NPCMsgWindow
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.m_NPCMsgWindow;
                }
                return null;
            }
        }

        // イベントUI参照.
        protected Explore_EventMark m_EventMark
        {
            get
            {
                if (Explore_StageAction.Instance != null)
                {
                    return Explore_StageAction.Instance.m_EventMark;
                }
                return null;
            }
        }

		/// <summary>
		/// 現在の再生レートを変更.
		/// </summary>
		/// <param name="now">Now.</param>
		/// <param name="target">Target.</param>
		/// <param name="call_back">Call back.</param>
		protected bool ChangeRate( float now, float target, Action call_back )
		{
			// Returns false and never calls call_back when there is no walk animation controller.
			if( WalkAnime == null ){
				return false;
			}

			WalkAnime.ChangeRate( now, target, call_back );
			return true;
		}

		/// <summary>
		/// ランダムアニメーションを任意に停止させます.
		/// </summary>
		/// <returns><c>true</c>, if rand anim was stopd, <c>false</c> otherwise.</returns>
		/// <param name="smooth">If set to <c>true</c> smooth.</param>
		protected bool stopRandAnim( bool smooth )
		{
			// Passes 0 as now, and either break_change_sec (0.3) or 0 as target, with no callback.
			return ChangeRate( 0f, smooth ? break_change_sec : 0f, null );
		}

        /// <summary>
        /// アクションの遷移.
        /// </summary>
        protected bool ChangeAction(EXPLORE_STAGE_ACTION type)
        {
            if (Explore_StageAction.Instance == null)
            {
                return false;
            }

            Explore_StageAction.Instance.ChangeAction(type);
            return true;
        }

        /// <summary>
        /// 探索イベント終了時のアクションを返す(二重再生禁止の為).
        /// </summary>
        protected virtual bool ChangeActionEventEnd()
        {
            // No next event means the stage moves to End; otherwise it returns to Run.
            if (m_nNextEventType == EXPLORE_EVENT_TYPE.NONE)
            {
                return ChangeAction(EXPLORE_STAGE_ACTION.End);
            }
            return ChangeAction(EXPLORE_STAGE_ACTION.Run);
        }

        /// <summary>
        /// プレイヤーアニメ取得.
        /// </summary>
        protected ModelCmnAnimData.ANIMATION_TYPE GetPlayerAnimation()
        {
            if (Explore_StageAction.Instance == null)
            {
                return ModelCmnAnimData.ANIMATION_TYPE.none;
            }

            return Explore_StageAction.Instance.GetPlayerAnimation();
        }

        /// <summary>
        /// プレイヤーアニメ再生.
        /// </summary>
        protected void ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE type, Action<bool> end_func, System.Action update_func, float speed = 0f)
        {
            if (Explore_StageAction.Instance == null)
            {
                // With no stage instance, end_func is still called, with false, so a caller
                // waiting on it is not left waiting.
                if (end_func != null)
                {
                    end_func(false);
                }
                return;
            }

            Explore_StageAction.Instance.ChangePlayerAnimation(type, end_func, update_func, speed);
        }

        /// <summary>
        /// プレイヤーアニメ停止.
        /// </summary>
        protected void StopPlayerAnimation()
        {
            if (Explore_StageAction.Instance != null)
            {
                Explore_StageAction.Instance.StopPlayerAnimation();
            }
        }

        /// <summary>
        /// カメラ演出取得.
        /// </summary>
        public EXPLORE_CAMERA_ANIM GetCameraAnimation()
        {
            if (Explore_Camera.Instance == null)
            {
                return EXPLORE_CAMERA_ANIM.none;
            }

            return Explore_Camera.Instance.now_anim;
        }

        /// <summary>
        /// カメラ演出再生.
        /// </summary>
        protected bool ChangeCameraAnimation(EXPLORE_CAMERA_ANIM type, System.Action action)
        {
            if (Explore_Camera.Instance == null)
            {
                return false;
            }

            // Returns whatever the camera reports, or false when there is no camera.
            return Explore_Camera.Instance.ChangeAnimation(type, action);
        }

        /// <summary>
        /// カメラ演出フェード(画面暗転)アクティブの有無.
        /// </summary>
        public bool SetActiveCameraFade(bool act)
        {
            if (Explore_Camera.Instance == null)
            {
                return false;
            }

            return Explore_Camera.Instance.SetActiveFade(act);
        }

        /// <summary>
        /// 報酬追加.
        /// </summary>
        protected bool AddReward(proto.RewardInfo reward)
        {
            var expMgr = ServiceLocator<ExploreMgr>.Instance;
            // False means no ExploreMgr, so the reward was not recorded.
            if (expMgr == null) return false;

            expMgr.AddReward(reward);
            return true;
        }

        /// <summary>
        /// IN/OUT演出アクティブの有無.
        /// </summary>
        protected void SetInOutActive(IN_OUT_TYPE type, bool act)
        {
            if (Explore_StageAction.Instance != null)
            {
                Explore_StageAction.Instance.SetInOutActive(type, act);
            }
        }

        /// <summary>
        /// IN/OUT演出再生.
        /// </summary>
        protected void ChangeInOut(IN_OUT_TYPE type, IN_OUT_ANIMATION anim)
        {
            if (Explore_StageAction.Instance != null)
            {
                Explore_StageAction.Instance.ChangeInOut(type, anim);
            }
        }

        /// <summary>
        /// シナリオ入力コールバック設定.
        /// </summary>
        protected bool SetInputCallback(System.Action callback)
        {
            if (Explore_StageAction.Instance == null)
            {
                return false;
            }

            // Assignment replaces any earlier scenario callback rather than adding to it; the same
            // holds for touch_callback below.
            Explore_StageAction.Instance.scenario_callback = callback;
            return true;
        }

        /// <summary>
        /// タップ時のコールバック設定.
        /// </summary>
        protected bool SetTouchCallback(System.Action callback)
        {
            if (Explore_StageAction.Instance == null)
            {
                return false;
            }

            Explore_StageAction.Instance.touch_callback = callback;
            return true;
        }

        /// <summary>
        /// SE再生.
        /// </summary>
        protected bool PlaySE(Sound.SE_ID id)
        {
            if (ServiceLocator<SoundMgr>.Instance == null)
            {
                return false;
            }

            // Treats a null return from playSE as a failure to play.
            if (ServiceLocator<SoundMgr>.Instance.playSE((int)id) == null)
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// ボイス再生(仮).
		/// </summary>
		/// <returns><c>true</c>, if voice was played, <c>false</c> otherwise.</returns>
		/// <param name="id">Identifier.</param>
		protected bool PlayVoice( int id )
		{
			// Reports success when onShotVoice returns a non-null result.
			return Sound.onShotVoice( id, 1f ) != null;
		}

        /// <summary>
        /// 初期化前.
        /// </summary>
        virtual protected void Awake() { }

        /// <summary>
        /// 初期化.
        /// </summary>
        virtual public void Init() { }
        /// <summary>
        /// 実行.
        /// </summary>
        virtual public void Exec() { }
        /// <summary>
        /// 終了.
        /// </summary>
        virtual public void Exit() { }
        /// <summary>
        /// アニメーション切替え.
        /// </summary>
        virtual public void EventChangeAnimation() { }
    };
};

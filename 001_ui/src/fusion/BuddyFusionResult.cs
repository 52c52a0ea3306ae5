/*
 * Plays the result screen after a buddy merge. initialize loads a touch screen and a buddy icon.
 * startEffect fills the status and skill displays from the before and after BuddyInfo, flags newly
 * released skills, and creates a StatusState that Update drives each frame. Taps move that state
 * from the status panel to the skill panel and then out, with a belt dialog in between when a
 * skill was newly released. When the state ends, the caller's state callback gets its type, and
 * the effect finishes either at once or through a belt dialog, depending on the return flag.
 */
using UnityEngine;
using System;
using ui.common;

namespace fusion
{
    public class BuddyFusionResult : TMonoBehaviourSingleton<BuddyFusionResult>
    {
        //-----クラス変数
        [SerializeField]
        private UIDesc uiDesc;


        //-----インスタンス変数
        private bool isBattlePluginInit = false;
        /// <summary>
        /// The running state. Update drives it each frame while it is non-null; _endEffect and
        /// OnDestroy dispose it and set it back to null.
        /// </summary>
        private IState currentState = null;
        /// <summary>
        /// Set by startEffect. When true, endEffect defers the finish to a belt dialog instead of
        /// ending at once.
        /// </summary>
        private bool isReturn = false;
        /// <summary>
        /// Stored by startEffect and called from onStateEnd with the ending state's type; OnDestroy
        /// clears both callbacks.
        /// </summary>
        private Action<StateType> onStateEndCallback = null;
        private Action onEffectEndCallback = null;


        //-------------------------------------------------------------------
        // public メンバ関数
        //-------------------------------------------------------------------

        /// <summary>
        /// 初期化
        /// </summary>
        public void initialize(Action init_end_callback)
        {
            // The background stays hidden until startEffect shows it, and _endEffect hides it
            // again.
            uiDesc.backGround.SetActive(false);

            // Counts outstanding async loads; the callback fires only when the last one reports
            // back. If both objects already exist, nothing is loaded and init_end_callback is
            // called directly.
            int init_count = 0;
            // Fixed before any load starts, so the direct call at the end depends only on what was
            // missing on entry, not on fields the load callbacks fill later.
            bool need_load = uiDesc.touchScreen == null || uiDesc.buddyIcon == null;

            if (uiDesc.touchScreen == null)
            {
                init_count++;
                // The touch screen is closed as soon as it loads; StatusState later sets its
                // Callback and shows it when it wants a tap.
                UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, gameObj =>
                {
                    // A failed load still reports back, but startEffect keeps returning early.
                    if (gameObj == null)
                    {
                        init_count--;
                        if (init_count <= 0 && init_end_callback != null) init_end_callback();
                        return;
                    }

                    uiDesc.touchScreen = gameObj.GetComponent<TouchScreen>();
                    uiDesc.touchScreen.close();

                    init_count--;
                    if (init_count <= 0 && init_end_callback != null) init_end_callback();
                }, this);
            }

            if (uiDesc.buddyIcon == null)
            {
                init_count++;
                UIMgr.create2DAsync("Buddy/Buddy10_00", uiDesc.buddyIconLink, gameObj =>
                {
                    if (gameObj == null)
                    {
                        init_count--;
                        if (init_count <= 0 && init_end_callback != null) init_end_callback();
                        return;
                    }

                    // The icon's colliders are disabled so it takes no taps, and the icon is kept
                    // inactive until STATUS_UI_IN activates it.
                    Collider[] colliders = gameObj.GetComponents<Collider>();
                    foreach (Collider colldier in colliders)
                    {
                        colldier.enabled = false; //タッチ無効
                    }

                    uiDesc.buddyIcon = gameObj.GetComponent<BuddyIcon10_00>();
                    uiDesc.buddyIcon.SetVisibleLockIcon(false);

                    gameObj.SetActive(false);

                    init_count--;
                    if (init_count <= 0 && init_end_callback != null) init_end_callback();
                }, this);
            }

            // Every UIAnchor below this object is pointed at the current UI camera. This runs
            // synchronously, before any of the loads above report back.
            UIAnchor[] allUIAnchors = GetComponentsInChildren<UIAnchor>();
            foreach (UIAnchor uiAnchor in allUIAnchors)
            {
                uiAnchor.uiCamera = UICamera.currentCamera;
            }

            if (!need_load && init_end_callback != null) init_end_callback();
        }

        /// <summary>
        /// データの設定と演出開始
        /// </summary>
        public void startEffect(proto.BuddyInfo before, proto.BuddyInfo after,bool isReturn, Action<BuddyFusionResult.StateType> onStateEndCallback, Action onEffectEndCallback)
        {
            //初期化できてない
            if (uiDesc.touchScreen == null || uiDesc.buddyIcon == null) return;

            // Both displays receive the before and after data so they can show the change; the
            // icon is given only the after data.
            uiDesc.buddyStatusDisp.SetBuddyInfo(before, after);
            uiDesc.buddySkillDisp.SetBuddyInfo(before, after);
            uiDesc.buddyIcon.setDataFromBuddyInfo(after);
            uiDesc.backGround.SetActive(true);

            this.onStateEndCallback = onStateEndCallback;
            this.onEffectEndCallback = onEffectEndCallback;
            this.isReturn = isReturn;

            // CSV data is looked up for both ids, but only the after data is used by the skill
            // loop below.
            BuddyCsvData afterBuddyData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(after.buddyid);
            BuddyCsvData beforeBuddyData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(before.buddyid);

            BuddyCsvData.SKILL[] afterSkillInfo = TSingleton<BuddyDataContainer>.instance.GetSkills(afterBuddyData);

            uiDesc.isSkillRelease = false;
            // A skill is releasable when the buddy's limit_count reaches the limit required for
            // index i, and it is new only when the level crossed its release_lv in this merge.
            // Example: release_lv 10, before.lv 8, after.lv 12 is new; before.lv 10, after.lv 12
            // is not. Skills that are not releasable leave their newImage entry unchanged.
            // newImage needs at least as many entries as there are skills.
            for (int i = 0; i < afterSkillInfo.Length; i++)
            {
                BuddyCsvData.SKILL curInfo = afterSkillInfo[i];

                int release_lv = curInfo.release_lv;
                int requirement_limit = TSingleton<BuddyDataContainer>.instance.GetMissingLimitCount(afterBuddyData, i);
                
                if (afterBuddyData.limit_count >= requirement_limit) //Releasable
                {
                    if (after.lv >= release_lv && before.lv < release_lv) //New
                    {
                        // isSkillRelease is reset before this loop, so it reflects only this
                        // merge.
                        uiDesc.isSkillRelease = true;
                        uiDesc.newImage[i].SetActive(true);
                    }
                    else //Not New
                    {
                        uiDesc.newImage[i].SetActive(false);
                    }
                }
            }

            // The state is created only after all data is in place, and the next Update plays it
            // from STATUS_UI_IN.
            currentState = new StatusState(uiDesc);
            currentState.onStateEndCallback += this.onStateEnd;
        }

        //-------------------------------------------------------------------
        // private メンバ関数
        //-------------------------------------------------------------------

        private void onStateEnd()
        {
            // The caller learns which state ended before the ending flow starts; StatusState
            // always reports FUSION.
            if (onStateEndCallback != null) onStateEndCallback(currentState.getStateType());

            endEffect();
        }

        private void _endEffect()
        {
            // Disposing and clearing the state stops Update from driving it. After that the
            // background is hidden and the caller is told the effect is over.
            currentState.Dispose();
            currentState = null;

            uiDesc.backGround.SetActive(false);

            if (onEffectEndCallback != null) onEffectEndCallback();
        }

        private void endEffect()
        {
            // Without the return flag the effect ends immediately. With it, a belt dialog with a
            // CARD_FUSION string opens at the centre anchor, and _endEffect is passed as the
            // dialog's callback, so the finish waits for the dialog to call it.
            if (!isReturn)
            {
                _endEffect();
            }
            else
            {
                DialogMgr dlgMgr = TSingleton<DialogMgr>.instance;
                string yes = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 3, 2);
                dlgMgr.openBeltDialog(yes, null, _endEffect, Global.getAnchor(Global.ANCHOR.C).transform);
            }
        }

        //-------------------------------------------------------------------
        // override メンバ関数
        //-------------------------------------------------------------------
        /// <summary>
        /// Awake関数
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // A BattlePluginMgr is created only when none exists. isBattlePluginInit records that
            // this screen made it, so OnDestroy releases only an instance this screen created.
            if (TSingleton<battle.BattlePluginMgr>.instanceNoCreate == null)
            {
                TSingleton<battle.BattlePluginMgr>.safeInstance.initialize(BATTLE5_MODE.TEAMBATTLE, true);
                isBattlePluginInit = true;
            }
        }

        /// <summary>
        /// Update関数
        /// </summary>
        protected void Update()
        {
            if (currentState == null) return;

            currentState.update();
        }

        /// <summary>
        /// OnDestroy関数
        /// </summary>
        protected override void OnDestroy()
        {
            if (isBattlePluginInit)
            {
                if (TSingleton<battle.BattlePluginMgr>.instance != null)
                {
                    TSingleton<battle.BattlePluginMgr>.instance.release();
                }

                isBattlePluginInit = false;
            }

            // A state still running at destruction is disposed here, and the stored callbacks are
            // cleared as well.
            if (currentState != null)
            {
                currentState.Dispose();
                currentState = null;
            }

            onStateEndCallback = null;
            onEffectEndCallback = null;

            base.OnDestroy();
        }

        //-------------------------------------------------------------------
        // public 列挙型
        //-------------------------------------------------------------------
        public enum PlayType
        {
            NONE,
            FAME,
            FUSION,
            SPHERE_FUSION,
            ALL
        }
        
        /// <summary>
        /// The value passed to onStateEndCallback.
        /// </summary>
        public enum StateType
        {
            NONE,
            FAME,
            FUSION,
            SPHERE_FUSION,
        }

        //-------------------------------------------------------------------
        // ステートクラス
        //-------------------------------------------------------------------
        private class IState : IDisposable
        {
            /// <summary>
            /// Shared with the owning screen; states read and drive the same UI objects through it.
            /// </summary>
            protected UIDesc uiDesc;

            public IState(UIDesc uiDesc)
            {
                this.uiDesc = uiDesc;
            }

            /// <summary>
            /// The owner subscribes onStateEnd here; a state raises it through sendStateEndEvent
            /// when it finishes.
            /// </summary>
            public event Action onStateEndCallback = null;

            /// <summary>
            /// The base versions do nothing and report NONE; subclasses override what they need.
            /// </summary>
            public virtual StateType getStateType()
            {
                return StateType.NONE;
            }

            public virtual void update()
            {

            }

            public virtual void onClick()
            {

            }

            public virtual void Dispose()
            {

            }

            protected void sendStateEndEvent()
            {
                if (onStateEndCallback != null) onStateEndCallback();
            }
        }

        /// <summary>
        /// Walks through the status panel, an optional skill-release dialog, the skill panel and
        /// the exit animations. update performs an entry step once and moves to a waiting step;
        /// onClick, wired to the touch screen, moves a waiting step on.
        /// </summary>
        private class StatusState : IState
        {
            public StatusState(UIDesc uiDesc) : base(uiDesc) { }

            private Step currentStep = Step.STATUS_UI_IN;
            /// <summary>
            /// STATUS, SKILL_RELEASE_OPEN, SKILL and END have no case in update, so the state idles
            /// in them until a tap or the dialog callback changes the step.
            /// </summary>
            private enum Step
            {
                STATUS_UI_IN = 0,
                STATUS,

                SKILL_RELEASE_START,
                SKILL_RELEASE_OPEN,
                SKILL_UI_IN,
                SKILL,
                UI_OUT,
                END
            }

            public override StateType getStateType()
            {
                return StateType.FUSION;
            }

            public override void update()
            {
                switch (currentStep)
                {
                    // Entry step. It activates the skill object and the buddy icon, plays the in
                    // animations, and routes touch screen taps to onClick.
                    case Step.STATUS_UI_IN:
                        uiDesc.skillObj.SetActive(true);

                        uiDesc.buddyIcon.gameObject.SetActive(true);
                        uiDesc.charaImageAnim.Play("FusionRe_Chr_In_00");

                        uiDesc.statusAnim.Play("FusionRe_Status_In_00");
                        uiDesc.touchScreen.Callback = onClick;
                        uiDesc.touchScreen.show();

                        currentStep = Step.STATUS;
                        break;
                    // Reached by a tap in STATUS. The status panel plays out and the skill panel
                    // plays in. With a newly released skill, the flow waits for the dialog;
                    // otherwise the touch screen is shown again for the tap that leaves SKILL.
                    case Step.SKILL_UI_IN:
                        uiDesc.skillObj.SetActive(false);
                        uiDesc.statusAnim.Play("FusionRe_Status_Out_00");
                        uiDesc.skillAnim.Play("FusionRe_Status_In_00");

                        if (uiDesc.isSkillRelease)
                        {
                            currentStep = Step.SKILL_RELEASE_START;
                        }
                        else
                        {
                            currentStep = Step.SKILL;
                            uiDesc.touchScreen.show();
                            uiDesc.touchScreen.Callback = onClick;
                        }

                        break;
                    case Step.SKILL_RELEASE_START:

                        // Polls each frame until the skill in-animation stops. The step moves to
                        // SKILL_RELEASE_OPEN first, so the dialog is opened only once.
                        if (!uiDesc.skillAnim.isPlaying)
                        {
                            currentStep = Step.SKILL_RELEASE_OPEN;

                            DialogMgr dlgMgr = TSingleton<DialogMgr>.instance;
                            string secondMsgStr = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 4, 1);
                            // When the dialog calls back, taps are routed to onClick again and the
                            // step becomes SKILL.
                            dlgMgr.openBeltDialog(secondMsgStr, null, () =>
                            {
                                uiDesc.touchScreen.show();
                                uiDesc.touchScreen.Callback = onClick;

                                currentStep = Step.SKILL;
                            }, null);
                        }

                        break;
                    case Step.UI_OUT:

                            // Reached by a tap in SKILL.
                            uiDesc.buddyIcon.gameObject.SetActive(false); //左側Buddyアイコン消去
                            
                            uiDesc.charaImageAnim.Play("FusionRe_Chr_Out_00");
                            uiDesc.skillAnim.Play("FusionRe_Status_Out_00");

                            // The event is sent before the step becomes END. onStateEnd, and
                            // possibly the whole ending, runs inside this call, and the owner may
                            // dispose this state before the assignment.
                            sendStateEndEvent();

                            currentStep = Step.END;

                        break;
                }
            }

            public override void onClick()
            {
                // Only taps in the two waiting steps, STATUS and SKILL, are acted on; taps in any
                // other step are ignored.
                switch (currentStep)
                {
                    case Step.STATUS:
                        currentStep = Step.SKILL_UI_IN;
                        break;
                    case Step.SKILL:
                        currentStep = Step.UI_OUT;
                        break;
                }
            }
        }

        //-------------------------------------------------------------------
        // クラス
        //-------------------------------------------------------------------
        [Serializable]
        private class UIDesc
        {

            [SerializeField]
            public ExpFusionResultBuddyStatusDisp buddyStatusDisp;
            [SerializeField]
            public ExpFusionResultBuddySkillDisp buddySkillDisp;
            [SerializeField]
            public Transform buddyIconLink;
            [SerializeField]
            public Animation charaImageAnim;
            [SerializeField]
            public Animation statusAnim;
            [SerializeField]
            public Animation skillAnim;
            [SerializeField]
            public GameObject skillObj;
            [SerializeField]
            public GameObject backGround;

            /// <summary>
            /// Filled by initialize's async loads rather than by serialization; startEffect checks
            /// both and returns if either is missing.
            /// </summary>
            public ui.common.TouchScreen touchScreen = null;
            public ui.common.BuddyIcon10_00 buddyIcon = null;

            /// <summary>
            /// Written by startEffect and read by StatusState to decide whether the skill-release
            /// dialog is shown.
            /// </summary>
            public bool isSkillRelease = false;

            /// <summary>
            /// Indexed by skill position, in the order GetSkills returns the skills.
            /// </summary>
            [SerializeField]
            public GameObject[] newImage;
        }
    };

}

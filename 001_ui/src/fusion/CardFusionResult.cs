/*
 * Plays the result screen after a card fusion. initialize loads a touch screen and a card icon.
 * startEffect fills the skill and status displays, loads the card picture and comment, and creates
 * the first state for the PlayType. Update drives that state each frame, and taps advance it.
 * FameMaxState shows a fame-complete effect with the card icon; StatusState shows the skill panel,
 * then the status panel, then plays out. With ALL, the fame state is followed by the status state.
 * The effect ends immediately, or through a belt dialog when is_return is set.
 */
using UnityEngine;
using System;
using ui.common;

namespace fusion
{
	public class CardFusionResult : TMonoBehaviourSingleton<CardFusionResult> 
	{
        //-----クラス変数
        [SerializeField]
        private UIDesc m_ui_desc;


        //-----インスタンス変数
        private bool m_is_battleplugin_init = false;
        /// <summary>
        /// Set in startEffect. onStateEnd reads it to decide whether a finished FAME state is
        /// followed by a StatusState.
        /// </summary>
        private PlayType m_play_type;

        /// <summary>
        /// The running state. Update drives it while non-null; onStateEnd may swap it, and
        /// _endEffect and OnDestroy dispose and clear it.
        /// </summary>
        private IState m_current_state = null;
        /// <summary>
        /// When true, endEffect defers the finish to a belt dialog.
        /// </summary>
        private bool m_is_return = false;

        private Action<StateType> m_on_state_end_callback = null;
        private Action m_on_effect_end_callback = null;


        //-------------------------------------------------------------------
        // public メンバ関数
        //-------------------------------------------------------------------

        /// <summary>
        /// 初期化
        /// </summary>
        public void initialize( Action init_end_callback )
        {
            // The background is hidden until startEffect shows it.
            m_ui_desc.m_background.SetActive(false);

            // Counts the loads still outstanding. Each successful load callback decrements it, and
            // the one that brings it to zero calls init_end_callback.
            int init_count = 0;

            if( m_ui_desc.m_touch_screen == null )
            {
                init_count++;
                UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, gameObj =>
                {
                    if( gameObj == null ) return;

                    m_ui_desc.m_touch_screen = gameObj.GetComponent<TouchScreen>();
                    m_ui_desc.m_touch_screen.close();

                    init_count--;
                    if( init_count <= 0 && init_end_callback != null ) init_end_callback();
                }, this );
            }

            if( m_ui_desc.m_card_icon == null )
            {
                init_count++;
                // The card icon is parented to m_fame_max_card_link. Its colliders are disabled so
                // it takes no taps, and it stays inactive until FameMaxState shows it.
                UIMgr.create2DAsync("Card/Card10_00", m_ui_desc.m_fame_max_card_link, gameObj => 
                {
                    if( gameObj == null ) return;

                    Collider[] colliders = gameObj.GetComponents<Collider>();
                    foreach(Collider colldier in colliders)
                    {
                        colldier.enabled = false; //タッチ無効
                    }
                    
                    m_ui_desc.m_card_icon = gameObj.GetComponent<CardIcon10_00>();
                    m_ui_desc.m_card_icon.setLockIconVisible( false );

                    gameObj.SetActive( false );

                    // init_end_callback is invoked here, before the CardImage renderer below is
                    // created.
                    init_count--;
                    if( init_count <= 0 && init_end_callback != null ) init_end_callback();

                    CardImage cardImage = null;
                    cardImage = gameObj.GetComponent<CardImage>();
                    // CreateRenderer is called only when the icon carries a CardImage component.
                    if( cardImage != null)
                    {
                        cardImage.CreateRenderer( null );
                    }
                }, this );
            }

            // Every UIAnchor below this object is pointed at the current UI camera, synchronously,
            // before the loads above report back.
            UIAnchor[] allUIAnchors = this.GetComponentsInChildren<UIAnchor>();
            foreach(UIAnchor uiAnchor in allUIAnchors)
            {
                uiAnchor.uiCamera = UICamera.currentCamera;
            }
        }
        
        /// <summary>
        /// データの設定と演出開始
        /// </summary>
        public void startEffect(PlayType play_type, proto.FusionResultCardInfo fusion_result_info, bool is_return, Action<StateType> on_state_end_callback, Action on_effect_end_callback )
		{
            //初期化できてない
            if(m_ui_desc.m_touch_screen == null || m_ui_desc.m_card_icon == null ) return;

            m_play_type = play_type;

            // Both displays receive the old and new card so they can show the difference.
            m_ui_desc.m_skill_disp.SetCardInfo( fusion_result_info.old_card, fusion_result_info.card );
            m_ui_desc.m_status_disp.SetBonusStatus( fusion_result_info.old_card, fusion_result_info.card );

            CardCsvData card_data = TSingleton<CardDataContainer>.instance.getCardCsvData(fusion_result_info.card.cardid);
            // The picture arrives asynchronously; m_chara_image keeps its current texture until
            // this callback assigns the new one.
            TextureMgr.loadCardIconAsync(card_data, 10, false, texture => 
            {
                m_ui_desc.m_chara_image.mainTexture = texture;
            }, this );

            // A card at or above lv_max gets the LEVEL_MAX comment, otherwise the LEVEL_UP
            // comment. For example, lv 50 with lv_max 50 gives LEVEL_MAX, and lv 49 gives
            // LEVEL_UP.
            if(fusion_result_info.card.lv >= fusion_result_info.card.lv_max)
            {
                m_ui_desc.m_chara_comment_lbl.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_MAX);
            }
            else
            {
                m_ui_desc.m_chara_comment_lbl.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_UP);
            }
            
            m_ui_desc.m_card_icon.setDataFromCardInfo( fusion_result_info.card );

            // The background is shown here and hidden again by _endEffect.
            m_ui_desc.m_background.SetActive(true);

            m_on_state_end_callback = on_state_end_callback;
            m_on_effect_end_callback = on_effect_end_callback;

            m_is_return = is_return;

            // FAME and ALL both start with the fame-complete state; FUSION goes straight to
            // StatusState.
            switch (m_play_type)
            {
                case PlayType.FAME:
                case PlayType.ALL:
                    m_current_state = new FameMaxState(m_ui_desc);
                    break;
                case PlayType.FUSION:
                    m_current_state = new StatusState(m_ui_desc);
                    break;
            }

            // onStateEnd is subscribed before the first Update runs the state.
            m_current_state.m_on_state_end_callback += this.onStateEnd;
        }

        //-------------------------------------------------------------------
        // private メンバ関数
        //-------------------------------------------------------------------

        private void onStateEnd()
        {
            // The caller hears about every finished state. Trace for ALL: FameMaxState ends and
            // the callback gets FAME, then a StatusState replaces it; that ends, the callback gets
            // FUSION, and endEffect runs. With FAME or FUSION alone, the single state's end goes
            // straight to endEffect.
            if (m_on_state_end_callback != null) m_on_state_end_callback(m_current_state.getStateType());

            switch (m_play_type)
            {
                case PlayType.ALL:
                    switch (m_current_state.getStateType())
                    {
                        case StateType.FAME:
                            // The fame state is disposed, which destroys its effect object, and is
                            // then replaced. The new state is subscribed so that its end comes
                            // back here.
                            m_current_state.Dispose();

                            m_current_state = new StatusState(m_ui_desc);
                            m_current_state.m_on_state_end_callback += this.onStateEnd;

                            break;
                        default:
                            endEffect();

                            break;
                    }
                    break;
                default:
                    endEffect();
                    break;
            }
        }

        private void _endEffect()
        {
            // Clearing the state stops Update from driving it. Then the background is hidden and
            // the caller is told the effect is over.
            m_current_state.Dispose();
            m_current_state = null;

            m_ui_desc.m_background.SetActive(false);

            if (m_on_effect_end_callback != null) m_on_effect_end_callback();
        }

        private void endEffect()
        {
            // Without the return flag the effect ends at once. Otherwise a belt dialog with a
            // CARD_FUSION string opens at the centre anchor with _endEffect as its callback, so
            // the finish waits for the dialog.
            if (!m_is_return)
            {
                _endEffect();
            }
            else
            {
                DialogMgr dlgMgr = TSingleton<DialogMgr>.instance;
                string yes = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 3, 0);
                dlgMgr.openBeltDialog(yes, null, _endEffect, Global.getAnchor( Global.ANCHOR.C ).transform);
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

            // A BattlePluginMgr is created only when none exists. m_is_battleplugin_init marks
            // that this screen made it, so OnDestroy releases only that instance.
            if (TSingleton<battle.BattlePluginMgr>.instanceNoCreate == null)
            {
                TSingleton<battle.BattlePluginMgr>.safeInstance.initialize( BATTLE5_MODE.TEAMBATTLE, true );
                m_is_battleplugin_init = true;
            }
        }

        /// <summary>
        /// Update関数
        /// </summary>
        protected void Update()
        {
            if (m_current_state == null) return;

            m_current_state.update();
        }

        /// <summary>
        /// OnDestroy関数
        /// </summary>
        protected override void OnDestroy()
        {
            if (m_is_battleplugin_init)
            {
                if (TSingleton<battle.BattlePluginMgr>.instance != null)
                {
                    TSingleton<battle.BattlePluginMgr>.instance.release();
                }

                m_is_battleplugin_init = false;
            }

            // A state still running at destruction is disposed, which for FameMaxState also
            // destroys its effect; the callbacks are cleared afterwards.
            if (m_current_state != null)
            {
                m_current_state.Dispose();
                m_current_state = null;
            }

            m_on_state_end_callback = null;
            m_on_effect_end_callback = null;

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
            ALL
        }
        
        /// <summary>
        /// FameMaxState reports FAME and StatusState reports FUSION; onStateEnd switches on these
        /// values.
        /// </summary>
        public enum StateType
        {
            NONE,
            FAME,
            FUSION,
        }

        //-------------------------------------------------------------------
        // ステートクラス
        //-------------------------------------------------------------------
        private class IState : IDisposable
        {
            protected UIDesc m_ui_desc;

            public IState(UIDesc ui_desc)
            {
                m_ui_desc = ui_desc;
            }

            /// <summary>
            /// Raised through sendStateEndEvent; the owner subscribes onStateEnd to it for each
            /// state it creates.
            /// </summary>
            public event Action m_on_state_end_callback = null;

            /// <summary>
            /// The base versions do nothing and report NONE; subclasses override the members they
            /// use.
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
                if (m_on_state_end_callback != null) m_on_state_end_callback();
            }
        }

        /// <summary>
        /// SKILL, STATUS and END have no case in update, so the state waits in them; a tap in SKILL
        /// or STATUS moves it to the next entry step.
        /// </summary>
        private class StatusState : IState
        {
            public StatusState(UIDesc ui_desc) : base(ui_desc) { }

            /// <summary>
            /// Starts at SKILL_UI_IN, so the order on screen is skill panel, status panel, then
            /// out.
            /// </summary>
            private Step m_current_step = Step.SKILL_UI_IN;
            private enum Step
            {
                SKILL_UI_IN = 0,
                SKILL,
                STATUS_UI_IN,
                STATUS,
                UI_OUT,
                END
            }

            public override StateType getStateType()
            {
                return StateType.FUSION;
            }

            public override void update()
            {
                switch (m_current_step)
                {
                    // Entry step. It activates the skill object and the card picture, plays the in
                    // animations for picture, comment and skill panel, and routes taps to onClick.
                    case Step.SKILL_UI_IN:
                        m_ui_desc.m_skill_obj.SetActive(true);

                        m_ui_desc.m_chara_image.gameObject.SetActive(true);
                        m_ui_desc.m_chara_image_anim.Play("FusionRe_Chr_In_00");
                        m_ui_desc.m_chara_comment_anim.Play("FusionRe_ChrWindow_In_00");
                        m_ui_desc.m_skill_anim.Play("FusionRe_Status_In_00");

                        m_ui_desc.m_touch_screen.Callback = onClick;
                        m_ui_desc.m_touch_screen.show();

                        m_current_step = Step.SKILL;
                        break;
                    // Reached by a tap in SKILL. It hides the skill object, plays the status panel
                    // in, and shows the touch screen for the tap that leaves STATUS.
                    case Step.STATUS_UI_IN:
                        m_ui_desc.m_skill_obj.SetActive(false);
                        m_ui_desc.m_status_anim.Play("FusionRe_Status_In_00");

                        m_ui_desc.m_touch_screen.Callback = onClick;
                        m_ui_desc.m_touch_screen.show();

                        m_current_step = Step.STATUS;
                        break;
                    // Reached by a tap in STATUS. The card picture is hidden and the comment,
                    // skill and status panels play out.
                    case Step.UI_OUT:
                            m_ui_desc.m_chara_image.gameObject.SetActive( false ); //カード絵消去
                            m_ui_desc.m_chara_comment_anim.Play("FusionRe_ChrWindow_Out_00");
                            m_ui_desc.m_skill_anim.Play("FusionRe_Status_Out_00");
                            m_ui_desc.m_status_anim.Play("FusionRe_Status_Out_00");

                            // The end event fires before the step becomes END; the owner may
                            // replace or dispose this state during the call.
                            sendStateEndEvent();

                            m_current_step = Step.END;

                        break;
                }
            }

            public override void onClick()
            {
                // Only taps in SKILL and STATUS are acted on; taps in any other step are ignored.
                switch (m_current_step)
                {
                    case Step.SKILL:
                        m_current_step = Step.STATUS_UI_IN;
                        break;
                    case Step.STATUS:
                        m_current_step = Step.UI_OUT;
                        break;
                }
            }
        }

        /// <summary>
        /// Shows a fame-complete effect and the card icon, waits in WAIT for a tap, then removes
        /// both and reports FAME.
        /// </summary>
        private class FameMaxState : IState
        {
            public FameMaxState(UIDesc ui_desc) : base(ui_desc) { }

            /// <summary>
            /// Filled by the async effect load callback, so it stays null until that callback runs.
            /// </summary>
            private GameObject m_fame_max_fx;

            private Step m_current_step = Step.UI_IN;
            private enum Step
            {
                UI_IN,
                WAIT,
                END,
                DONE
            }

            public override StateType getStateType()
            {
                return StateType.FAME;
            }

            public override void update()
            {
                switch (m_current_step)
                {
                    case Step.UI_IN:                    
                        // The effect is requested once. In the same frame, the icon is shown and
                        // taps are routed to onClick.
                        TSingleton<EffectMgr>.safeInstance.create2DAsync("ef_Cmn_FameComplete00", Global.ANCHOR.C, Global.LAYER.N, 0.0f, fx => { m_fame_max_fx = fx; });

                        m_ui_desc.m_touch_screen.Callback = onClick;
                        m_ui_desc.m_card_icon.gameObject.SetActive(true);
                        m_ui_desc.m_touch_screen.show();

                        m_current_step = Step.WAIT;
                        break;
                    case Step.WAIT:

                        break;
                    // END moves on to DONE, so this case runs only once.
                    case Step.END:
                        // The effect and the icon are removed. The step is set to DONE before the
                        // event, because the handler may dispose and replace this state during the
                        // call.
                        GameObject.Destroy(m_fame_max_fx);
                        m_ui_desc.m_card_icon.gameObject.SetActive(false);

                        m_current_step = Step.DONE;
                        sendStateEndEvent();
                        break;
                }
            }

            public override void onClick()
            {
                switch (m_current_step)
                {
                    // Only a tap in WAIT is accepted; it moves the state to END for the next
                    // Update.
                    case Step.WAIT:
                        m_current_step = Step.END;
                        break;
                }
            }

            public override void Dispose()
            {
                // The effect is also destroyed on Dispose, which covers a state discarded before
                // reaching END, for example when the screen is destroyed during WAIT.
                GameObject.Destroy(m_fame_max_fx);

                base.Dispose();
            }
        }

        //-------------------------------------------------------------------
        // クラス
        //-------------------------------------------------------------------
        [Serializable]
        private class UIDesc
        {

            [SerializeField]
            public ExpFusionResultStatusBonusDisp m_status_disp;
            [SerializeField]
            public ExpFusionResultStatusDisp m_skill_disp;
            [SerializeField]
            public UITexture m_chara_image;
            [SerializeField]
            public Animation m_chara_image_anim;
            [SerializeField]
            public UILabel m_chara_comment_lbl;
            [SerializeField]
            public Animation m_chara_comment_anim;
            [SerializeField]
            public Animation m_skill_anim;
            [SerializeField]
            public Animation m_status_anim;
            [SerializeField]
            public GameObject m_skill_obj;
            [SerializeField]
            public Transform m_fame_max_card_link;
            [SerializeField]
            public GameObject m_background;

            /// <summary>
            /// Filled by initialize's async loads rather than by serialization; startEffect returns
            /// early if either is still null.
            /// </summary>
            public ui.common.TouchScreen m_touch_screen = null;
            public ui.common.CardIcon10_00 m_card_icon = null;
        }
    };

}

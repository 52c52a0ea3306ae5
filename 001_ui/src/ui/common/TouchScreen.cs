/*
 * Full-screen tap catcher that plays an In animation when shown, waits for a press, runs a
 * one-shot callback, then plays Out before hiding or destroying itself. Update dispatches to the
 * handler for the current state: In and Out wait for the Animation to stop, Show polls the input
 * manager, Hide waits for the touch flag. That flag, set by show, close and isTouchEnable, drives
 * the transitions, and the object destroys itself when the scene manager's
 * rendition_s_start_callback fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
	public class TouchScreen : INSMonoBehaviour
	{
        private enum UPDATE_TYPE
        {
            Hide,

            In,

            Show,

            Out,

            /// <summary>
            /// State between Awake and Start; it has no handler, so Update does nothing until Start
            /// sets Hide.
            /// </summary>
            None
        }

        private enum ANIMATION_TYPE
        {
            In,

            Out
        }

        private Dictionary<UPDATE_TYPE, Action> updateFunctions = new Dictionary<UPDATE_TYPE, Action>();

        private UPDATE_TYPE update_type;

        /// <summary>
        /// Maps In and Out to the first clip whose name contains that word, filled by
        /// TouchScreenAnimation.
        /// </summary>
        private Dictionary<ANIMATION_TYPE, string> animationList = new Dictionary<ANIMATION_TYPE, string>();

        [SerializeField] private GameObject m_touch_screen_ui;

        public GameObject TouchScreenUi
        {
            get{ return m_touch_screen_ui; }
        }

        private bool m_is_touch_screen = false;
        public bool IsTouchScreen
        {
            get{ return m_is_touch_screen; }
        }

        // Whether a tap is taken; show() turns it on and close() off.
        public bool isTouchEnable
        {
            get{ return m_is_touch_screen; }
            set{ m_is_touch_screen = value; }
        }

        private Animation m_touch_screen_anim;
        public Animation TouchScreenAnimation
        {
            get
            {
                // The search repeats on every access while no Animation has been found.
                if ( m_touch_screen_anim == null && (gameObject != null) )
                {
                    m_touch_screen_anim = GetComponent<Animation>();
                    if ( m_touch_screen_anim != null )
                    {
                        foreach ( AnimationState state in m_touch_screen_anim )
                        {
                            for ( ANIMATION_TYPE type = ANIMATION_TYPE.In; type <= ANIMATION_TYPE.Out; type++ )
                            {
                                // A clip whose name contains both words is registered for both;
                                // for each type the first enumerated match wins.
                                if ( state.name.Contains( type.ToString() ) && !animationList.ContainsKey( type ) )
                                {
                                    animationList.Add( type, state.name );
                                }
                            }
                        }
                    }
                }

                return m_touch_screen_anim;
            }
        }

        private bool m_is_auto_delete = false;
        public bool IsAutoDelete
        {
            get{ return m_is_auto_delete; }
            set{ m_is_auto_delete = value; }
        }

        private bool m_notify_close = false;
        public bool NotifyClose
        {
            get{ return m_notify_close; }
            set{ m_notify_close = value; }
        }

        //!閉じるアニメーション中か
        public bool Closing
        {
            get{ return update_type == UPDATE_TYPE.Out; }
        }

        // The touch effect and hiding choices the result screens set; this screen reads none of them.
        public bool isShowFx = true;
        public bool isEffect { get { return isShowFx; } set { isShowFx = value; } }
        public bool isLoopEffect { get { return isShowFx; } set { isShowFx = value; } }
        public bool is_disp_off_child_when_hidden = true;

        private Action m_callback = null;
        public Action Callback
        {
            get{ return m_callback; }
            set{ m_callback = value; }
        }

        void Awake()
        {
            //Add Function
            updateFunctions.Add( UPDATE_TYPE.Hide, UpdateHide );
            updateFunctions.Add( UPDATE_TYPE.In, UpdateIn );
            updateFunctions.Add( UPDATE_TYPE.Show, UpdateShow );
            updateFunctions.Add( UPDATE_TYPE.Out, UpdateOut );
            update_type = UPDATE_TYPE.None;

            // Subscribed here and removed in OnDestroy, so the singleton holds no delegate to a
            // destroyed object.
            TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback += OnSceneChange;

            // With NotifyClose off, a tap leaves the screen in Show with the flag off; show then
            // returns early and only close moves on.
            NotifyClose = true;
            Callback = null;
        }
        void Start()
        {
            if ( TouchScreenUi != null )
            {
                TouchScreenUi.SetActive(false);
            }

            // Starting in Hide lets a show made before Start still work, since UpdateHide sees the
            // flag and replays In.
            ChangeUpdate( UPDATE_TYPE.Hide );
        }
        void Update()
        {
            //Animation Update
            if ( updateFunctions.ContainsKey( update_type ) )
            {
                updateFunctions[update_type]();
            }
        }

        protected override void OnDestroy()
        {
            TSingleton<scene.SimpleSceneMgr>.instance.rendition_s_start_callback -= OnSceneChange;

            base.OnDestroy();
        }

        //!表示する
        public void show()
        {
            //表示かアニメ中なら再表示しない
            if ( update_type == UPDATE_TYPE.Show ) return;

            m_is_touch_screen = true;
            if ( TouchScreenUi != null )
            {
                TouchScreenUi.SetActive( true );
            }

            ChangeAnimation( ANIMATION_TYPE.In );
            ChangeUpdate( UPDATE_TYPE.In );
        }
        //!非表示
        public void close()
        {
            if ( update_type == UPDATE_TYPE.Hide ) return;

            m_is_touch_screen = false;
            ChangeAnimation( ANIMATION_TYPE.Out );
            ChangeUpdate( UPDATE_TYPE.Out );
        }


        //!非表示
        private void UpdateHide()
        {
            // Setting isTouchEnable true while hidden opens the screen like show, on the next
            // Update.
            if ( !IsTouchScreen ) return;

            if ( TouchScreenUi != null )
            {
                TouchScreenUi.SetActive(true);
            }

            ChangeAnimation( ANIMATION_TYPE.In );
            ChangeUpdate( UPDATE_TYPE.In );
        }
        //!イン
        private void UpdateIn()
        {
            // With no Animation component the state advances on the next Update.
            if ( TouchScreenAnimation != null && TouchScreenAnimation.isPlaying == true ) return;

            ChangeUpdate( UPDATE_TYPE.Show );
        }
        //!表示
        private void UpdateShow()
        {
            if ( !IsTouchScreen ) return;

            //必ずUI処理の最後に処理する
            //表示中にまだUIへの処理を行なえるようにする
            if ( TSingleton<InputMgr>.instance.isPress() )
            {
                m_is_touch_screen = false;

                if ( Callback != null )
                {
                    // Callback is copied and cleared before it runs, so it fires once per tap; a
                    // Callback set inside it stays for the next tap.
                    Action callback = Callback;
                    Callback = null;
                    callback();
                }

                if ( NotifyClose )
                {
                    ChangeAnimation( ANIMATION_TYPE.Out );
                    ChangeUpdate( UPDATE_TYPE.Out );
                }
            }
        }
        //!アウト
        private void UpdateOut()
        {
            if ( TouchScreenAnimation != null && TouchScreenAnimation.isPlaying == true ) return;

            // Afterwards the screen hides and returns to Hide, ready for the next show, or
            // destroys itself when IsAutoDelete is set.
            if ( !IsAutoDelete )
            {
                if ( TouchScreenUi != null )
                {
                    TouchScreenUi.SetActive(false);
                }
                ChangeUpdate( UPDATE_TYPE.Hide );
            }
            else
            {
                Destroy( gameObject );
            }
        }

        //!更新処理変更
        private void ChangeUpdate( UPDATE_TYPE type )
        {
            if ( update_type == type ) return;

            update_type = type;
        }

        //!アニメ変更
        private bool ChangeAnimation( ANIMATION_TYPE type )
        {
            // Returns false without playing when the Animation, mapped name or clip is absent;
            // callers change state regardless.
            if ( TouchScreenAnimation == null ) return false;

            if ( !animationList.ContainsKey(type) ) return false;

            if ( m_touch_screen_anim.GetClip( animationList[type] ) == null ) return false;

            m_touch_screen_anim.Play( animationList[type] );

            return true;
        }

        private void OnSceneChange()
        {
            Destroy( gameObject );
        }

    }
}

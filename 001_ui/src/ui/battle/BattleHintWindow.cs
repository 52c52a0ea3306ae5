/*
 * A hint window that shows a converted message along with a character and face icon. When it is
 * opened as a first open, it can be set to close by itself after two real-time seconds and then
 * raise endedConstantTimeDisplayFunc. setIconID loads the icon textures asynchronously, skips
 * reloading ids that have not changed, and ignores any change while the window is open.
 */
using System;
using ui.cmn;
using UnityEngine;

namespace ui.battle
{
    public class BattleHintWindow : CmnWindowBase
    {
        /// <summary>
        /// This is raised once each time a timed display closes the window in Update; it is not
        /// raised by ForceClose.
        /// </summary>
        public event Action endedConstantTimeDisplayFunc = () => { };

        [SerializeField] private UILabel m_msg_lbl = null;
        [SerializeField] private GameObject m_icon_obj = null;
        [SerializeField] private UITexture m_char_icon = null;
        [SerializeField] private UITexture m_face_icon = null;
        /// <summary>
        /// Both ids start at -1, so the first valid pair always triggers a load.
        /// </summary>
        private int m_char_id = -1;
        private int m_face_id = -1;

        private const float OPEN_HINT_TIME = 2.0f;

        private bool m_is_constant_time = false;

        private bool isFirstOpen = false;
        private float startTime = 0.0f;

        /// <summary>
        /// Despite the name, this is true whenever the window is open, whether or not a timed
        /// display is running.
        /// </summary>
        public bool isConstantTimeDisplay { get { return isOpened; } }

        // The close animation is still playing.
        public bool isClose { get { return !isOpened && GetComponent<Animation>() != null && GetComponent<Animation>().IsPlaying(OutAnimationName()); } }

        protected override void OnDestroy()
        {
            if (m_char_icon != null)
            {
                Destroy(m_char_icon);
                m_char_icon = null;
            }

            if (m_face_icon != null)
            {
                Destroy(m_face_icon);
                m_face_icon = null;
            }

            endedConstantTimeDisplayFunc = null;

            base.OnDestroy();
        }

        public override string InAnimationName()
        {
            return "Battle_NaviWindow_In02_00";
        }

        public override string OutAnimationName()
        {
            return "Battle_NaviWindow_Out02_00";
        }

        protected override bool DoInitialize()
        {
            isBackButtonAutoClose = false;
            return true;
        }

        protected override void OnClosed()
        {
            ScreenEffectMgr.instance.clearCreateWall();
        }

        public void Open(bool is_first_open)
        {
            // The flag is stored before Open so that a later call to constantTimeDisplay can check
            // it.
            isFirstOpen = is_first_open;
            Open();
        }

        protected virtual void Update()
        {
            if (m_is_constant_time)
            {
                //2秒未満は処理を実行しない
                if (Time.realtimeSinceStartup - startTime < OPEN_HINT_TIME)
                {
                    return;
                }

                //2秒たったら閉じる
                Close();
                endedConstantTimeDisplayFunc();
                m_is_constant_time = false;
                // Clearing isFirstOpen means another timed display needs a new Open(true).
                isFirstOpen = false;
            }
        }

        // 強制的に閉じる
        public void ForceClose()
        {
            m_is_constant_time = false;
            isFirstOpen = false;

            Close();
        }

        /// <summary>
        /// 画面に2秒間一定時間だけ表示する
        /// </summary>
        public void constantTimeDisplay()
        {
            // Calls are ignored while a timer is already running and unless the window was opened
            // as a first open.
            if (m_is_constant_time || !isFirstOpen)
            {
                return;
            }

            startTime = Time.realtimeSinceStartup;
            m_is_constant_time = true;
        }

        public void setIconID(int char_id, int face_id)
        {
            if (isOpened)
            {
                return;
            }

            // A negative id hides the icon object; the cached ids are left as they were.
            bool is_active = (char_id >= 0 && face_id >= 0);
            m_icon_obj.SetActive(is_active);
            if (!is_active || (char_id == m_char_id && face_id == m_face_id))
            {
                //値が変わってないならなにもしない(テクスチャの無駄な読み込みをしない)
                return;
            }

            // Each InitWait here is matched by the InitWaitEnd in whichever load callback finishes
            // last.
            InitWait();
            m_face_id = face_id;
            // When only the face id changes, just the face texture is loaded and the character
            // texture is kept.
            if (char_id == m_char_id)
            {
                //キャラ変わってないなら差分だけ変える
                TextureMgr.loadCharIconAsync(
                    71, 40,
                    m_char_id, 0, m_face_id,
                    (tex) =>
                    {
                        m_face_icon.mainTexture = tex;
                        InitWaitEnd();
                    },
                    this
                );
            }
            else
            {
                //両方を読み込む
                m_char_id = char_id;
                // For a new character, the face-0 texture is loaded first and then the requested
                // face. Both are assigned together inside the inner callback, so the two images
                // change in the same frame.
                TextureMgr.loadCharIconAsync(
                    71, 40,
                    m_char_id, 0, 0,	//一応通常面で読み込み
                    (chr_texture) =>
                    {
                        TextureMgr.loadCharIconAsync(
                            71, 40,
                            m_char_id, 0, m_face_id,
                            (face_texture) =>
                            {
                                m_char_icon.mainTexture = chr_texture;
                                m_face_icon.mainTexture = face_texture;
                                InitWaitEnd();
                            },
                            this
                        );
                    }, this
                );
            }
        }

        public void setMessage(string message)
        {
            // The message text passes through StrTable.convTag before it is shown.
            m_msg_lbl.text = StrTable.convTag(message);
        }
    }
}

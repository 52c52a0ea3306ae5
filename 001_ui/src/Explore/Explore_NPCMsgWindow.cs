/*
 * Shows an NPC's portrait, name and message in a window on the explore screen. setMessage gives
 * the text to the base message window and opens it only after the portrait texture has loaded.
 * _updateIdle fires a one-shot message-end callback once the text is fully shown and then either
 * the voice has finished or a delay has passed. EndCallback moves through Talk, Wait and Close
 * states one step per call, and _close_fin calls back into it so the last step runs after the
 * close animation.
 */
namespace Explore
{
    public class Explore_NPCMsgWindow : ui.common.MessageWindowBase
    {
        /// <summary>
        /// Seconds the fully shown text stays up before the message-end callback fires, used only
        /// when the message has no voice.
        /// </summary>
        const float c_end_delay = 1.0f;
        [UnityEngine.SerializeField]
        UITexture m_chr_img;

        /// <summary>
        /// While true, _updateIdle holds back the message-end callback; _close_fin sets it back to
        /// false.
        /// </summary>
        private bool m_Wait = false;
        /// <summary>
        /// Grows only while the text is fully shown, and is reset only when the message-end
        /// callback actually fires.
        /// </summary>
        private float m_TimeCount = 0f;
        private System.Action m_MessageEnd_callback = null;
        private System.Action m_Close_callback = null;
        private System.Func<bool> m_TalkEnd_callback = null;

        enum UPDATE_TYPE
        {
            Talk,
            Wait,
            Close,
            None,
        }

        /// <summary>
        /// Chooses what the next EndCallback call does; ChangeUpdate is its only writer.
        /// </summary>
        private UPDATE_TYPE m_update_type = UPDATE_TYPE.None;
        private System.Action m_End_callback = null;

        public void setMessage(string chr_img, string name, int str_id, string str)
        {
            // The text is set first, but open() runs only in the load callback, so the window
            // stays hidden until the texture arrives.
            this.setMsg(str, str_id, name);
            TextureMgr.loadAsync(chr_img, (tex) => {
                m_chr_img.mainTexture = tex;
                this.open();
            }, this);
        }

        public void SetMessageCallback(System.Action callback)
        {
            m_MessageEnd_callback = callback;
        }

        public void SetCloseCallback(System.Action callback)
        {
            m_Close_callback = callback;
        }

        public void SetTalkEndCallback(System.Func<bool> callback)
        {
            m_TalkEnd_callback = callback;
        }

        public void SetWait(bool is_wait)
        {
            m_Wait = is_wait;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        struct StrInfo
        {
            public int main;
            public int sub;
            public int str;

            public StrInfo(int _main, int _sub, int _str)
            {
                main = _main;
                sub = _sub;
                str = _str;
            }

            public string GetComment()
            {
                return StrTable.getString(main, sub, str);
            }
        }

        struct NpcCommentInfo
        {
            public string chr_img;
            public string name;
            public StrInfo str_info;

            public NpcCommentInfo(string _chr_img, string _name, StrInfo _str_info)
            {
                chr_img = _chr_img;
                name = _name;
                str_info = _str_info;
            }

            public string Comment
            {
                get
                {
                    return str_info.GetComment();
                }
            }
        }

        void ChangeUpdate(UPDATE_TYPE type)
        {
            if (m_update_type != type)
            {
                m_update_type = type;
            }
        }

        /// <summary>
        /// Each callback is cleared after it runs, so it fires at most once per registration.
        /// </summary>
        protected void EndCallback()
        {
            switch (m_update_type)
            {
                case UPDATE_TYPE.Talk:
                    if(m_TalkEnd_callback != null)
                    {
                        m_TalkEnd_callback();
                        m_TalkEnd_callback = null;
                    }
                    ChangeUpdate(UPDATE_TYPE.Wait);
                    // If the stage action exists, the next step waits until it invokes
                    // m_EncountCallback; otherwise the call recurses at once into the Wait step
                    // and starts closing in the same call.
                    Explore_StageAction sa = TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance;
                    if (sa != null)
                    {
                        sa.m_EncountCallback = EndCallback;//探索画面のループが動いていないとEncountCallbackが再生されないので
                    }
                    else
                    {
                        EndCallback();
                    }
                    break;
                case UPDATE_TYPE.Wait:
                    ChangeUpdate(UPDATE_TYPE.Close);
                    // Registers itself so _close_fin re-enters here in the Close state once the
                    // out animation ends.
                    SetCloseCallback(EndCallback);
                    close();
                    break;
                case UPDATE_TYPE.Close:
                    if(m_End_callback != null)
                    {
                        m_End_callback();
                        m_End_callback = null;
                    }
                    // Hides the whole GameObject after the end callback, finishing the sequence.
                    SetActive(false);
                    break;
            }
        }


        protected override string getOpenAnimName()
        {
            return "Explore_ChrWin_In_00";
        }

        protected override string getCloseAnimName()
        {
            return "Explore_ChrWin_Out_00";
        }

        protected override void _close_fin()
        {
            // The wait flag is reset before the close callback runs, so a callback that reopens
            // the window starts without a wait.
            base._close_fin();
            m_Wait = false;
            if (m_Close_callback != null)
            {
                m_Close_callback();
                m_Close_callback = null;
            }
        }

        protected override void _updateIdle()
        {
            this._put();
            //コールバック
            if (this.isMsgDispEnd())
            {
                m_TimeCount += UnityEngine.Time.deltaTime;
                if (m_Wait == false)
                {
                    // With a voice, the callback waits for the voice to end and ignores the timer.
                    if (m_msg.voice_id > 0)
                    {
                        if (isMsgVoiceEnd() == false)
                        {
                            return;
                        }
                    }
                    else if(m_TimeCount > c_end_delay)
                    {
                    }
                    else
                    {
                        return;
                    }
                    if (m_MessageEnd_callback != null)
                    {
                        m_MessageEnd_callback();
                        m_MessageEnd_callback = null;
                        m_TimeCount = 0;
                    }
                }
            }

            return;
        }
    }
}

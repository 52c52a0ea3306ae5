/*
 * Plays a level-up banner showing the new level, BP and friend limits with their gains, plus a
 * navi comment and voice. It runs as a step machine driven by Update. initialize fills the labels
 * and loads a touch screen, and play() lets the in animation start. The banner then waits for the
 * touch screen to be released, plays its out animation and deactivates itself. Callers poll isPlay
 * and isPlayEnd to follow it. If the levels are equal, or the touch screen cannot be created, the
 * banner ends without playing.
 */
using System;
using UnityEngine;
using ui.common;

namespace ui.cmn
{
    public class CmnLevelUp : INSMonoBehaviour
    {
        /// <summary>
        /// NONE means not initialized, INIT is waiting for the touch screen, and INIT_END is ready
        /// and waiting for play(). IN, WAIT and OUT cover the animations and the wait for input,
        /// and END means finished.
        /// </summary>
        private enum STEP {
            NONE = 0,
            INIT,
            INIT_END,
            IN,
            WAIT,
            OUT,
            END,
        }

        private const string UI_IN00_ANIM_NAME = "Cmn_LevelUp_In_00";
        private const string UI_OUT00_ANIM_NAME = "Cmn_LevelUp_Out_00";

        [SerializeField]
        private NaviImage m_navi_img;
        [SerializeField]
        private UILabel m_comment_lbl;
        [SerializeField]
        private UILabel m_lv_num_lbl;
        [SerializeField]
        private UILabel m_lv_upnum_lbl;
        [SerializeField]
        private UILabel m_bp_num_lbl;
        [SerializeField]
        private UILabel m_bp_upnum_lbl;
        [SerializeField]
        private UILabel m_friend_num_lbl;
        [SerializeField]
        private UILabel m_friend_upnum_lbl;

        private STEP m_step;
        private bool m_is_play_start;
        private TouchScreen m_touch_screen;

        private void Update() {
            switch (m_step) {
            // Playback starts on the first frame where loading has finished and play() has been
            // called, in either order.
            case STEP.INIT_END:
                if (m_is_play_start) {
                    playIn();
                }
                break;
            case STEP.IN:
                if (isAnimEnd()) {
                    if (m_navi_img.data != null) {
                        Sound.onShotVoice(m_navi_img.data.GetCommentVoiceID(NaviCommentCsvData.COMMENT_TYPE.LV_UP), 1.0f);
                    }

                    m_touch_screen.show();
                    m_step = STEP.WAIT;
                }
                break;
            case STEP.WAIT:
                // Once the touch screen stops reporting IsTouchScreen, the out animation starts.
                if (!m_touch_screen.IsTouchScreen) {
                    playOut();
                }
                break;
            case STEP.OUT:
                if (isAnimEnd()) {
                    gameObject.SetActive(false);
                    m_step = STEP.END;
                }
                break;
            }
        }

        protected override void OnDestroy() {
            if (m_touch_screen != null) {
                Destroy(m_touch_screen.gameObject);
                m_touch_screen = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// The first UserInfo supplies the current values and the second the previous ones; the HP
        /// arguments are passed as 0.
        /// </summary>
        public bool initialize(proto.UserInfo info0, proto.UserInfo info1) {
            return initialize(info0.lv, info1.lv, 0, 0, info0.bp_max, info1.bp_max, info0.friend_max, info1.friend_max);
        }
        public bool initialize(ResultMgr.ResultData data) {
            return initialize(data.exp.now.lv, data.exp.old.lv, data.exp.now.hp, data.exp.old.hp, data.exp.now.bp, data.exp.old.bp, data.exp.now.friend, data.exp.old.friend);
        }
        public bool initialize(int now_lv, int old_lv, int now_hp, int old_hp, int now_bp, int old_bp, int now_friend, int old_friend) {
            m_step = STEP.NONE;

            // With no level change there is nothing to show. The step is left at NONE, so isValid
            // is false and play returns false.
            if (now_lv == old_lv) {
                return false;
            }

            // When the navi data is not loaded yet, setup waits for its initialize callback.
            // initialize still returns true, though the step stays NONE until that callback runs.
            if (TSingleton<NaviDataContainer>.instance == null || !TSingleton<NaviDataContainer>.instance.initialized) {
                TSingleton<NaviDataContainer>.instance.initialize((_initialized)=> {
                    _initialize(now_lv, old_lv, now_hp, old_hp, now_bp, old_bp, now_friend, old_friend);
                });
            }
            else {
                _initialize(now_lv, old_lv, now_hp, old_hp, now_bp, old_bp, now_friend, old_friend);
            }

            return true;
        }

        public bool isValid() {
            return (m_step != STEP.NONE) && true;
        }

        public bool play() {
            if (!isValid()) {
                return false;
            }

            m_is_play_start = true;

            return true;
        }

        /// <summary>
        /// True only during IN, WAIT and OUT; it is false before play starts and after END.
        /// </summary>
        public bool isPlay() {
            if (isPlayEnd()) {
                return false;
            }

            return (m_step != STEP.INIT && m_step != STEP.INIT_END) && true;
        }
        public bool isPlayEnd() {
            // An uninitialized banner counts as finished, so a caller waiting on it does not
            // block.
            if (!isValid()) {
                return true;
            }
            return (m_step == STEP.END) && true;
        }

        private void _initialize(int now_lv, int old_lv, int now_hp, int old_hp, int now_bp, int old_bp, int now_friend, int old_friend) {
            GameMgr mgr = TSingleton<GameMgr>.instance;

            m_navi_img.initialize(80);
            m_navi_img.setDataFromID(mgr.user_info.navi_type);
            m_comment_lbl.text = String.Empty;
            if (m_navi_img.data != null) {
                m_comment_lbl.text = m_navi_img.data.GetCommentText(NaviCommentCsvData.COMMENT_TYPE.LV_UP);
            }

            // Each stat gets CMN string 0 for its value and string 1 for its gain; old level 10
            // and new level 12 pass 12 and 2.
            m_lv_num_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 0, new object[] {now_lv});
            m_lv_upnum_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 1, new object[] {now_lv - old_lv});

            m_bp_num_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 0, new object[] { now_bp });
            m_bp_upnum_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 1, new object[] { now_bp - old_bp });

            m_friend_num_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 0, new object[] {now_friend});
            m_friend_upnum_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 1, new object[] {now_friend - old_friend});

            m_step = STEP.INIT;
            m_is_play_start = false;

            // A touch screen kept from an earlier setup is reused. Otherwise one is created
            // asynchronously, and a failed creation ends the banner at once.
            if (m_touch_screen != null) {
                m_step = STEP.INIT_END;
            }
            else if (m_touch_screen == null) {
                UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (_obj)=> {
                    if (_obj == null) {
                        m_step = STEP.END;
                        return;
                    }

                    m_touch_screen = _obj.GetComponent<TouchScreen>();
                    m_step = STEP.INIT_END;
                }, this);
            }
        }

        private void playIn() {
            // Stopping before playing restarts the clip even if an earlier one is still running,
            // so isAnimEnd tracks only this clip.
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().Play(UI_IN00_ANIM_NAME);

            m_step = STEP.IN;
        }
        private void playOut() {
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().Play(UI_OUT00_ANIM_NAME);

            m_step = STEP.OUT;
        }

        private bool isAnimEnd() {
            return !GetComponent<Animation>().isPlaying && true;
        }
    }
}

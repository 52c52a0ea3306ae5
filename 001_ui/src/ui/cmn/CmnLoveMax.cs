/*
 * Plays the screen shown when a card reaches maximum affection. The card image, name and comment
 * animate in with an effect, the card's voice plays, any newly earned honors are shown, and the
 * screen waits for a touch before finishing. initialize loads the card data and starts two
 * asynchronous loads, the touch screen and the in effect. Each load sets a bit in
 * m_loadcomplete_flags, and the step moves to INIT_END only when both bits are set. Update then
 * drives the steps once play() is called, and at the end clears the screen wall and calls the
 * optional callback given to play(Action).
 */
using System;
using UnityEngine;
using ui.common;

namespace ui.cmn
{
    public class CmnLoveMax : INSMonoBehaviour
    {
        private enum STEP {
            NONE = 0,
            INIT,
            INIT_END,
            IN,
            HONOR,
            WAIT,
            END,
        }

        /// <summary>
        /// Set through SetHonorIDs before playback; a non-empty array adds the HONOR step after the
        /// in animation.
        /// </summary>
        int[] m_get_honor_ids;

        /// <summary>
        /// One bit per asynchronous load. isLoadComplete checks every value of this enum, so a new
        /// load needs a member here and a matching bit set in its callback.
        /// </summary>
        [Flags]
        private enum LOADCOMPLETE_FLAG {
            TOUCH_SCREEN    = (1 << 0),
            IN_FX           = (1 << 1),
        }

        private const string UI_IN00_ANIM_NAME = "Cmn_LoyaltyMax_In_00";

        private const string IN_FX_NAME = "ef_Cmn_LoyaltyMax00";

        [SerializeField]
        private GameObject[] m_anim_objs;

        [SerializeField]
        private CardImage m_chr_img;
        [SerializeField]
        private UILabel m_name_lbl;
        [SerializeField]
        private UILabel m_body_lbl;

        private STEP m_step;
        private uint m_loadcomplete_flags;

        private bool m_is_play_start;
        private proto.CardInfo m_card_info;
        private CardCsvData m_card_csvdata;

        private SoundData2D m_sound_data;

        private TouchScreen m_touch_screen;
        private GameObject m_in_fx;

        private Action m_on_end_callback;

        /// <summary>
        /// When true, finishing the WAIT step also calls close(), which releases the voice,
        /// destroys the effect and hides this object.
        /// </summary>
        public bool isMovePhot { get { return m_is_move_phot; } set { this.m_is_move_phot = value; } }

        bool m_is_move_phot;

        private void Awake() {
            TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg/Bg_Cmn00", this);
        }

        private void Update() {
            switch (m_step) {
            case STEP.INIT_END:
                if (m_is_play_start) {
                    playIn();
                }
                break;
            case STEP.IN:
                if (isAnimEnd()) {
                    // The voice handle is kept so close or OnDestroy can release it. The wall
                    // created here is cleared when the WAIT step ends.
                    m_sound_data = Sound.onShotVoice(m_card_csvdata.GetVoiceID(CardCsvData.VOICE_TYPE.LOVE_UP), 1.0f);
                    TSingleton<ScreenEffectMgr>.instance.createWall();

                    if(m_get_honor_ids != null && 0 < m_get_honor_ids.Length)
                    {
                        m_step = STEP.HONOR;
                        // While the honor window is open, the step stays HONOR, which Update
                        // ignores. The window's callback shows the touch screen and moves on to
                        // WAIT.
                        TSingleton<HonorMgr>.instance.OpenGetHonorWindow(m_get_honor_ids, delegate
                        {
                            m_touch_screen.show();
                            m_step = STEP.WAIT;
                        });
                    }
                    else
                    {
                        m_touch_screen.show();
                        m_step = STEP.WAIT;
                    }
                }
                break;
            case STEP.WAIT:
                if (!m_touch_screen.IsTouchScreen) {
                    if(m_is_move_phot){
                        close();
                    }
                    TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
                    m_step = STEP.END;
                    // The callback is cleared after it runs, so it fires once per play.
                    if (m_on_end_callback != null) {
                        m_on_end_callback();
                        m_on_end_callback = null;
                    }
                }
                break;
            }
        }

        protected override void OnDestroy() {
            if (m_sound_data != null) {
                m_sound_data.release();
                m_sound_data = null;
            }

            if (m_touch_screen != null) {
                Destroy(m_touch_screen.gameObject);
                m_touch_screen = null;
            }
            if (m_in_fx != null) {
                Destroy(m_in_fx);
                m_in_fx = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Always returns true. When info is null or the card has no csv data, _initialize returns
        /// before setting the step, so a fresh instance stays at NONE and play returns false.
        /// </summary>
        public bool initialize(proto.CardInfo info) {
            _initialize(info);

            return true;
        }

        public bool isValid() {
            return (m_step != STEP.NONE) && true;
        }

        public void close() {
            if (m_sound_data != null) {
                m_sound_data.release();
                m_sound_data = null;
            }

            if (m_in_fx != null) {
                Destroy(m_in_fx);
                m_in_fx = null;
            }

            gameObject.SetActive(false);
        }

        public bool play() {
            if (!isValid()) {
                return false;
            }

            m_is_play_start = true;

            return true;
        }
        /// <summary>
        /// On an invalid screen this returns before storing the callback, so no callback is kept.
        /// </summary>
        public bool play(Action callback) {
            if (!isValid()) {
                return false;
            }

            m_on_end_callback = callback;

            return play();
        }

        public bool isPlay() {
            if (isPlayEnd()) {
                return false;
            }

            return (m_step != STEP.INIT && m_step != STEP.INIT_END) && true;
        }
        public bool isPlayEnd() {
            if (!isValid()) {
                return true;
            }
            return (m_step == STEP.END) && true;
        }

        public void SetHonorIDs(int[] ids)
        {
            m_get_honor_ids = ids;
        }

        private void _initialize(proto.CardInfo info) {
            m_card_info = info;

            if (m_card_info == null) {
                return;
            }
            m_card_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(m_card_info.cardid);
            if (m_card_csvdata == null) {
                return;
            }

            // The animated objects are held at x 1500 until playIn moves them back to the origin.
            for (int i = 0; i < m_anim_objs.Length; i++) {
                m_anim_objs[i].transform.localPosition = new Vector3(1500.0f, 0.0f, 0.0f);
            }

            m_chr_img.initialize(10, false);
            m_chr_img.setDataFromCardInfo(m_card_info);
            m_name_lbl.text = m_card_csvdata.name;
            m_body_lbl.text = m_card_csvdata.GetComment(CardCsvData.COMMENT_TYPE.LOVE_MAX);

            m_step = STEP.INIT;
            m_is_play_start = false;

            // A voice or effect left from an earlier run is released before loading again.
            if (m_sound_data != null) {
                m_sound_data.release();
                m_sound_data = null;
            }
            if (m_in_fx != null) {
                Destroy(m_in_fx);
                m_in_fx = null;
            }

            if (m_touch_screen == null) {
                UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (_obj)=> {
                    // The bit is set even when creation fails, and a null result ends the screen
                    // at once with no playback.
                    m_loadcomplete_flags |= (uint)LOADCOMPLETE_FLAG.TOUCH_SCREEN;

                    if (_obj == null) {
                        m_step = STEP.END;
                        return;
                    }

                    m_touch_screen = _obj.GetComponent<TouchScreen>();
                    if (isLoadComplete()) {
                        m_step = STEP.INIT_END;
                    }
                }, this);
            }

            if (m_in_fx == null) {
                TSingleton<EffectMgr>.instance.create2DAsync(IN_FX_NAME, Global.getAnchor(Global.ANCHOR.C).transform, 0.0f, (_obj)=> {
                    m_loadcomplete_flags |= (uint)LOADCOMPLETE_FLAG.IN_FX;

                    if (_obj == null) {
                        m_step = STEP.END;
                        return;
                    }

                    m_in_fx = _obj;
                    if (m_in_fx != null) {
                        // The effect is created hidden and only turned on in playIn.
                        m_in_fx.SetActive(false);
                    }

                    if (isLoadComplete()) {
                        m_step = STEP.INIT_END;
                    }
                });
            }
        }

        private void playIn() {
            for (int i = 0; i < m_anim_objs.Length; i++) {
                m_anim_objs[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            GetComponent<Animation>().Stop();
            // The effect is shown only if the in clip actually started playing.
            if (GetComponent<Animation>().Play(UI_IN00_ANIM_NAME)) {
                if (m_in_fx != null) {
                    m_in_fx.SetActive(true);
                }
            }

            m_step = STEP.IN;
        }

        private bool isLoadComplete() {
            // For example, after only the touch screen has loaded the flags are 1; the IN_FX bit 2
            // is missing, so this returns false.
            foreach (LOADCOMPLETE_FLAG flag in Enum.GetValues(typeof(LOADCOMPLETE_FLAG))) {
                if ((m_loadcomplete_flags & (uint)flag) == 0) {
                    return false;
                }
            }

            return true;
        }

        private bool isAnimEnd() {
            return !GetComponent<Animation>().isPlaying && true;
        }
    }
}

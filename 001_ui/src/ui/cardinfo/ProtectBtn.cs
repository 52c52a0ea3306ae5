/*
 * Card info side button that switches a card between locked and unlocked. setMode stores the mode
 * and picks the matching sprite, and Awake starts in LOCK. onClick first calls ScreenEffectMgr's
 * waitWall. It then calls CardInfoWindow's lock handler in LOCK mode and its unlock handler in
 * UNLOCK mode.
 */
using UnityEngine;

namespace ui.cardinfo
{
    public class ProtectBtn : TMonoBehaviourSingleton<ProtectBtn>
    {
        public enum MODE
        {
            LOCK = 0,
            UNLOCK,
        }
        private static readonly string LOCK_SPRITE_NAME = "SideBtn_Lock_00";
        private static readonly string UNLOCK_SPRITE_NAME = "SideBtn_Lock_01";


        [SerializeField]
        private UISprite m_img = null;
        private MODE m_mode = MODE.LOCK;

        protected override void Awake()
        {
            base.Awake();
            setMode(MODE.LOCK);
        }

        public void setMode(MODE mode)
        {
            m_mode = mode;
            switch (m_mode)
            {
                case MODE.LOCK:
                    m_img.spriteName = LOCK_SPRITE_NAME;
                    break;
                case MODE.UNLOCK:
                    m_img.spriteName = UNLOCK_SPRITE_NAME;
                    break;
            }
        }

        public void onClick()
        {
            switch (m_mode)
            {
                case MODE.LOCK:
                    // onClick leaves m_mode unchanged; the sprite changes only through setMode.
                    TSingleton<ScreenEffectMgr>.Instance.waitWall();
                    TMonoBehaviourSingleton<CardInfoWindow>.Instance.onClickCardLock();
                    break;
                case MODE.UNLOCK:
                    TSingleton<ScreenEffectMgr>.Instance.waitWall();
                    TMonoBehaviourSingleton<CardInfoWindow>.Instance.onClickCardUnlock();
                    break;
            }
        }
    }
}

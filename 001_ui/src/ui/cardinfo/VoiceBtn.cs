/*
 * Singleton voice button that forwards clicks to the card info window's play or stop voice
 * handler. Which one runs depends on a mode that starts as PLAY and is switched by setMode.
 */
using UnityEngine;

namespace ui.cardinfo {
    public class VoiceBtn : TMonoBehaviourSingleton<VoiceBtn> {
        public enum MODE {
        	PLAY, STOP
        }
        MODE m_mode;
        protected override void Awake() {
            base.Awake();
            this.setMode(MODE.PLAY);
        }

        public void setMode(MODE mode)
        {
        	m_mode = mode;
        }
        /// <summary>
        /// Uses the CardInfoWindow singleton, so that window must exist when the button is clicked.
        /// </summary>
        public void onClick()
        {
        	switch(m_mode)
        	{
        	case MODE.PLAY:
        		TMonoBehaviourSingleton<CardInfoWindow>.i.onClickPlayVoice();
        		break;
        	case MODE.STOP:
        		TMonoBehaviourSingleton<CardInfoWindow>.i.onClickStopVoice();
        		break;
        	}
        }
    }
}

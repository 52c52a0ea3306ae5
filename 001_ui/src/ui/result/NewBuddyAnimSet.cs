/*
 * Plays the full-screen cut-in for a newly obtained buddy. setInfo or setData load the image and
 * greeting voice, setHonor queues honor ids, and play starts the in animations and hands control
 * to Update. Update moves through IN, IDLE, HONOR, HONOR_WAIT and OUT: the voice plays when the in
 * animations end, a push either opens the honor window or starts the out animation, and when that
 * ends the step returns to NONE and the callback runs. hide deactivates the visuals and releases
 * the voice.
 */
using UnityEngine;

namespace ui.result {
	public class NewBuddyAnimSet : INSMonoBehaviour {
        const string BG_IN_ANIM_NAME = "Result_Fade_In_00";
        const string CHR_IN_ANIM_NAME = "Result_CardChr_In_00";
        const string CHR_OUT_ANIM_NAME = "Result_CardChr_Out_00";

		[SerializeField]
		private GameObject m_bg_obj;
		[SerializeField]
		private ui.common.BuddyImage m_buddy_img;

		/// <summary>
		/// Run once when the out animation finishes, after which isPlay returns false.
		/// </summary>
		private System.Action m_cb;	// 再生終了コールバック.

		private SoundData2D cutinSound;
		private int cutinVoiceID;
		private int[] getHonorIDs;

		void Awake() {
			m_buddy_img.initialize(10);
			m_step = STEP.NONE;
			m_cb = null;

			// 非表示
			hide();
		}

		void Update() {

			switch(m_step) {
			case STEP.IN:
				if(isAnimEnd()) {
					m_step = STEP.IDLE;
					cutinSound = Sound.onShotVoice(cutinVoiceID);
				}
				break;
			case STEP.IDLE:	// 前進指示待ち.
				if( TSingleton< InputMgr >.getInstance().isPush() )	{	// 前進指示.
					// The first push after queued honors opens the honor window; closing it
					// returns to IDLE, so another push is needed to leave.
					if(getHonorIDs != null && 0 < getHonorIDs.Length) {
						m_step = STEP.HONOR;
					} else {
						m_step = STEP.OUT;
						uiInOut(false);
					}
				}
				break;
			case STEP.HONOR:
				if(getHonorIDs != null && 0 < getHonorIDs.Length) {
					m_step = STEP.HONOR_WAIT;

					var honorMgr = TSingleton<global::HonorMgr>.getInstance();
					honorMgr.OpenGetHonorWindow(getHonorIDs, () => { m_step = STEP.IDLE; });
                    // Cleared so that the next push in IDLE goes to OUT instead of reopening the
                    // window.
                    getHonorIDs = null;
				}
				break;
			case STEP.OUT:	// UIアウトアニメ終了待ち.
				if(isAnimEnd()) { 
					m_step = STEP.NONE;
					if(m_cb != null) { m_cb(); }
				}
				break;
			}
			
		}
		
		// 非表示.
		public void hide() {
			m_bg_obj.SetActive(false);
			m_buddy_img.gameObject.SetActive(false);
			// Releases the greeting voice started when the in animation ended.
			if(cutinSound != null) {cutinSound.release(); cutinSound = null;}
		}

		// 表示情報設定.
		public void setInfo(int buddyID) {
			// Buddy id 0 is ignored and the previous data is kept.
			if(buddyID == 0) {return;}
			setData(TSingleton<BuddyDataContainer>.getInstance().getBuddyCsvData(buddyID));
		}
		public void setInfo(proto.BuddyInfo buddyInfo) {
			if(buddyInfo == null) {return;}
			setData(TSingleton<BuddyDataContainer>.getInstance().getBuddyCsvData(buddyInfo.buddyid));
		}
		public void setData(BuddyCsvData buddyInfo) {
			if(buddyInfo == null) {return;}
			m_buddy_img.setData(buddyInfo);
			cutinVoiceID = buddyInfo.GetVoiceID(BuddyCsvData.VOICE_TYPE.GREETING);
		}

		public void setHonor(int[] honorIDs) {
			getHonorIDs = honorIDs;
		}

		// アニメ再生.
		public void play(System.Action cb) {
			m_step = STEP.IN;
			m_cb = cb;	// 再生終了コールバック.
			m_bg_obj.SetActive(true);
			m_buddy_img.gameObject.SetActive(true);
			uiInOut(true);
		}

		// 実行中か.
		public bool isPlay() {
			return (m_step != STEP.NONE);
		}

        //----------------------------------------------

		// UIイン/アウト.
		private void uiInOut(bool inFlg) {
            // Both clips are stopped first so a running in-clip cannot keep isAnimEnd false.
            m_bg_obj.GetComponent<Animation>().Stop();
			m_buddy_img.GetComponent<Animation>().Stop();
			if(inFlg) {
				m_bg_obj.GetComponent<Animation>().Play(BG_IN_ANIM_NAME);
				m_buddy_img.GetComponent<Animation>().Play(CHR_IN_ANIM_NAME);
			} else {
				// Only the character plays an out clip; the background just stays stopped, so
				// isAnimEnd then waits on the character alone.
				m_buddy_img.GetComponent<Animation>().Play(CHR_OUT_ANIM_NAME);
			}
		}

		// アニメの実行完了.
		private bool isAnimEnd() {
			return ( ! m_bg_obj.GetComponent<Animation>().isPlaying
				&& ! m_buddy_img.GetComponent<Animation>().isPlaying);
		}
		
		//------------------------

		private STEP m_step;
		private enum STEP {
			NONE = 0,	// 停止中.
			IN,			// 表示.
			IDLE,		// 前進指示待ち.
			HONOR,		// 称号表示.
			HONOR_WAIT, // 称号表示終了待ち.
			OUT,		// 非表示.
		};
	}
}

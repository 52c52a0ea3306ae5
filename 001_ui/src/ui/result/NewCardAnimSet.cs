/*
 * Plays the full-screen cut-in for a newly obtained card. It shows the card art, a rarity sprite
 * and a gacha comment, and runs the same step machine as the buddy cut-in. setInfo or setData
 * prepare the visuals and greeting voice, setHonor queues honor ids, and play starts the in
 * animations. Update plays the voice when those end, waits for a push, opens the honor window if
 * ids are queued, and otherwise runs the out animations. It then returns to NONE and invokes the
 * callback. hide deactivates the background and art and releases the voice.
 */
using ui;
using System;
using ui.common;
using UnityEngine;
using proto;

namespace ui.result {
	public class NewCardAnimSet : INSMonoBehaviour {
        const string BG_IN_ANIM_NAME = "Result_Fade_In_00";
        const string RARITY_IN_ANIM_NAME = "Result_CardRarity_In_00";
        const string RARITY_OUT_ANIM_NAME = "Result_CardRarity_Out_00";
        const string COMMENT_IN_ANIM_NAME = "Result_CardComment_In_00";
        const string COMMENT_OUT_ANIM_NAME = "Result_CardComment_Out_00";
        const string CHR_IN_ANIM_NAME = "Result_CardChr_In_00";
        const string CHR_OUT_ANIM_NAME = "Result_CardChr_Out_00";

        [SerializeField]
		private GameObject m_bg_obj;
		[SerializeField]
		private GameObject m_rarity_obj;
		[SerializeField]
		private UISprite m_rarity_img;
		[SerializeField]
		private GameObject m_comment_obj;
		[SerializeField]
		private UILabel m_comment_lbl;
		[SerializeField]
		private CardImage m_chr_img;

		/// <summary>
		/// Invoked once when the out animations end.
		/// </summary>
		private System.Action m_cb;	// 再生終了コールバック.

		private SoundData2D cutinSound;
		private int cutinVoiceID;
		private int[] getHonorIDs;

		void Awake() {
			m_chr_img.initialize(10, false);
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
					// Queued honors are shown before the exit. The window's close callback returns
					// to IDLE, so a further push is still needed to leave.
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
                    // Cleared so that the honor window opens only once per setHonor.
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
			m_chr_img.gameObject.SetActive(false);
			// Releases the greeting voice played on entering IDLE.
			if(cutinSound != null) {cutinSound.release(); cutinSound = null;}
		}

		// 表示情報設定.
		public void setInfo(CardInfo cardInfo) {
			if(cardInfo == null) {return;}
			// Looks the card up by cardid; a missing entry makes setData return without changes.
			setData(TSingleton<CardDataContainer>.getInstance().getCardCsvData(cardInfo.cardid));
		}
		public void setData(CardCsvData cardInfo) {
			if(cardInfo == null) {return;}
			string str = m_rarity_img.spriteName;
			// Keeps the current sprite name minus its last two characters and appends the rarity
			// as two digits, e.g. a name ending "03" with rarity 5 becomes one ending "05".
			m_rarity_img.spriteName = string.Format("{0}{1:d2}", str.Substring(0, str.Length - 2), cardInfo.rarity);
			// The comment text is the card's gacha comment.
			m_comment_lbl.text = cardInfo.GetComment(CardCsvData.COMMENT_TYPE.GACHA);
			m_chr_img.setData(cardInfo);
			cutinVoiceID = cardInfo.GetVoiceID(CardCsvData.VOICE_TYPE.GREETING);
		}

		public void setHonor(int[] honorIDs) {
			getHonorIDs = honorIDs;
		}

		// アニメ再生.
		public void play(System.Action cb) {
			m_step = STEP.IN;
			m_cb = cb;	// 再生終了コールバック.
			m_bg_obj.SetActive(true);
			m_chr_img.gameObject.SetActive(true);
			uiInOut(true);
		}

		// 実行中か.
		public bool isPlay() {
			return (m_step != STEP.NONE);
		}

        //----------------------------------------------

		// UIイン/アウト.
		private void uiInOut(bool inFlg) {
			// All four animations are stopped before new clips start, so none from the previous
			// phase is still running.
			m_bg_obj.GetComponent<Animation>().Stop();
			m_rarity_obj.GetComponent<Animation>().Stop();
			m_comment_obj.GetComponent<Animation>().Stop();
			m_chr_img.GetComponent<Animation>().Stop();
			if(inFlg) {
				m_bg_obj.GetComponent<Animation>().Play(BG_IN_ANIM_NAME);
				m_rarity_obj.GetComponent<Animation>().Play(RARITY_IN_ANIM_NAME);
				m_comment_obj.GetComponent<Animation>().Play(COMMENT_IN_ANIM_NAME);
				m_chr_img.GetComponent<Animation>().Play(CHR_IN_ANIM_NAME);
			} else {
				// The background gets no out clip and remains stopped, so only rarity, comment and
				// character decide when OUT ends.
				m_rarity_obj.GetComponent<Animation>().Play(RARITY_OUT_ANIM_NAME);
				m_comment_obj.GetComponent<Animation>().Play(COMMENT_OUT_ANIM_NAME);
				m_chr_img.GetComponent<Animation>().Play(CHR_OUT_ANIM_NAME);
			}
		}

		// アニメの実行完了.
		private bool isAnimEnd() {
			// The step advances only when all four parts have stopped.
			return ( ! m_bg_obj.GetComponent<Animation>().isPlaying
				&& ! m_rarity_obj.GetComponent<Animation>().isPlaying
				&& ! m_comment_obj.GetComponent<Animation>().isPlaying
				&& ! m_chr_img.GetComponent<Animation>().isPlaying);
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

/*
 * Controls the battle button that raises or lowers the hand slot set, and shows its buddy image or
 * its normal image. m_is_up holds the raised state. Every change made through updownHandSlotSet is
 * reported to BattleDirectionMgr, which reads isUp. Clicks are ignored until notifyInputStart
 * unlocks the button, and notifyInputEnd locks it again and drops m_is_up. A click raises the hand
 * only in manual Arthur operation mode, and only after both this button's animation and the hand
 * slot set's animation have finished.
 */
using battle;
using UnityEngine;

namespace ui.battle
{
	public class BuddyBtn : TMonoBehaviourSingleton<BuddyBtn>
	{
		//===========================================================
		// <T>押下ができるかのフラグを返す.</T> 
		//===========================================================
		public bool isUp
		{
			get { return m_is_up; }
		}


		
		//===========================================================
		// 
		// MonoBehaviourBased variable.
		// 
		//===========================================================
		// ボタン画像.
		[SerializeField]
		private UISprite m_btn_img = null;
		// ボタンバディ画像.
		[SerializeField]
		private UISprite m_btn_buddy_img = null;





		//===========================================================
		// 
		// Non-MonoBehaviourBased variable.
		// 
		//===========================================================
		// INアニメーション名.
		private static readonly string IN_ANIM_NAME = "Battle_BuddyBtn_In_00";
		// OUTアニメーション名.
		private static readonly string OUT_ANIM_NAME = "Battle_BuddyBtn_Out_00";

		// 手札の拡張をするかのフラグ.
		private bool m_is_up = false;
		// ロックかのフラグ.
		private bool m_is_lock = true;





		protected override void Awake()
		{
			base.Awake();

			// The first child is shown only when Arthur can burst, and the button starts locked
			// and lowered.
			updateShow();
			setLock(true);
			m_is_up = false;
		}

		//===========================================================
		/// <summary>
		/// 更新を行う.
		/// </summary>
		//===========================================================
		public void update()
		{
			updateShow();
			// Refreshing also lowers the hand and notifies BattleDirectionMgr, even if it was
			// already lowered.
			updownHandSlotSet(false);
		}

		//===========================================================
		/// <summary>
		/// 入退場を行う.
		/// </summary>
		/// <param name="isIn">trueでIN、falseでOUT.</param>
		//===========================================================
		public void inout(bool isIn)
		{
			string animationname = (isIn == true ? IN_ANIM_NAME : OUT_ANIM_NAME);

			// Asking for the clip that is already playing does nothing, so repeated calls do not
			// restart it; any other clip is stopped first.
			if (GetComponent<Animation>().IsPlaying(animationname) == true) { return; }
			GetComponent<Animation>().Stop();
			GetComponent<Animation>().Play(animationname);
		}

		//===========================================================
		/// <summary>
		/// アニメの終了を返す.
		/// </summary>
		//===========================================================
		public bool isAnimEnd()
		{
			var anim = GetComponent<Animation>();

			if (anim.isPlaying == false)
			{
				return true;
			}

			return false;
		}

		//===========================================================
		/// <summary>
		/// バディ表示.
		/// </summary>
		/// <param name="isBuddy">falseで通常ボタン、trueでバディボタン表示.</param>
		//===========================================================
		public void SetBuddy(bool isBuddy)
		{
			m_btn_img.gameObject.SetActive(!isBuddy);
			m_btn_buddy_img.gameObject.SetActive(isBuddy);
		}

		//===========================================================
		/// <summary>
		/// クリック時.
		/// </summary>
		/// <returns>なし.</returns>
		//===========================================================
		public void onClick()
		{
			// ロック中.
			if (m_is_lock == true) { return; }

			// 手操作ではないなら.
			if (BattleDefs.isManualArthurOperateMode() == false)
			{
				// Outside manual mode, a click only turns Arthur's panel from HOLD back to NORMAL
				// and never toggles the hand.
				var operate_mode = TMonoBehaviourSingleton<ArthurPanelSet>.Ref.display;
				if (operate_mode == ArthurPanelSet.DISPLAY.HOLD)
				{
					TMonoBehaviourSingleton<ArthurPanelSet>.Ref.setDisplay(ArthurPanelSet.DISPLAY.NORMAL);
				}

				return;
			}

			// Both animations must be finished, so a click made during the in/out or hand slot
			// animation is dropped.
			if (isAnimEnd() == false) { return; }
			if (TMonoBehaviourSingleton<HandSlotSet>.Ref.isAnimEnd() == false) { return; }

			// 持ち上げ停止なら.
			if (m_is_up == false)
			{
				// Before raising, other selections are cancelled: the HOLD panel goes back to
				// NORMAL, cards chosen in the hand are cancelled, or the sphere button returns to
				// card mode.
				var operate_mode = TMonoBehaviourSingleton<ArthurPanelSet>.Ref.display;
				if (operate_mode == ArthurPanelSet.DISPLAY.HOLD)
				{
					TMonoBehaviourSingleton<ArthurPanelSet>.Ref.setDisplay(ArthurPanelSet.DISPLAY.NORMAL);
				}
				
				switch (TMonoBehaviourSingleton<HandSlotSet>.Ref.display)
				{
					case HandSlotSet.DISPLAY.CARD:
						TMonoBehaviourSingleton<HandSlotSet>.Ref.cancelHandSlots(false);
						break;

					case HandSlotSet.DISPLAY.SPHERE:
						TMonoBehaviourSingleton<SphereBtn>.Ref.setMode(SphereBtn.MODE.CARD, false);
						break;
				}
			}

			// Flips the state, so one click raises and the next lowers.
			updownHandSlotSet(!m_is_up);
		}

		//===========================================================
		/// <summary>
		/// 入力の開始を知らせる.
		/// </summary>
		//===========================================================
		public void notifyInputStart()
		{
			update();
			setLock(false);
		}

		//===========================================================
		/// <summary>
		/// 切り替わりを知らせる.
		/// </summary>
		//===========================================================
		public void notifyChangeDisplay()
		{
			// 持ち上げを停止.
			updownHandSlotSet(false);
		}

		//===========================================================
		/// <summary>
		/// 入力の終了を知らせる.
		/// </summary>
		//===========================================================
		public void notifyInputEnd()
		{
			setLock(true);
			// Sets the field directly, so unlike updownHandSlotSet this does not notify
			// BattleDirectionMgr.
			m_is_up = false;
		}





		//===========================================================
		/// <summary>
		/// 表示を更新する.
		/// </summary>
		//===========================================================
		private void updateShow()
		{
			var data = TSingleton<BattleParamMgr>.Instance.getPlayerMemberData();
			// Needs at least one child; that child's visibility follows Arthur's is_can_burst
			// flag.
			transform.GetChild(0).gameObject.SetActive(data.arthur.is_can_burst);
		}

		//===========================================================
		/// <summary>
		/// 手札スロットを持ち上げ変更する.
		/// </summary>
		//===========================================================
		private void updownHandSlotSet(bool up)
		{
			m_is_up = up;

			// Every raise or lower goes through here, so BattleDirectionMgr always hears about a
			// change to isUp.
			TSingleton<BattleDirectionMgr>.Instance.notifyUpDownHandSlotSet();
		}

		//===========================================================
		/// <summary>
		/// ロックを設定する.
		/// </summary>
		//===========================================================
		private void setLock(bool isLock)
		{
			m_is_lock = isLock;
		}
	}
}

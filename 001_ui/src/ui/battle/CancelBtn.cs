/*
 * Cancel button that slides in and out through the Animation component. When pressed during manual
 * input, it cancels every selection in the hand slots and buddy slots.
 */
namespace ui.battle
{
	using global::battle;
	using UnityEngine;

	public class CancelBtn : TMonoBehaviourSingleton<CancelBtn>
	{
		[SerializeField]
		private UISprite m_normal_base;

		[SerializeField]
		private UISprite m_buddy_base;

		private bool isVisible;

		private static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";

		private static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";

		public void SetVisible(bool flag)
		{
			// Animates only when visibility actually changes, so repeated calls with the same flag
			// do nothing.
			if (this.isVisible != flag)
			{
				this.inout(flag);
				this.isVisible = flag;
			}
		}

		private void inout(bool isIn)
		{
			if (isIn)
			{
				// A clip that is already playing is not restarted.
				if (!base.GetComponent<Animation>().IsPlaying(CancelBtn.IN_ANIM_NAME))
				{
					base.GetComponent<Animation>().Stop();
					base.GetComponent<Animation>().Play(CancelBtn.IN_ANIM_NAME);
				}
			}
			else if (!base.GetComponent<Animation>().IsPlaying(CancelBtn.OUT_ANIM_NAME))
			{
				base.GetComponent<Animation>().Stop();
				base.GetComponent<Animation>().Play(CancelBtn.OUT_ANIM_NAME);
			}
		}

		public void SetBuddy(bool isBuddy)
		{
			this.m_normal_base.enabled = !isBuddy;
			this.m_buddy_base.enabled = isBuddy;
		}

		public void onClick()
		{
			// All three guards must pass: a HandSlotSet exists, it accepts input, and the operate
			// mode is manual; otherwise the click is ignored.
			if (TMonoBehaviourSingleton<HandSlotSet>.self == null)
			{
				return;
			}
			if (!TMonoBehaviourSingleton<HandSlotSet>.self.isInputMode())
			{
				return;
			}
			if (!BattleDefs.isManualArthurOperateMode())
			{
				return;
			}
			TMonoBehaviourSingleton<HandSlotSet>.self.selectCancelAll(true);
			TMonoBehaviourSingleton<BuddySlotSet>.self.selectCancelAll();
		}
	}
}

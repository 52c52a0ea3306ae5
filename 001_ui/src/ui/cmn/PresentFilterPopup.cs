/*
 * Edits a copy of PresentMgr's filter flags. DoOpen loads the copy and sets each toggle's sprite,
 * and each click XORs one flag and refreshes its sprite. Confirm passes the copy to the callback
 * given to Open and then closes, while cancel just closes.
 */
using System;
using UnityEngine;

namespace ui.cmn
{
	public class PresentFilterPopup : CmnWindowBase
	{
		private PresentMgr.Filter currentFilter;

		private Action<PresentMgr.Filter> OnConfirmCB;

		[SerializeField] private UISprite limitSprite;
		[SerializeField] private UISprite cardSprite;
		[SerializeField] private UISprite otherSprite;

		private void OnLimitClick()
		{
			// For example, with Limit and Card set, a Card click leaves only Limit and switches
			// the card sprite to its off name.
			currentFilter ^= PresentMgr.Filter.Limit;
			SetSprite(limitSprite,(currentFilter & PresentMgr.Filter.Limit) == PresentMgr.Filter.Limit);
		}

		private void OnCardClick()
		{
			currentFilter ^= PresentMgr.Filter.Card;
			SetSprite(cardSprite,(currentFilter & PresentMgr.Filter.Card) == PresentMgr.Filter.Card);
		}

		private void OnOtherClick()
		{
			currentFilter ^= PresentMgr.Filter.Other;
			SetSprite(otherSprite,(currentFilter & PresentMgr.Filter.Other) == PresentMgr.Filter.Other);
		}

		private void OnConfirm()
		{
			if(OnConfirmCB != null)
			{
				OnConfirmCB(currentFilter);
			}
			Close();
		}

		private void OnCancel()
		{
			Close();
		}

		protected override void DoOpen ()
		{
			base.DoOpen ();
			currentFilter = ServiceLocator<global::PresentMgr>.Instance.filter;
			SetSprite(limitSprite,(currentFilter & PresentMgr.Filter.Limit) == PresentMgr.Filter.Limit);
			SetSprite(cardSprite,(currentFilter & PresentMgr.Filter.Card) == PresentMgr.Filter.Card);
			SetSprite(otherSprite,(currentFilter & PresentMgr.Filter.Other) == PresentMgr.Filter.Other);
		}

		private void SetSprite(UISprite targetSprite_, bool isActive_)
		{
			if(targetSprite_ != null)
			{
				targetSprite_.spriteName = isActive_ ? "TeamSlSt_Btn01_01" : "TeamSlSt_Btn01_00";
			}
		}

		public void Open(Action<PresentMgr.Filter> onConfirmAction_)
		{
			// The callback is stored before opening, so a confirm always reports to the latest
			// caller; it replaces any earlier callback.
			OnConfirmCB = onConfirmAction_;
			Open();
		}
	}
}

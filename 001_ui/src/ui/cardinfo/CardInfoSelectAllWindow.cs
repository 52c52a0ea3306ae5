/*
 * Confirms a batch selection: opening resets the favourite-only toggle without firing its events,
 * the confirm button raises OnBatchSelectFunc before closing, and cancel only closes.
 */
using System;
using ui.common;
using UnityEngine;

namespace ui.cardinfo
{
	public class CardInfoSelectAllWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField]
		private ToggleSprite favoriteOnlyToggle;

		public event Action OnBatchSelectFunc;

		protected override void DoOpen()
		{
			this.favoriteOnlyToggle.SetSelectedFlagNotEvents(ToggleState.Unselected);
		}

		private void OnBatchSelectButton(GameObject obj)
		{
			if (this.OnBatchSelectFunc != null)
			{
				this.OnBatchSelectFunc();
			}
			this.Close();
		}

		private void OnCancelButton(GameObject obj)
		{
			this.Close();
		}
	}
}

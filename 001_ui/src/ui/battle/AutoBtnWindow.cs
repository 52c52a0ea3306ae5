/*
 * Auto-mode window used by AutoBtn. It is hidden right after the base class wakes, and SetBuddy
 * shows either its buddy sprites or its normal ones, skipping a null array and null entries.
 */
namespace ui.battle
{
	using ui.teamsl;
	using UnityEngine;

	public class AutoBtnWindow : TeamSlPlAutoBtnWindow
	{
		[SerializeField]
		private UISprite[] normalSprite;

		[SerializeField]
		private UISprite[] buddySprite;

		protected override void Awake()
		{
			base.Awake();
			// Starts hidden, so it appears only when opened.
			base.gameObject.SetActive(false);
		}

		public void SetBuddy(bool isBuddy)
		{
			if (this.normalSprite != null)
			{
				for (int i = 0; i < this.normalSprite.Length; i++)
				{
					if (this.normalSprite[i] != null)
					{
						this.normalSprite[i].gameObject.SetActive(!isBuddy);
					}
				}
			}
			if (this.buddySprite != null)
			{
				for (int j = 0; j < this.buddySprite.Length; j++)
				{
					if (this.buddySprite[j] != null)
					{
						this.buddySprite[j].gameObject.SetActive(isBuddy);
					}
				}
			}
		}
	}
}

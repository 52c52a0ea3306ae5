/*
 * Swaps one sprite's name by toggle state among the selected, unselected and disable names.
 */
using UnityEngine;

namespace ui.common
{
	/** スプライトの切り替え. Toggleの子要素に設定する. */
	public class ToggleSprite : ToggleBase
	{
		[SerializeField] UISprite targetSprite = null;
		[SerializeField] string selectedSpriteName = "";
		[SerializeField] string unselectedSpriteName = "";
		[SerializeField] string disableSpriteName = "";

		void Awake()
		{
			// An empty disable name falls back to the unselected one.
			if (string.IsNullOrEmpty(this.disableSpriteName))
			{
				this.disableSpriteName = this.unselectedSpriteName;
			}
		}
		
		void Start()
		{
			// Runs after Awake, so the fallback name is ready when the current state is applied.
			SetSelectedFlagNotEvents(this.selectedState);
		}
		
		protected override void ChangeDisplay(ToggleState state)
		{
			switch(state)
			{
			case ToggleState.Selected:
				targetSprite.spriteName = selectedSpriteName;
				break;
			case ToggleState.Unselected:
				targetSprite.spriteName = unselectedSpriteName;
				break;
			case ToggleState.Disable:
				targetSprite.spriteName = disableSpriteName;
				break;
			}
		}
	}
}

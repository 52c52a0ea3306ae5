/*
 * Switches between a selected and an unselected GameObject by toggle state, activating one and
 * deactivating the other. Other states change nothing, and both objects must be assigned.
 */
using UnityEngine;

namespace ui.common
{	
	/** Toggle時にオブジェクトを切り替える. Toggleの子要素に設定する. */
	public class ToggleObject : ToggleBase
	{
		[SerializeField] GameObject selectedObject = null;
		[SerializeField] GameObject unselectedObject = null;
		[SerializeField] GameObject disableObject = null;

		void Awake()
		{
			SetSelectedFlagNotEvents(ToggleState.Selected);
		}

		protected override void ChangeDisplay(ToggleState ts)
		{
			switch(ts)
			{
			case ToggleState.Selected:
				unselectedObject.SetActive(false);
				selectedObject.SetActive(true);
				break;
			case ToggleState.Unselected:
				selectedObject.SetActive(false);
				unselectedObject.SetActive(true);
				break;
			}
		}
	}
}

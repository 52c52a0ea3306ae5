/*
 * Colors labels by toggle state. Selected and Unselected each set the label color, plus the effect
 * color when enableLabelEffect is on, then retarget any child TweenColor so a tween ends on the
 * same color. Other states leave the labels unchanged.
 */
using UnityEngine;


namespace ui.common
{
	/** Toggle時にラベルの色を変える.Toggleの子要素に設定する. */
	public class ToggleLabelColor : ToggleBase
	{
		[SerializeField] UILabel[] targetLabels = null;
		[SerializeField] Color selectedColor = Color.white;
		[SerializeField] Color unselectedColor = Color.white;
		[SerializeField] bool enableLabelEffect = false;
		[SerializeField] Color selectedEffectColor = Color.white;
		[SerializeField] Color unselectedEffectColor = Color.white;
		
		//ラベルに設定されているTweenColor
		TweenColor tweenColor = null;
		
		void Awake()
		{
			// With no labels assigned, every UILabel under this object is used.
			if (targetLabels == null || targetLabels.Length == 0)
			{
				targetLabels = GetComponentsInChildren<UILabel>();
			}

			SetSelectedFlagNotEvents(ToggleState.Selected);
		}
		
		protected override void ChangeDisplay(ToggleState toggleState)
		{
			foreach (var label in targetLabels)
			{
				switch (this.selectedState)
				{
				case ToggleState.Selected:
					label.color = selectedColor;
					
					if (enableLabelEffect)
					{
						label.effectColor = selectedEffectColor;
					}
					break;

				case ToggleState.Unselected:
					label.color = unselectedColor;

					if (enableLabelEffect)
					{
						label.effectColor = unselectedEffectColor;
					}
					break;
				}
			}

			//ラベルにTweenColorを設定している可能性がでTweenColorを変えれるようにしておく
			if (tweenColor == null)
			{
				// Looked up once and cached; only its to color is changed.
				tweenColor = this.GetComponentInChildren<TweenColor>();
			}

			if (tweenColor != null)
			{
				switch (this.selectedState)
				{
				case ToggleState.Selected:
					tweenColor.to = selectedColor;
					break;
					
				case ToggleState.Unselected:
					tweenColor.to = unselectedColor;
					break;
				}
			}
		}
	}		
}

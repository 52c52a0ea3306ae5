/*
 * Toggle that shows its state as a color. Each target widget gets the selected or unselected
 * color, and a TweenColor found among the children, if there is one, gets the same color as its
 * end value. The Disable state leaves all colors untouched.
 */
using UnityEngine;

namespace ui.common
{
    /// <summary>
    ///カラーを表示切り替えするトグル
    /// </summary>
    public class ToggleColor : ToggleBase
    {
        [SerializeField]
        private UIWidget[] targetWidgets;
        
        [SerializeField]
        private Color selectedColor;

        [SerializeField]
        private Color unselectedColor;

        private TweenColor tweenColor;


        private void Awake()
        {
            // When no widgets are set in the inspector, all widgets on this object and its
            // children are used.
            if (targetWidgets == null || targetWidgets.Length == 0)
            {
                targetWidgets = GetComponentsInChildren<UIWidget>();
            }

            // Every instance starts as Selected, set without raising the state event.
            SetSelectedFlagNotEvents(ToggleState.Selected);
        }

        protected override void ChangeDisplay(ToggleState state)
        {
            foreach (var widget in targetWidgets)
            {
                switch (selectedState)
                {
                    case ToggleState.Selected:
                        widget.color = selectedColor;
                        break;
                    case ToggleState.Unselected:
                        widget.color = unselectedColor;
                        break;
                    default:
                        break;
                }
            }

            // The tween is looked up once and cached; when none is found, the lookup repeats on
            // each redraw.
            if (tweenColor == null)
            {
                tweenColor = GetComponentInChildren<TweenColor>();
            }

            if (tweenColor != null)
            {
                switch (selectedState)
                {
                    case ToggleState.Selected:
                        // Only the tween's end color changes.
                        tweenColor.to = selectedColor;
                        break;
                    case ToggleState.Unselected:
                        tweenColor.to = unselectedColor;
                        break;
                    default:
                        break;
                }
            }

        }
    }
}

/*
 * Toggle states: Selected is 0, so it is the default.
 */
namespace ui {
namespace common {
/*
 * ToggleState
 */
public enum ToggleState : int
{
	Selected,
	Unselected,
	Disable,
};
}
}

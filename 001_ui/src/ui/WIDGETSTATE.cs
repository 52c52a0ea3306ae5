/*
 * Widget states; Enabled is 0, the default, and Disabled is 1.
 */
namespace ui {
namespace common {
/*
 * WidgetState
 */
public enum WidgetState : int
{
	Enabled,
	Disabled,
};
}
}

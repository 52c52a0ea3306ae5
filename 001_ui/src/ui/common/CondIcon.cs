/*
 * Adds nothing to CondImage; it is a separate component type with the same condition sprite
 * behaviour.
 */
namespace ui.common {
	public class CondIcon : CondImage {
	}
}

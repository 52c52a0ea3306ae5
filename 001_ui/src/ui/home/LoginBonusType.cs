/*
 * Names the two login bonus kinds, Daily (0) and Total (1).
 */
namespace ui.home
{
	public enum LoginBonusType
	{
		Daily,
		Total
	}
}

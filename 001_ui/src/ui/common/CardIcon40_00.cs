namespace ui.common
{
	/// <summary>
	/// Card icon of the inventory list; adds nothing to CardImage, all loading behaviour comes from
	/// that base class.
	/// </summary>
	public class CardIcon40_00 : CardImage
	{
	}
}

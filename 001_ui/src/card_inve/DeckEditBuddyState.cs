/*
 * Variant of the deck-edit state that also refuses card and warehouse selection.
 */
namespace card_inve
{
	internal class DeckEditBuddyState : DeckEditState
	{
		public override bool IsCardSelectable()
		{
			return false;
		}

		public override bool IsWarehouseSelectable()
		{
			return false;
		}
	}
}

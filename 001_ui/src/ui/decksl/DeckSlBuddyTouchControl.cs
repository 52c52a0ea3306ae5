/*
 * Touch control for buddy slots; it inherits all its behaviour from DeckListItemTouchControl.
 */
using UnityEngine;

namespace ui.decksl
{
	public class DeckSlBuddyTouchControl : DeckListItemTouchControl
	{
	}
}

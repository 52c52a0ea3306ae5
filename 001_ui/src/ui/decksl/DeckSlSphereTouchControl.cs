/*
 * Touch control for sphere slots; it inherits all its behaviour from DeckListItemTouchControl.
 */
using UnityEngine;

namespace ui.decksl
{
	public class DeckSlSphereTouchControl : DeckListItemTouchControl
	{
	}
}

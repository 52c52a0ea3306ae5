using UnityEngine;

namespace ui.common
{
	public class DeckArthurList : DynamicList
	{
		private void OnLeftButton( GameObject obj )
		{
			// Moves one item left and right; setItemIndex receives the index unclamped.
			setItemIndex( m_index-1,true );
		}

		private void OnRightButton( GameObject obj )
		{
			setItemIndex( m_index+1,true );
		}
	}
}

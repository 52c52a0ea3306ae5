/*
 * Steps the list's current item back or forward by one when a left or right button message
 * arrives.
 */
using UnityEngine;

namespace ui.common
{
	public class DeckArthurList : DynamicList
	{
		private void OnLeftButton( GameObject obj )
		{
			setItemIndex( item_index-1,true );
		}

		private void OnRightButton( GameObject obj )
		{
			setItemIndex( item_index+1,true );
		}
	}
}

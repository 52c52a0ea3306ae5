/*
 * Day list for a multi-day login bonus that can play the got animation on the child item with a
 * given index, and steps its index by one from the left and right buttons.
 */
using System.Linq;
using UnityEngine;

namespace ui.home
{
	public class BeginnerLoginBonusList : ui.common.DynamicList
	{
		// >> Unity
		
		// << Unity
		public void PlayGetAnimation(int index)
		{
			var itemIndex = index;
			
			var items = 
				GetComponentsInChildren<BeginnerLoginBonusListItem>();
			
			var item = items.FirstOrDefault(i => i.itemIndex == itemIndex);
			
			item.PlayGetAnimation();
		}
		
		private void OnLeftButton( GameObject obj )
		{
			setItemIndex( item_index - 1, true );
		}
		
		private void OnRightButton( GameObject obj )
		{
			setItemIndex( item_index + 1, true );
		}
	}
}

/*
 * List items of a text picker whose label text comes from one static callback that every item
 * shares, keyed by the item's index.
 */
using UnityEngine;

namespace ui.cmn
{
    public class CmnTextPickerItem : ui.common.DynamicPickerItem {

        [SerializeField]
        private UILabel itemLabel;

		//------------------------------
		public static event System.Func<int, string> OnItemUpdateFunc;

        protected override bool updateItem() {
			
			// With no callback the label keeps its current text.
			if(OnItemUpdateFunc == null) {
				return true;
			}

			itemLabel.text = OnItemUpdateFunc(index);
			return true;
		}

		public static void resetItemUpdateFunc()
		{
			if(OnItemUpdateFunc == null) {
				return;
			}
			OnItemUpdateFunc = null;
		}


	}

}

/*
 * Wraps a DynamicPicker of strings, reports the chosen index through OnDecisionButtonFunc and
 * optionally closes itself. Item text comes from the static CmnTextPickerItem callback, so each
 * initialize and each open clears that callback and subscribes this window's GetString. As a
 * result, the window opened last supplies the text for every picker item.
 */
using UnityEngine;

using ui.common;

namespace ui.cmn
{
    public class CmnTextPickerWindow : CmnWindowBase
    {
		[SerializeField]
		private DynamicPicker picker;
		

		//--------------------------------------------
		private string[]	viewTexts;

		public event System.Action<int> OnDecisionButtonFunc;	//決定ボタンを押したときのイベント登録

		public event System.Action OnCloseFunc;						//ウィンドウを閉じたときのイベント登録

        [SerializeField] private GameObject anm_scale_obj;
		//--------------------------------------------
		protected override bool DoInitialize()
		{
			CmnTextPickerItem.resetItemUpdateFunc();
			CmnTextPickerItem.OnItemUpdateFunc += GetString;

			return true;
        }

		public void OpenWithTextsAndIndex(string[] setViewText, int setIndex) {

			this.viewTexts	= setViewText;

			CmnTextPickerItem.resetItemUpdateFunc();
			CmnTextPickerItem.OnItemUpdateFunc += GetString;

			Open ();

            anm_scale_obj.SetActive(true);

			// viewTexts must be set and the callback hooked before the count and the refresh,
			// because updateItems pulls each label through GetString; the index is applied last.
			picker.setItemCount(viewTexts.Length);
			picker.updateItems();
			picker.setItemIndex(setIndex, false);
		}

        public void OpenWithIndex(int setIndex)
        {
            CmnTextPickerItem.resetItemUpdateFunc();
            CmnTextPickerItem.OnItemUpdateFunc += GetString;

            Open();

            // Reuses the texts and item count from the previous OpenWithTextsAndIndex.
            picker.setItemIndex(setIndex, false);
        }

		private string GetString(int setIndex) {
			// Null texts or an index at or past the end yield an empty label instead of throwing.
			if(viewTexts == null) {
				return string.Empty;
			}
			if(viewTexts.Length <= setIndex) {
				return string.Empty;
			}

			return viewTexts[setIndex];
		}

		public int selectIndex {
			get {
				return picker.item_select_index;
			}
		}
		//--------------------------------------------
		public bool autoClose		= true;
		//--------------------------------------------
        private void OnCloseButton(GameObject go)
        {
			Close ();
		}

		private void OnDecisionButton (GameObject go)
		{
			if (OnDecisionButtonFunc != null) {
				// The callback receives the picker's selection before any automatic close.
				OnDecisionButtonFunc (selectIndex);
			}

			if (autoClose) {
				Close ();

			}
		}

		private void Destroy() {
			CmnTextPickerItem.resetItemUpdateFunc();
		}

		protected override void DoDestroy() {
			CmnTextPickerItem.OnItemUpdateFunc -= GetString;
		}
		//--------------------------------------------
		protected override void DoClose() {
			if(OnCloseFunc != null) {
				OnCloseFunc();
			}
		}

		protected override void DoNotifyBack ()
		{
			OnCloseButton(null);
		}

	}
}

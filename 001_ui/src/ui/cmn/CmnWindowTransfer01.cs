/*
 * Single text-input dialog used for transfer codes, plus helpers that build and open it. Each
 * helper creates the prefab asynchronously and fills in the title, body, button labels,
 * placeholder and character limit. It then calls Initialize and Open with the submit callback. If
 * the object or its component is missing, nothing opens and the callback never runs. The left
 * button hands the typed value to the callback and leaves closing to it; the right button only
 * closes.
 */
using UnityEngine;
using System;

namespace ui.cmn
{
	public class CmnWindowTransfer01 : CmnWindowBase
	{
		// NGUI
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel bodyLabel;
		[SerializeField] private UILabel leftButtonLabel;
		[SerializeField] private UILabel rightButtonLabel;
		[SerializeField] private UILabel numberLabel;
		[SerializeField] private UILabel placeHolder;
		[SerializeField] private UIInput numberInput;

		//--------------
		private Action<CmnWindowTransfer01, string> onSubmitFunc;


		public string placeholder { set { placeHolder.text = value; } }

		public string title { set { titleLabel.text = value; } }
		public string body { set { bodyLabel.text = StrTable.convTag(value); } }
		public string leftButton { set { leftButtonLabel.text = value; } }
		public string rightButton { set { rightButtonLabel.text = value; } }
		/// <summary>
		/// Limits typed characters through the input's maxChars; the getter is private.
		/// </summary>
		public int numberMax { private get { return numberInput.maxChars; } set { numberInput.maxChars = value; } }
		public UIInput.KeyboardType keyboardType { set { numberInput.type = value; } }

		//--------------------------------
		private void OnLeftButton(GameObject go)
		{
			if(onSubmitFunc != null)
				onSubmitFunc(this, numberInput.value);
			else
				Close();
		}

		//--------------------------------
		private void OnRightButton(GameObject go)
		{
			Close();
		}

		//--------------------------------
		public void Open(Action<CmnWindowTransfer01, string> onSubmit)
		{
			onSubmitFunc = onSubmit;

			Open();
		}

		//--------------------------------
		private void Update()
		{
			// isBlanked is true when the input holds text or has focus; the number label then
			// shows and the placeholder hides. An empty, unfocused input shows the placeholder
			// instead.
			bool isBlanked = !string.IsNullOrEmpty(numberInput.value) || numberInput.isSelected;
			numberLabel.gameObject.SetActive(isBlanked);
			placeHolder.gameObject.SetActive(!isBlanked);
		}
	}

	//================================================================================
	public static class CmnWindowTransfer01Ex
	{
		//--------------------------------
		public static void OpenInputContinueUserId(Action<CmnWindowTransfer01, string> onSubmit)
		{
			// Uses the center anchor and layer N, limits input to the invite id length, and leaves
			// the keyboard type unchanged.
			UIMgr.create2DAsync("Cmn_WindowTransfer01", Global.ANCHOR.C, Global.LAYER.N, go =>
			{
				if(go == null)
					return;

				CmnWindowTransfer01 comp = go.GetComponent<CmnWindowTransfer01>();
				if(comp == null)
					return;

				comp.title = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 2);
				comp.body = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 3);
				comp.leftButton = StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2);
				comp.rightButton = StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11);

				comp.placeholder = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 4);
				comp.numberMax = Const.INVITEID_MAX;

				comp.Initialize();
				comp.Open(onSubmit);
			});
		}

		//--------------------------------
		public static void OpenInputInheritCode(Action<CmnWindowTransfer01, string> onSubmit)
		{
			UIMgr.create2DAsync("Cmn_WindowTransfer01", Global.ANCHOR.C, Global.LAYER.N, go =>
			{
				if(go == null)
					return;

				CmnWindowTransfer01 comp = go.GetComponent<CmnWindowTransfer01>();
				if(comp == null)
					return;

				comp.title = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 2);
				comp.body = "UI修正待ちです\nここに [引き継ぎコードを入力してください]";
				comp.leftButton = StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2);
				comp.rightButton = StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11);

				comp.placeholder = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 5);
				comp.numberMax = Const.SHARE_CODE_LEN;
				// Unlike the user id variant, this one sets the keyboard type to Default and
				// limits input to the share code length.
				comp.keyboardType = UIInput.KeyboardType.Default;

				comp.Initialize();
				comp.Open(onSubmit);
			});
		}
	}

} // namespace ui.cmn

/*
 * Dialog with two text inputs, an invite id and a share code, plus a helper that builds it. The
 * helper creates the prefab asynchronously, sets the texts and both placeholders, then calls
 * Initialize and Open. It does nothing if the object or component is missing. The left button
 * passes both entered values to the callback, which must close the window itself; the right button
 * only closes.
 */
using UnityEngine;
using System;

namespace ui.cmn
{
	public class CmnWindowTransfer04 : CmnWindowBase
	{
		/// <summary>
		/// A plain serializable class rather than a component, so Unity never calls its Update on
		/// its own; the window's Update calls it for both fields every frame.
		/// </summary>
		[Serializable]
		public class InputField
		{
			// NGUI
			[SerializeField] private UILabel label;
			[SerializeField] private UILabel placeHolder;
			[SerializeField] private UIInput input;

			public string placeholder { set { placeHolder.text = value; } }

			/// <summary>
			/// Returns the label's text, not the input's value.
			/// </summary>
			public string number { get { return label.text; } }

			//--------------------------------
			public void Update()
			{
				// Text or focus shows the label and hides the placeholder; an empty, unfocused
				// input shows the placeholder.
				bool isBlanked = !string.IsNullOrEmpty(input.value) || input.isSelected;
				label.gameObject.SetActive(isBlanked);
				placeHolder.gameObject.SetActive(!isBlanked);
			}
		}

		// NGUI
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel bodyLabel;
		[SerializeField] private UILabel footerLabel;
		[SerializeField] private UILabel leftButtonLabel;
		[SerializeField] private UILabel rightButtonLabel;
		[SerializeField] private InputField inviteId;
		[SerializeField] private InputField shareCode;

		//--------------
		private Action<CmnWindowTransfer04, string, string> onSubmitFunc;

		//--------------------------------
		public InputField inviteIdInput { get { return inviteId; } }
		public InputField shareCodeInput { get { return shareCode; } }

		public string title { set { titleLabel.text = value; } }
		public string body { set { bodyLabel.text = StrTable.convTag(value); } }
		public string footer { set { footerLabel.text = StrTable.convTag(value); } }
		public string leftButton { set { leftButtonLabel.text = value; } }
		public string rightButton { set { rightButtonLabel.text = value; } }

		//--------------------------------
		private void OnLeftButton(GameObject go)
		{
			// The invite id is passed first, then the share code.
			if(onSubmitFunc != null)
				onSubmitFunc(this, inviteId.number, shareCode.number);
			else
				Close();
		}

		//--------------------------------
		private void OnRightButton(GameObject go)
		{
			Close();
		}

		//--------------------------------
		public void Open(Action<CmnWindowTransfer04, string, string> onSubmit)
		{
			onSubmitFunc = onSubmit;

			Open();
		}

		//--------------------------------
		private void Update()
		{
			inviteId.Update();
			shareCode.Update();
		}
	}

	//================================================================================
	public static class CmnWindowTransfer04Ex
	{
		//--------------------------------
		public static void OpenShareCodeInput(Action<CmnWindowTransfer04, string, string> onSubmit)
		{
			UIMgr.create2DAsync("Cmn_WindowTransfer04", Global.ANCHOR.C, Global.LAYER.N, go =>
			{
				if(go == null)
					return;

				CmnWindowTransfer04 comp = go.GetComponent<CmnWindowTransfer04>();
				if(comp == null)
					return;

				comp.title = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 2);
				comp.body = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 3);
				comp.footer = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 6);
				comp.leftButton = StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 2);
				comp.rightButton = StaticStrTable.getString(StaticStrTable.MAIN_ID.COMMON, 0, 11);

				comp.inviteIdInput.placeholder = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 4);
				comp.shareCodeInput.placeholder = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 5);

				comp.Initialize();
				comp.Open(onSubmit);
			});
		}
	}

} // namespace ui.cmn

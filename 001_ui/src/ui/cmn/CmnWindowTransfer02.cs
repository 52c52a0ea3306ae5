/*
 * Two-choice dialog and the helpers that build it. The left button reports Choice1 and the right
 * button Choice2 to the callback, which must close the window itself. With no callback, either
 * button just closes. The close button always closes without calling back. Each helper creates the
 * prefab asynchronously, sets the four texts, then calls Initialize and Open, and does nothing if
 * the object or component is missing.
 */
using UnityEngine;
using System;

namespace ui.cmn
{
	public class CmnWindowTransfer02 : CmnWindowBase
	{
		public enum Choices
		{
			Choice1,
			Choice2,
		}

		// NGUI
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel bodyLabel;
		[SerializeField] private UILabel button1Label;
		[SerializeField] private UILabel button2Label;
		[SerializeField] private GameObject closeButton;

		//--------------
		private Action<CmnWindowTransfer02, Choices> onSubmitFunc;

		//--------------------------------
		public string title { set { titleLabel.text = value; } }
		/// <summary>
		/// Only the body passes through StrTable.convTag; title and button texts are shown exactly
		/// as given.
		/// </summary>
		public string body { set { bodyLabel.text = StrTable.convTag(value); } }
		public string button1 { set { button1Label.text = value; } }
		public string button2 { set { button2Label.text = value; } }

		//--------------------------------
		private void OnLeftButton(GameObject go)
		{
			if(onSubmitFunc != null)
				onSubmitFunc(this, Choices.Choice1);
			else
				Close();
		}

		//--------------------------------
		private void OnRightButton(GameObject go)
		{
			if(onSubmitFunc != null)
				onSubmitFunc(this, Choices.Choice2);
			else
				Close();
		}

		//--------------------------------
		private void OnCloseButton()
		{
			Close();
		}

		//--------------------------------
		public void Open(Action<CmnWindowTransfer02, Choices> onSubmit)
		{
			onSubmitFunc = onSubmit;

			Open();
		}
	}

	//================================================================================
	public static class CmnWindowTransfer02Ex
	{
		//--------------------------------
		public static void OpenSelectNewGameOrContinue(Action<CmnWindowTransfer02, CmnWindowTransfer02.Choices> cb)
		{
			// Opens on layer N with all four texts taken from the INHERIT table.
			UIMgr.create2DAsync("Cmn_WindowTransfer02", Global.ANCHOR.C, Global.LAYER.N, go =>
			{
				if(go == null)
					return;

				CmnWindowTransfer02 comp = go.GetComponent<CmnWindowTransfer02>();
				if(comp == null)
					return;

				comp.title = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 16);
				comp.body = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 10);
				comp.button1 = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 0);
				comp.button2 = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 0, 1);

				comp.Initialize();
				comp.Open(cb);
			});
		}

		//--------------------------------
		public static void OpenSelectContinueType(Action<CmnWindowTransfer02, CmnWindowTransfer02.Choices> cb, Action OnOpen = null, Global.LAYER layer = Global.LAYER.N)
		{
			// The caller can choose the layer, which defaults to N. OnOpen, if given, runs right
			// after Open inside the same creation callback, so it always sees the window already
			// opened.
			UIMgr.create2DAsync("Cmn_WindowTransfer02", Global.ANCHOR.C, layer, go =>
			{
				if(go == null)
					return;

				CmnWindowTransfer02 comp = go.GetComponent<CmnWindowTransfer02>();
				if(comp == null)
					return;

				comp.title = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 2, 3);
				comp.body = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 2, 0);
				comp.button1 = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 2, 1);
				comp.button2 = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 2, 2);

				comp.Initialize();
				comp.Open(cb);

				if(OnOpen != null)
					OnOpen();
			});
		}
	}

} // namespace ui.cmn

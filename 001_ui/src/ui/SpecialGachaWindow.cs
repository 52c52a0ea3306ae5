/*
 * Gacha popup: Open queues creation data whose callback wires the gacha, lineup and banner buttons
 * to the PopupModel and lets the model push new parameters back through updateUIEvent. Cancelling
 * or pressing back raises a yes/no dialog whose open and close callbacks track
 * isOpenConfirmWindow. A yes sends the popup through PopupMgr and closes the window when the send
 * completes, and is_busy blocks repeat sends in the meantime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class SpecialGachaWindow : PopupWindowBase
	{
		public Action clickGachaButtonEvent = () => {};
		public Action clickLineupButtonEvent = () => {};
		private bool isOpenConfirmWindow;
		static public void Open(Dictionary<string, string> param_)
		{
			TSingleton<WindowMgr>.Instance.addOpenRequest(create(param_));
		}

		static private WindowMgr.CreateData create(Dictionary<string, string> param_)
		{
			return new WindowMgr.CreateData()
			{ 
				uiPrefabName = "Popup_WindowGacha",
				kind = WindowMgr.KIND.POPUP,
				createCb = (GameObject popup_) =>
				{
					if(popup_ == null)
					{
						return;
					}

					var window = popup_.GetComponent<SpecialGachaWindow>();
					var model = popup_.GetComponent<PopupModel>();
					var popupMgr = ServiceLocator<PopupMgr>.Instance;
					model.Init(popupMgr.currentPopupInfo);
					window.clickGachaButtonEvent = () =>
					{		
						// Gacha is refused with an error dialog when the 1048576 bit of
						// unlock_feature_flag is clear.
						if((TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag & 1048576L) == 0)
						{
							string err = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
							TSingleton<DialogMgr>.Instance.openErrorDialogDefault(err , DialogMgr.ERROR_DIALOG_CB.CLOSE);
							return;
						}
						model.PlayGacha();
					};
					window.clickLineupButtonEvent = () =>
					{
						model.OpenGachaLineUpWindow();
					};
					window.clickBannerButtonEvent = () =>
					{
						model.OpenWebView();
					};
					// Lets the model redraw the window later with new parameters.
					model.updateUIEvent = (Dictionary<string, string> dic) =>
					{
						window.UpdateUI(dic);
					};
					popup_.SetActive(false);
					DontDestroyOnLoad (popup_);
					window.UpdateUI(param_);
				}
			};
		}
		
		protected override void UpdateUIOverride(Dictionary<string, string> param_)
		{
			base.UpdateUIOverride(param_);
		}

		private void OnCancelButton(GameObject go)
		{
			TSingleton<DialogMgr>.Instance.openTwoBtnDialog (
				StrTable.getString(100, 0, 13)
				, StrTable.getString(StrTable.MAIN_ID.POPUP, 1, 0)
				, StrTable.getString(100, 0, 0)
				, StrTable.getString(100, 0, 10)
				, () => {
					Dbg.Log("yes");
					if(is_busy){
						return;
					}

					// A yes that arrives after the dialog has reported closing is dropped.
					if(!isOpenConfirmWindow)
					{
						return;
					}
					this.is_busy = true;
					var popupMgr = ServiceLocator<PopupMgr>.Instance;
					popupMgr.PopupExecSend (() => 
						{
							// is_busy is cleared only in the send's completion callback, so later
							// yes presses stay blocked until it runs.
							this.is_busy = false;
							this.Close();
						});
				}
				, () => {
					Dbg.Log("no");
				}
				, () =>
				{
					isOpenConfirmWindow = true;
					Dbg.Log("open");
				}
				, () =>
				{
					isOpenConfirmWindow = false;
					Dbg.Log("close");
				}
				, true, Global.LAYER.N);
		}
		private void OnGachaButton(GameObject go)
		{
			if(!this.isBtnEnabled())
			{
				return;
			}
			Dbg.Log("OnGachaButton:" + go.name);
			clickGachaButtonEvent();
		}
		private void OnLineupButton(GameObject go)
		{
			Dbg.Log("OnLineupButton:" + go.name);
			clickLineupButtonEvent();
		}

		protected override void DoDestroy ()
		{
			clickGachaButtonEvent = null;
			clickLineupButtonEvent = null;
			base.DoDestroy ();
		}

		protected override void DoNotifyBack ()
		{
			// While the confirm dialog is open, a back press does not stack another dialog.
			if (isOpenConfirmWindow) {
				return;
			}
			OnCancelButton(null);
		}
	}
}

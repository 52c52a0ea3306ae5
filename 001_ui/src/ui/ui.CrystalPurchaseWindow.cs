/*
 * Queues the crystal shop popup with WindowMgr. Once its prefab is created, it wires the window's
 * buy and banner buttons to the PopupModel bound to the current popup, hides the object, keeps it
 * across scene loads and fills it from the given parameters. Buying is refused with an error
 * dialog unless the matching bit of unlock_feature_flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class CrystalPurchaseWindow : PopupWindowBase
	{
		public event Action clickedBuybuttonEvent = delegate
		{
		};

		public static void Open(Dictionary<string, string> param)
		{
			TSingleton<WindowMgr>.Instance.addOpenRequest(create(param));
		}

		private static WindowMgr.CreateData create(Dictionary<string, string> param)
		{
			return new WindowMgr.CreateData
			{
				uiPrefabName = "Popup_WindowCrystalShop",
				kind = WindowMgr.KIND.POPUP,
				createCb = delegate(GameObject go)
				{
					if (go == null)
					{
						return;
					}
					GameObject gameObject = go;
					CrystalPurchaseWindow window = gameObject.GetComponent<CrystalPurchaseWindow>();
					PopupModel popupModel = gameObject.GetComponent<PopupModel>();
					PopupMgr instance = ServiceLocator<PopupMgr>.Instance;
					popupModel.Init(instance.currentPopupInfo);
					window.clickedBuybuttonEvent = delegate
					{
						if ((TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag & 33554432L) == 0L)
						{
							string contents = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
							TSingleton<DialogMgr>.Instance.openErrorDialogDefault(contents, DialogMgr.ERROR_DIALOG_CB.CLOSE);
						}
						else
						{
							popupModel.BuyCrystal();
						}
					};
					window.clickBannerButtonEvent = delegate
					{
						popupModel.OpenWebView();
					};
					popupModel.updateUIEvent = delegate(Dictionary<string, string> x)
					{
						window.UpdateUI(x);
					};
					// Hidden here; the UpdateUI call below activates the object again.
					gameObject.SetActive(false);
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
					window.UpdateUI(param);
				}
			};
		}

		private void OnBuyButton(GameObject go)
		{
			this.clickedBuybuttonEvent();
		}

		protected override void DoDestroy()
		{
			// Cleared on destroy so the handler that captures the popup model is released.
			this.clickedBuybuttonEvent = null;
			base.DoDestroy();
		}
	}
}

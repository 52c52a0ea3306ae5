/*
 * Queues a plain information popup. Once created, it binds the PopupModel to the current popup,
 * hides the object, keeps it across scene loads and fills it through UpdateUI, which activates it
 * again. It wires no buttons of its own, so its banner event stays the base class's empty default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class InformationWindow : PopupWindowBase
	{
		public static void Open(Dictionary<string, string> param)
		{
			TSingleton<WindowMgr>.Instance.addOpenRequest(create(param));
		}

		private static WindowMgr.CreateData create(Dictionary<string, string> param)
		{
			return new WindowMgr.CreateData
			{
				uiPrefabName = "Popup_WindowInfo",
				kind = WindowMgr.KIND.POPUP,
				createCb = delegate(GameObject go)
				{
					if (go == null)
					{
						return;
					}
					GameObject gameObject = go;
					InformationWindow window = gameObject.GetComponent<InformationWindow>();
					PopupMgr instance = ServiceLocator<PopupMgr>.Instance;
					PopupModel popupModel = gameObject.GetComponent<PopupModel>();
					popupModel.Init(instance.currentPopupInfo);
					gameObject.SetActive(false);
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
					window.UpdateUI(param);
				}
			};
		}

		protected override void UpdateUIOverride(Dictionary<string, string> param)
		{
			base.UpdateUIOverride(param);
		}
	}
}

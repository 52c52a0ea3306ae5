/*
 * Queues the quest invitation popup and, on creation, binds it to the current popup's PopupModel.
 * The banner opens the model's web view. The decision button asks the model to start the quest and
 * closes the window when ChallengeQuest returns false. Unlike the other popups here, UpdateUI runs
 * before the object is hidden. UpdateUI itself activates it, so the window ends up inactive after
 * creation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class InduceQuestWindow : PopupWindowBase
	{
		public Action clickDecisionButtonEvent = delegate
		{
		};

		public static void Open(Dictionary<string, string> param)
		{
			TSingleton<WindowMgr>.Instance.addOpenRequest(create(param));
		}

		public static WindowMgr.CreateData create(Dictionary<string, string> param)
		{
			return new WindowMgr.CreateData
			{
				uiPrefabName = "Popup_WindowQuest",
				kind = WindowMgr.KIND.POPUP,
				createCb = delegate(GameObject go)
				{
					if (go == null)
					{
						return;
					}
					GameObject gameObject = go;
					InduceQuestWindow window = gameObject.GetComponent<InduceQuestWindow>();
					PopupModel popupModel = gameObject.GetComponent<PopupModel>();
					PopupMgr instance = ServiceLocator<PopupMgr>.Instance;
					popupModel.Init(instance.currentPopupInfo);
					window.clickBannerButtonEvent = delegate
					{
						popupModel.OpenWebView();
					};
					window.clickDecisionButtonEvent = delegate
					{
						if (!popupModel.ChallengeQuest())
						{
							window.Close();
						}
					};
					window.UpdateUI(param);
					gameObject.SetActive(false);
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
				}
			};
		}

		protected override void UpdateUIOverride(Dictionary<string, string> param)
		{
			base.UpdateUIOverride(param);
		}

		private void OnClickDecisionButton(GameObject go)
		{
			Dbg.Log("OnClickDecisionButton:" + go.name);
			this.clickDecisionButtonEvent();
		}

		protected override void DoDestroy()
		{
			// Cleared on destroy so the closure holding the model and window is released.
			this.clickDecisionButtonEvent = null;
			base.DoDestroy();
		}
	}
}

/*
 * Builds the special big-banner popup through create, whose callback binds banner clicks to the
 * PopupModel's web view and reads the popup type from PopupMgr's current info. UpdateUIOverride
 * switches on that type: the two shop types show the decision button, labelled from the Button
 * parameter when it is present, and the gacha type shows the gacha root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class SpecialBigBannerWindow : PopupWindowBase
	{
		[SerializeField] private UILabel m_button_text;
		[SerializeField] private GameObject m_gacha_root;
		[SerializeField] private common.ButtonEvents m_button_event;
		public Action clickInfomationButtonEvent = () => {};
		public Action clickDecisionButtonEvent = () => {};	
		/// <summary>
		/// Until create replaces it, the type that UpdateUIOverride reads is sizeof_POPUP_TYPE.
		/// </summary>
		public Func <POPUP_TYPE> windowTypeFunc = () => {return POPUP_TYPE.sizeof_POPUP_TYPE;};

		static public WindowMgr.CreateData create(Dictionary<string, string> param_)
		{
			return new WindowMgr.CreateData()
			{ 
				uiPrefabName = "Popup_WindowSpecial",
				kind = WindowMgr.KIND.POPUP,
				createCb = (GameObject popup_) =>
				{
					if(popup_ == null)
					{
						return;
					}

					var window = popup_.GetComponent<SpecialBigBannerWindow>();
					var model = popup_.GetComponent<PopupModel>();
					var popupMgr = ServiceLocator<PopupMgr>.Instance;
					model.Init(popupMgr.currentPopupInfo);
					window.clickBannerButtonEvent = () =>
					{
						model.OpenWebView();
					};
					

					window.windowTypeFunc = () =>
					{
						// The raw popup_type is cast on each call, so the switch follows whatever
						// info is current at update time.
						return (POPUP_TYPE)popupMgr.currentPopupInfo.popup_type;
					};

					window.UpdateUI(param_);
					popup_.SetActive(false);
					DontDestroyOnLoad (popup_);
				}
			};
		}

		protected override void UpdateUIOverride(Dictionary<string, string> param_)
		{
			switch (windowTypeFunc())
			{
				case POPUP_TYPE.ITEM_SHOP:
				case POPUP_TYPE.CRYSTAL_SHOP:
					m_gacha_root.gameObject.SetActive(false);
					m_button_event.gameObject.SetActive(true);
					if(param_.ContainsKey(PopupModel.UpdateParam.Button))
					{
						m_button_text.text = param_[PopupModel.UpdateParam.Button];
					}
					break;
				case POPUP_TYPE.GACHA:
					m_gacha_root.gameObject.SetActive(true);
					m_button_event.gameObject.SetActive(false);
					break;
				default:
					break;
			}
			base.UpdateUIOverride(param_);

			
		}

		private void OnClickDecisionButton(GameObject go)
		{
			Dbg.Log ("OnClickDecisionButton:" + go.name);
			clickDecisionButtonEvent();
			// After the event runs, Cmn_Window09 is loaded asynchronously at anchor C on layer N
			// and deactivated as soon as it arrives; a null result is ignored.
			UIMgr.create2DAsync("Cmn_Window09", Global.ANCHOR.C, Global.LAYER.N, (GameObject b) => 
				{
					if (b == null)
					{
						return ;
					}
					b.SetActive(false);
				}, this);
		}

		private void OnGachaButton(GameObject go)
		{
			Dbg.Log ("OnGachaButton:" + go.name);
		}

		private void OnLineupButton(GameObject go)
		{
			Dbg.Log ("OnLineupButton:" + go.name);
		}
	}
}

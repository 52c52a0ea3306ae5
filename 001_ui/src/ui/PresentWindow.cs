/*
 * Builds the present popup: the static Open queues creation data with WindowMgr, and its callback
 * binds the prefab's PresentWindow to its PopupModel and to PopupMgr's current popup info. The
 * banner and information buttons open the model's web view. The decision button sends the popup
 * through PopupMgr and then switches to party editing, and UpdateUIOverride chooses whether to
 * show the reward icon or the information button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	public class PresentWindow : PopupWindowBase
	{
		[SerializeField] private common.ButtonEvents m_infomation_button;
		[SerializeField] private common.RewardIcon m_reward_icon;
		public Func <proto.RewardInfo> rewardInfoFunc = () => { return null; };
		public Action clickInfomationButtonEvent = () => {};
		public Action clickDecisionButtonEvent = () => {};		

		static public void Open(Dictionary<string, string> param_)
		{
			TSingleton<WindowMgr>.Instance.addOpenRequest(create(param_));
		}

		static public WindowMgr.CreateData create(Dictionary<string, string> param_)
		{
			return new WindowMgr.CreateData()
			{ 
				uiPrefabName = "Popup_WindowPresent",
				kind = WindowMgr.KIND.POPUP,
				createCb = (GameObject popup_) =>
				{
					if(popup_ == null)
					{
						return;
					}

					var window = popup_.GetComponent<PresentWindow>();
					var model = popup_.GetComponent<PopupModel>();
					var popupMgr = ServiceLocator<PopupMgr>.Instance;
					model.Init(popupMgr.currentPopupInfo);
					window.clickBannerButtonEvent = () =>
					{
						model.OpenWebView();
					};
					window.clickInfomationButtonEvent = () =>
					{
						model.OpenWebView();
					};
					if(popupMgr.currentPopupInfo.item_icon != null)
					{
						// The lambda reads currentPopupInfo each time it runs and returns its
						// first item_icon entry; without item_icon the default that returns null
						// stays.
						window.rewardInfoFunc = () =>
						{
							return popupMgr.currentPopupInfo.item_icon[0];
						};
					}
					window.clickDecisionButtonEvent = () =>
					{		
						// When the 64 bit of unlock_feature_flag is clear, an error dialog is
						// shown and nothing is sent.
						if((TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag & 64L) == 0)
						{
							string err = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
							TSingleton<DialogMgr>.Instance.openErrorDialogDefault(err , DialogMgr.ERROR_DIALOG_CB.CLOSE);
							return;
						}
						ServiceLocator<PopupMgr>.Instance.PopupExecSend(()=>
						{
							TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(scene.SimpleSceneMgr.GROUP_OF_TYPE.PartyEdit);
						});
						
					};
					window.UpdateUI(param_);
					// The popup is built hidden and kept across scene loads, though WindowBase
					// still destroys it when a scene change starts.
					popup_.SetActive(false);
					DontDestroyOnLoad (popup_);
				}
			};
		}

		protected override void UpdateUIOverride(Dictionary<string, string> param_)
		{
			// The checks run in order: BannerUrl hides both; otherwise a reward shows only the
			// icon; otherwise BannerOpenUrl shows only the information button; otherwise both stay
			// hidden. For example, with no BannerUrl and a reward whose num is 3, the icon shows
			// and setReward gets true.
			if(param_.ContainsKey(PopupModel.UpdateParam.BannerUrl))
			{
				m_reward_icon.gameObject.SetActive(false);
				m_infomation_button.gameObject.SetActive(false);
			}
			else if(rewardInfoFunc() != null)
			{
				m_reward_icon.gameObject.SetActive(true);
				m_reward_icon.setReward(rewardInfoFunc(),rewardInfoFunc().num > 1);
				m_infomation_button.gameObject.SetActive(false);
			}
			else if(param_.ContainsKey(PopupModel.UpdateParam.BannerOpenUrl))
			{
				m_reward_icon.gameObject.SetActive(false);
				m_infomation_button.gameObject.SetActive(true);
			}
			else
			{
				m_reward_icon.gameObject.SetActive(false);
				m_infomation_button.gameObject.SetActive(false);
			}
			base.UpdateUIOverride(param_);
		}

		private void OnClickInformationButton(GameObject go)
		{
			Dbg.Log ("OnClickDetailButton:" + go.name);
			clickInfomationButtonEvent();
		}
		private void OnClickDecisionButton(GameObject go)
		{
			Dbg.Log ("OnClickDecisionButton:" + go.name);
			clickDecisionButtonEvent();
		}

		protected override void DoDestroy ()
		{
			// Dropping the delegates before base cleanup releases the model and manager references
			// their lambdas hold.
			rewardInfoFunc = null;
			clickInfomationButtonEvent = null;
			clickDecisionButtonEvent = null;
			base.DoDestroy ();
		}
	}
}

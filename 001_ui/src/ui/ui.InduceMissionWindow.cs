/*
 * Opens a popup that points the player to a mission. create wires the window to the PopupModel of
 * the current popup. The base class's UpdateUI ends in UpdateUIOverride here, which shows the
 * banner note, mission name, challenge button and reward list. The list items read the same popup
 * mission by index, so the count set here must match its reward array. The detail button creates a
 * MissionDetailWindow on first use and reopens it later. The decision button challenges the
 * mission only when its feature flag bit is set.
 */
using proto;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ui.common;
using UnityEngine;

namespace ui
{
	public class InduceMissionWindow : PopupWindowBase
	{
		[SerializeField]
		private UILabel m_mission_name_label;

		[SerializeField]
		private GameObject m_banner_root;

		[SerializeField]
		private UILabel m_note_label;

		[SerializeField]
		private GameObject challengeBtn;

		[SerializeField]
		private DynamicList rewardList;

		[SerializeField]
		private DynamicListItem baseListItem;

		private MissionDetailWindow missionDetailWindow;

		/// <summary>
		/// Matches the literal 4 that UpdateUIOverride uses to decide both scrolling and centring.
		/// </summary>
		private const int maxItemCount = 4;

		public Func<MissionInfo> missionInfoFunc = () => null;

		public Action clickDecisionButtonEvent = delegate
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
				kind = WindowMgr.KIND.POPUP,
				uiPrefabName = "Popup_WindowMission",
				createCb = delegate(GameObject go)
				{
					if (go == null)
					{
						return;
					}
					GameObject gameObject = go;
					InduceMissionWindow window = gameObject.GetComponent<InduceMissionWindow>();
					PopupModel popupModel = gameObject.GetComponent<PopupModel>();
					PopupMgr popupmgr = ServiceLocator<PopupMgr>.Instance;
					popupModel.Init(popupmgr.currentPopupInfo);
					// Reads the popup param when it is called, not when it is wired, so it follows
					// the current param; a popup sent without its mission gives null.
					window.missionInfoFunc = (() => (popupmgr.currentPopupInfo.mission != null) ? popupmgr.currentPopupInfo.mission[0] : null);
					window.clickBannerButtonEvent = delegate
					{
						popupModel.OpenWebView();
					};
					window.clickDecisionButtonEvent = delegate
					{
						// Without this feature bit, the player sees an error dialog and the
						// mission is not challenged.
						if ((TSingleton<GameMgr>.Instance.NotificationInfo.unlock_feature_flag & 134217728L) == 0L)
						{
							string title = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
							TSingleton<DialogMgr>.Instance.openErrorDialogDefault(title, DialogMgr.ERROR_DIALOG_CB.CLOSE);
						}
						else
						{
							popupModel.ChallengeMission();
						}
					};
					gameObject.SetActive(false);
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
					window.UpdateUI(param);
				}
			};
		}

		protected override void UpdateUIOverride(Dictionary<string, string> param)
		{
			PopupMgr popupmgr = ServiceLocator<PopupMgr>.Instance;
			// With a banner URL, the body text moves into the note label and the plain body label
			// is hidden. Without one, only the note is hidden.
			if (!param.ContainsKey(PopupModel.UpdateParam.BannerUrl))
			{
				this.m_note_label.gameObject.SetActive(false);
			}
			else
			{
				if (this.m_body != null)
				{
					this.m_body.gameObject.SetActive(false);
				}
				this.m_note_label.text = StrTable.convTag(param[PopupModel.UpdateParam.Body]);
				this.m_banner_root.gameObject.SetActive(true);
			}
			if (popupmgr.currentPopupInfo.mission != null && this.challengeBtn != null)
			{
				// The challenge button shows only when the first mission has a URL.
				bool active = !string.IsNullOrEmpty(popupmgr.currentPopupInfo.mission[0].open_url);
				this.challengeBtn.SetActive(active);
			}
			if (param.ContainsKey(PopupModel.UpdateParam.MissionName))
			{
				this.m_mission_name_label.text = StrTable.convTag(param[PopupModel.UpdateParam.MissionName]);
			}
			MissionInfo missionInfo = this.missionInfoFunc();
			if (missionInfo != null && missionInfo.rewards != null && this.rewardList != null)
			{
				int rewardCount = missionInfo.rewards.Length;
				UnityEngine.Debug.Log(rewardCount);
				// Resets the list to its first item before the count is set, so it starts at the
				// first reward.
				this.rewardList.setItemIndex(0, false);
				this.rewardList.setItemCount(rewardCount, rewardCount);
				// Scrolls horizontally only past 4 rewards. Example: 6 rewards with an item width of
				// 100 give a clamp to 4 and x = -200.
				this.rewardList.scroll = ((rewardCount <= 4) ? CtrlClip.SCROLL.NONE : CtrlClip.SCROLL.H);
				rewardCount = Math.Min(4, rewardCount);
				Vector3 iV_Size = this.baseListItem.size;
				Vector3 localPosition = this.rewardList.transform.localPosition;
				// Shifts the list left by half the width of the visible items, so they sit centred
				// on the list's parent origin.
				float x = -(iV_Size.x * (float)rewardCount) / 2f;
				this.rewardList.transform.localPosition = new Vector3(x, localPosition.y, localPosition.z);
				this.rewardList.updateItems();
			}
		}

		private void setupRewardIcon(RewardIcon rewardIcon, RewardInfo reward)
		{
			rewardIcon.setReward(reward, true, false);
			rewardIcon.gameObject.SetActive(true);
		}

		private void OnClickDetailButton(GameObject go)
		{
			Dbg.Log("OnClickDetailButton:" + go.name);
			// The first click loads the detail window asynchronously and opens it once loaded.
			// Later clicks reopen the same instance with the current mission.
			if (this.missionDetailWindow == null)
			{
				UIMgr.create2DAsync("Mission_InfoWindow", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject win)
				{
					if (win == null)
					{
						return;
					}
					this.missionDetailWindow = win.GetComponent<MissionDetailWindow>();
					this.missionDetailWindow.Open(this.missionInfoFunc());
				}, this);
			}
			else
			{
				this.missionDetailWindow.Open(this.missionInfoFunc());
			}
		}

		private void OnClickDecisionButton(GameObject go)
		{
			Dbg.Log("OnClickDecisionButton:" + go.name);
			this.clickDecisionButtonEvent();
		}

		protected override void DoDestroy()
		{
			// Drops the delegates, which capture the popup manager and model.
			this.missionInfoFunc = null;
			this.clickDecisionButtonEvent = null;
			base.DoDestroy();
		}
	}
}

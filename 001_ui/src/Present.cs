/*
 * Drives a present-box scene with two views, a list of received presents (box) and a history list
 * (log). Start-up asks the present manager for data if it has none yet, then polls each frame
 * until it reports initialised before playing the opening animations and showing the box.
 * Switching views hides one group of Present_InOut panels, animates the other in, and rewires the
 * shared side buttons by changing the method name each UIButtonMessage sends. Receiving everything
 * goes from a server request through a result dialog to a coroutine that shows any titles gained,
 * one dialog at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Present : TSceneBaseBehaviourSingleton<Present>
{
	/// <summary>
	/// Values are indices into updateFunctions; none (3) is past the table's end, so OnUpdate's
	/// "&lt; 3" check makes it a no-op state.
	/// </summary>
	private enum UPDATE_TYPE
	{
		init,
		show_box,
		show_log,
		none
	}

	/// <summary>
	/// Filled once by the inout_list getter and never refreshed. FindObjectsOfType skips inactive
	/// objects, so the first read must happen while the panels are still active, which
	/// setInOutActive(false) in PostStart ensures.
	/// </summary>
	private Present_InOut[] m_inout_list;

	/// <summary>
	/// Runs when the last counted in/out animation finishes. It is cleared before it runs, so it
	/// fires at most once.
	/// </summary>
	private Action endInoutCallback;

	/// <summary>
	/// Animations still pending. ChangeInOut resets it and InoutCallback counts it down.
	/// </summary>
	private int change_inout_num;

	private Present.UPDATE_TYPE update_type = Present.UPDATE_TYPE.none;

	private ui.cmn.PresentFilterPopup filterPopup;

	[SerializeField]
	private GameObject m_present_box;

	private ui.common.DynamicPicker m_present_box_list;

	private Present_InOut[] inout_list
	{
		get
		{
			if (m_inout_list == null)
			{
				m_inout_list = (UnityEngine.Object.FindObjectsOfType(typeof(Present_InOut)) as Present_InOut[]);
			}
			return m_inout_list;
		}
	}

	private ui.common.DynamicPicker present_box_list
	{
		get
		{
			// Like the other lazy getters here, this resolves once and caches the result. While
			// the serialized source object is null, it returns null on every call.
			if (m_present_box_list == null && m_present_box != null)
			{
				m_present_box_list = m_present_box.GetComponentInChildren<ui.common.DynamicPicker>();
			}
			return m_present_box_list;
		}
	}

	[SerializeField]
	private GameObject m_present_log;

	private WidgetChildColorChange m_present_list_color_change;

	protected GameObject m_box_no_item_text;

	private ui.common.DynamicPicker m_present_log_list;

	private WidgetChildColorChange m_log_list_color_change;

	protected GameObject m_log_no_item_text;

	[SerializeField]
	private GameObject m_btn_getall;

	private UIButtonMessage m_btn_msg_getall;

	[SerializeField]
	private GameObject m_btn_filter;

	private UIButtonMessage m_btn_msg_filter;

	[SerializeField]
	private GameObject m_btn_log;

	private UIButtonMessage m_btn_msg_log;

	private UISprite m_btn_sprite_log;

	[SerializeField]
	private GameObject m_btn_back;

	private UIButtonMessage m_btn_msg_back;

	[SerializeField]
	private UILabel m_label_present_num;

	private WidgetChildColorChange present_list_color_change
	{
		get
		{
			if (m_present_list_color_change == null && m_present_log != null)
			{
				m_present_list_color_change = m_present_log.GetComponent<WidgetChildColorChange>();
			}
			return m_present_list_color_change;
		}
	}

	protected GameObject box_no_item_text
	{
		get
		{
			if (m_box_no_item_text == null && m_present_box != null)
			{
				// Found by name under the box object. If there is no such child, the field stays
				// null and the lookup is retried on the next read.
				Transform noItemText = m_present_box.transform.FindChild("Brank");
				if (noItemText != null)
				{
					m_box_no_item_text = noItemText.gameObject;
				}
			}
			return m_box_no_item_text;
		}
	}

	private ui.common.DynamicPicker present_log_list
	{
		get
		{
			if (m_present_log_list == null && m_present_log != null)
			{
				m_present_log_list = m_present_log.GetComponentInChildren<ui.common.DynamicPicker>();
			}
			return m_present_log_list;
		}
	}

	private WidgetChildColorChange log_list_color_change
	{
		get
		{
			if (m_log_list_color_change == null && m_present_log != null)
			{
				m_log_list_color_change = m_present_log.GetComponent<WidgetChildColorChange>();
			}
			return m_log_list_color_change;
		}
	}

	protected GameObject log_no_item_text
	{
		get
		{
			if (m_log_no_item_text == null && m_present_log != null)
			{
				Transform noItemText = m_present_log.transform.FindChild("Brank");
				if (noItemText != null)
				{
					m_log_no_item_text = noItemText.gameObject;
				}
			}
			return m_log_no_item_text;
		}
	}

	private UIButtonMessage btn_msg_getall
	{
		get
		{
			if (m_btn_msg_getall == null && m_btn_getall != null)
			{
				m_btn_msg_getall = m_btn_getall.GetComponent<UIButtonMessage>();
				if (m_btn_msg_getall != null)
				{
					// Retargeting the message at this object makes each functionName set later
					// name a method on Present. The prep methods rely on reading through these
					// getters first.
					m_btn_msg_getall.target = base.gameObject;
				}
			}
			return m_btn_msg_getall;
		}
	}

	private UIButtonMessage btn_msg_filter
	{
		get
		{
			if (m_btn_msg_filter == null && m_btn_filter != null)
			{
				m_btn_msg_filter = m_btn_filter.GetComponent<UIButtonMessage>();
				if (m_btn_msg_filter != null)
				{
					m_btn_msg_filter.target = base.gameObject;
				}
			}
			return m_btn_msg_filter;
		}
	}

	private UIButtonMessage btn_msg_log
	{
		get
		{
			if (m_btn_msg_log == null && m_btn_log != null)
			{
				m_btn_msg_log = m_btn_log.GetComponent<UIButtonMessage>();
				if (m_btn_msg_log != null)
				{
					m_btn_msg_log.target = base.gameObject;
				}
			}
			return m_btn_msg_log;
		}
	}

	private UISprite btn_sprite_log
	{
		get
		{
			if (m_btn_sprite_log == null && m_btn_log != null)
			{
				m_btn_sprite_log = m_btn_log.GetComponentInChildren<UISprite>();
			}
			return m_btn_sprite_log;
		}
	}

	private UIButtonMessage btn_msg_back
	{
		get
		{
			if (m_btn_msg_back == null && m_btn_back != null)
			{
				m_btn_msg_back = m_btn_back.GetComponent<UIButtonMessage>();
				if (m_btn_msg_back != null)
				{
					m_btn_msg_back.target = base.gameObject;
				}
			}
			return m_btn_msg_back;
		}
	}

	private Action[] m_updateFunctions;

	private Action[] updateFunctions
	{
		get
		{
			if (m_updateFunctions == null)
			{
				// One slot each for init, show_box and show_log.
				m_updateFunctions = new Action[3];
				for (int i = 0; i < 3; i++)
				{
					m_updateFunctions[i] = null;
				}
			}
			return m_updateFunctions;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator PreStart()
	{
		// If Instance is null, the lower-case accessor is read instead, and the code after it uses
		// the result without a null check. When data is not loaded yet, a show request is sent
		// with no callback, and UpdateInit later polls isInit.
		PresentMgr mgr = ServiceLocator<PresentMgr>.Instance;
		if (mgr == null)
		{
			mgr = ServiceLocator<PresentMgr>.instance;
		}
		if (!mgr.isInit)
		{
			mgr.PresentBoxShowSend(null);
		}
		yield return null;
	}

	protected override IEnumerator PostStart()
	{
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_Present00/Bg_Present00", this);
		// Hides every panel until initScene plays the start-in animation.
		setInOutActive(false);
		// Reading the getter allocates the table, and the slot is then written through the backing
		// field. In the code here only slot 0 is ever filled.
		if (updateFunctions != null)
		{
			m_updateFunctions[0] = new Action(UpdateInit);
		}
		// From now on OnUpdate calls UpdateInit every frame.
		ChangeUpdate(Present.UPDATE_TYPE.init);
		bool filterPopuploading = true;
		// The coroutine waits until the load callback runs. If the body comes back null,
		// filterPopup stays null and OpenFilter does nothing.
		UIMgr.create2DAsync("Present_FilterPopup", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject body)
		{
			filterPopuploading = false;
			if (!(body == null))
			{
				filterPopup = body.GetComponent<ui.cmn.PresentFilterPopup>();
				body.SetActive(false);
			}
		});
		while (filterPopuploading)
		{
			yield return null;
		}
	}

	protected override void OnDestroy()
	{
		ServiceLocator<PresentMgr>.delete();
		if (filterPopup != null)
		{
			Destroy(filterPopup.gameObject);
			filterPopup = null;
		}
		base.OnDestroy();
	}

	protected override void OnUpdate()
	{
		// show_box and show_log have no function here, so after initScene nothing runs per frame.
		// Those states are only read by updatePresentShow to choose which list to refresh.
		if (m_updateFunctions != null && (int)update_type < 3 && m_updateFunctions[(int)update_type] != null)
		{
			m_updateFunctions[(int)update_type]();
		}
	}

	public override void notifyBack()
	{
		returnHome();
	}

	/// <summary>
	/// Waits while the manager is missing or not yet initialised; once it is, calls initScene, which
	/// moves the state on to show_box.
	/// </summary>
	private void UpdateInit()
	{
		if (ServiceLocator<PresentMgr>.Instance != null && ServiceLocator<PresentMgr>.Instance.isInit)
		{
			initScene();
		}
	}

	private void ChangeUpdate(Present.UPDATE_TYPE type)
	{
		update_type = type;
	}

	/// <summary>
	/// UpdateInit calls this once: its ChangeUpdate moves the state to show_box, so the polling
	/// stops. The start animation gets no callback, and openPresentBox's ChangeInOut resets the
	/// shared counter, so the callback left pending is showPresentBox.
	/// </summary>
	public void initScene()
	{
		ChangeInOut(Present_InOut.INOUT_TYPE.start, UI_InOut.ANIMATION.In, null);
		prepHomeBtn();
		openPresentBox();
	}

	private void setInOutActive(bool active)
	{
		if (inout_list != null)
		{
			Present_InOut[] inouts = m_inout_list;
			foreach (Present_InOut inout in inouts)
			{
				inout.gameObject.SetActive(active);
			}
		}
	}

	/// <summary>
	/// Only panels whose ChangeInOut returns true are counted. For example, if 3 panels exist and 2
	/// accept, the counter is 2 and cb runs after the second InoutCallback. If none accept, it
	/// returns false and cb is never called.
	/// </summary>
	private bool ChangeInOut(Present_InOut.INOUT_TYPE type, UI_InOut.ANIMATION state, Action cb)
	{
		change_inout_num = 0;
		if (inout_list != null)
		{
			Present_InOut[] inouts = m_inout_list;
			foreach (Present_InOut inout in inouts)
			{
				if (inout.ChangeInOut(type, state, InoutCallback))
				{
					change_inout_num++;
				}
			}
		}
		if (change_inout_num == 0)
		{
			return false;
		}
		endInoutCallback = cb;
		return true;
	}

	private void ChangeHide(Present_InOut.INOUT_TYPE type)
	{
		if (inout_list != null)
		{
			Present_InOut[] inouts = m_inout_list;
			foreach (Present_InOut inout in inouts)
			{
				inout.ChangeHide(type);
			}
		}
	}

	private void InoutCallback()
	{
		// Completions that arrive after the count has reached zero are ignored.
		if (change_inout_num > 0)
		{
			change_inout_num--;
			if (change_inout_num == 0 && endInoutCallback != null)
			{
				// Taking and clearing the callback before calling it lets the callback start
				// another ChangeInOut and store its own callback without that being wiped
				// afterwards.
				Action action = endInoutCallback;
				endInoutCallback = null;
				action();
			}
		}
	}

	private void prepGetAllBtn()
	{
		if (btn_msg_getall != null)
		{
			// UIButtonMessage sends this name to its target via SendMessage, which also reaches
			// private methods such as getAll.
			m_btn_msg_getall.functionName = "getAll";
		}
	}

	private void prepLogBtn()
	{
		if (btn_msg_log != null)
		{
			// In the box view the log button opens the log. prepPresentBtn rewires the same button
			// to return to the box.
			m_btn_msg_log.functionName = "closePresentBox";
		}
		if (btn_sprite_log != null)
		{
			m_btn_sprite_log.spriteName = "SideBtn_GetLog_00";
		}
	}

	private void preFilterBtn()
	{
		if (btn_msg_filter != null)
		{
			m_btn_msg_filter.functionName = "OpenFilter";
		}
	}

	private void prepPresentBtn()
	{
		if (btn_msg_log != null)
		{
			m_btn_msg_log.functionName = "closePresentLog";
		}
		if (btn_sprite_log != null)
		{
			m_btn_sprite_log.spriteName = "SideBtn_Present_00";
		}
	}

	private void prepHomeBtn()
	{
		if (btn_msg_back != null)
		{
			m_btn_msg_back.functionName = "returnHome";
		}
	}

	private void enabledGetAllBtn(bool a)
	{
		// Disabling only the message component stops the click from being sent, while the button
		// object stays visible.
		if (btn_msg_getall != null)
		{
			((Behaviour)m_btn_msg_getall).enabled = a;
		}
	}

	private void enabledLogBtn(bool a)
	{
		if (btn_msg_log != null)
		{
			((Behaviour)m_btn_msg_log).enabled = a;
		}
	}

	private void enabledFilterBtn(bool a)
	{
		if (btn_msg_filter != null)
		{
			((Behaviour)btn_msg_filter).enabled = a;
		}
	}

	private void enabledBackBtn(bool a)
	{
		if (btn_msg_back != null)
		{
			((Behaviour)m_btn_msg_back).enabled = a;
		}
	}

	/// <summary>
	/// The back button is not covered here and is enabled or disabled only through enabledBackBtn.
	/// </summary>
	private void enableBtnAll(bool a)
	{
		enabledGetAllBtn(a);
		enabledLogBtn(a);
		enabledFilterBtn(a);
	}

	private void getAll()
	{
		if (ServiceLocator<PresentMgr>.Instance != null)
		{
			// The server result is handled by getAllCallback.
			ServiceLocator<PresentMgr>.Instance.PresentBoxRecvMultiSend(getAllCallback);
		}
	}

	private void OpenFilter()
	{
		if (!(filterPopup == null))
		{
			// The chosen filter is stored on the manager and the box list is rebuilt from it. The
			// filter icon uses the 00 sprite for All and the 01 sprite for any other filter.
			filterPopup.Open(delegate(PresentMgr.Filter filter)
			{
				ServiceLocator<PresentMgr>.Instance.filter = filter;
				updatePresentBox();
				UISprite filterSprite = m_btn_filter.GetComponentInChildren<UISprite>();
				if (filterSprite != null)
				{
					filterSprite.spriteName = ((filter != PresentMgr.Filter.All) ? "SideBtn_PresentFilter_01" : "SideBtn_PresentFilter_00");
				}
			});
		}
	}

	private void getAllCallback(proto.PresentBoxMultiRecv2ReceiveData res)
	{
		if (res != null)
		{
			bool hasPresent = res.presentid != null && res.presentid.Length > 0;
			bool hasFailed = res.failed_presentid != null && res.failed_presentid.Length > 0;
			// Only the first auto-fusion result is checked for the gold flag.
			bool isGoldNotEnough = !Utility.ArrayUtility.isNullOrEmpty(res.auto_fusion_result) && res.auto_fusion_result[0].is_gold_not_enough != 0;
			createGetMessage(hasPresent, hasFailed, PresentBoxUtility.hasMaterialUsedReward(res), PresentBoxUtility.hasLoveupUsedReward(res), isGoldNotEnough, true, PresentBoxUtility.getHonorRewards(res));
		}
		// Whichever view is current is refreshed, even when res is null.
		updatePresentShow();
	}

	private void closePresentBox()
	{
		// The box panels are hidden at once without animation while the log animates in.
		// showPresentLog then re-enables only the log button, so get-all and filter stay disabled
		// in the log view.
		enableBtnAll(false);
		enabledFilterBtn(false);
		ChangeHide(Present_InOut.INOUT_TYPE.box);
		openPresentLog();
	}

	private void openPresentLog()
	{
		updatePresentLog();
		prepPresentBtn();
		ChangeInOut(Present_InOut.INOUT_TYPE.log, UI_InOut.ANIMATION.In, showPresentLog);
		menu.Menu.Instance.titleBar.SetTitle(menu.Title.PresentLog, true);
		ChangeUpdate(Present.UPDATE_TYPE.show_log);
	}

	private void showPresentLog()
	{
		enabledLogBtn(true);
	}

	private void closePresentLog()
	{
		enableBtnAll(false);
		enabledFilterBtn(false);
		ChangeHide(Present_InOut.INOUT_TYPE.log);
		openPresentBox();
	}

	private void openPresentBox()
	{
		// The list is rebuilt before the panels animate in. The buttons stay disabled until
		// showPresentBox runs on the animation's end.
		updatePresentBox();
		prepGetAllBtn();
		prepLogBtn();
		preFilterBtn();
		enableBtnAll(false);
		enabledFilterBtn(false);
		ChangeInOut(Present_InOut.INOUT_TYPE.box, UI_InOut.ANIMATION.In, showPresentBox);
		menu.Menu.Instance.titleBar.SetTitle(menu.Title.PresentBox, true);
		ChangeUpdate(Present.UPDATE_TYPE.show_box);
	}

	private void showPresentBox()
	{
		enableBtnAll(true);
		enabledFilterBtn(true);
	}

	private void returnHome()
	{
		enableBtnAll(false);
		enabledFilterBtn(false);
		// The out animation has no callback. The next scene is requested right away, without
		// waiting for the animation to finish.
		ChangeInOut(Present_InOut.INOUT_TYPE.box, UI_InOut.ANIMATION.Out, null);
		menu.Menu.Instance.titleBar.Close();
		if (TSingleton<scene.SimpleSceneMgr>.Instance != null)
		{
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_HOME, 0, 0L);
		}
	}

	/// <summary>
	/// Returns false in the init and none states, and otherwise returns the result of the list
	/// update.
	/// </summary>
	public bool updatePresentShow()
	{
		switch (update_type)
		{
		case Present.UPDATE_TYPE.show_box:
			return updatePresentBox();
		case Present.UPDATE_TYPE.show_log:
			return updatePresentLog();
		default:
			return false;
		}
	}

	private bool updatePresentBox()
	{
		if (m_present_box == null)
		{
			return false;
		}
		// The object is activated temporarily because GetComponentInChildren skips inactive
		// children by default and the picker needs to update its items. Every return path after
		// this restores the previous active state.
		bool activeSelf = m_present_box.activeSelf;
		m_present_box.SetActive(true);
		if (present_box_list == null)
		{
			m_present_box.SetActive(activeSelf);
			return false;
		}
		proto.PresentBoxInfo[] presents = null;
		if (ServiceLocator<PresentMgr>.Instance != null)
		{
			presents = ServiceLocator<PresentMgr>.Instance.GetPresentList();
		}
		// Only null counts as empty. A zero-length array takes the else branch with a count of 0,
		// so the no-item text stays hidden and the get-all button stays shown.
		if (presents == null)
		{
			m_present_box_list.setItemCount(0);
		}
		else
		{
			m_present_box_list.setItemCount(presents.Length);
			m_present_box_list.updateItems();
			// The picker's own current index is re-applied after the count changes.
			m_present_box_list.setItemIndex(m_present_box_list.item_index);
		}
		if (box_no_item_text != null)
		{
			box_no_item_text.SetActive(presents == null);
		}
		if (m_btn_getall != null)
		{
			m_btn_getall.SetActive(presents != null);
		}
		if (m_btn_filter != null)
		{
			// Visibility follows the manager's present_num rather than the list just read.
			m_btn_filter.SetActive(ServiceLocator<PresentMgr>.Instance.present_num > 0);
		}
		if (m_label_present_num != null)
		{
			// Fills the label's format with the current count and Const.PRESENT_BOX_MAX.
			m_label_present_num.text = StrTable.format(StrTable.MAIN_ID.PRESENT_BOX, 0, 0, new object[2]
			{
				ServiceLocator<PresentMgr>.Instance.present_num,
				Const.PRESENT_BOX_MAX
			});
		}
		m_present_box.SetActive(activeSelf);
		return true;
	}

	/// <summary>
	/// Uses the same activate-and-restore pattern as updatePresentBox, without restoring an item
	/// index or touching any buttons.
	/// </summary>
	private bool updatePresentLog()
	{
		if (m_present_log == null)
		{
			return false;
		}
		bool activeSelf = m_present_log.activeSelf;
		m_present_log.SetActive(true);
		if (present_log_list == null)
		{
			m_present_log.SetActive(activeSelf);
			return false;
		}
		proto.PresentBoxInfo[] history = null;
		if (ServiceLocator<PresentMgr>.Instance != null)
		{
			history = ServiceLocator<PresentMgr>.Instance.GetHistoryList();
		}
		if (history == null)
		{
			m_present_log_list.setItemCount(0);
		}
		else
		{
			m_present_log_list.setItemCount(history.Length);
			m_present_log_list.updateItems();
		}
		if (log_no_item_text != null)
		{
			log_no_item_text.SetActive(history == null);
		}
		m_present_log.SetActive(activeSelf);
		return true;
	}

	/// <summary>
	/// With presents received, it shows the auto-fusion text, plus the failure line (10,1) if some
	/// failed. With only failures, it shows line (10,2). With neither, it returns without a dialog,
	/// so no titles are shown. The title coroutine starts only when the dialog closes.
	/// </summary>
	public void createGetMessage(bool hasPresent, bool hasFailed, bool hasMaterial, bool hasMaximum, bool isGoldNotEnoughForAutoFusion, bool isAppendAutoFusionResultMessage, honor.HonorCollect honors)
	{
		string text = string.Empty;
		if (hasPresent)
		{
			text = createAutoFusionResultMessage(hasMaterial, hasMaximum, isGoldNotEnoughForAutoFusion, isAppendAutoFusionResultMessage);
			if (hasFailed)
			{
				text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 10, 1));
			}
		}
		else
		{
			if (!hasFailed)
			{
				return;
			}
			text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 10, 2));
		}
		if (!string.IsNullOrEmpty(text))
		{
			TSingleton<DialogMgr>.Instance.openErrorDialog(text, TSingleton<DialogMgr>.Instance.onErrorDialogClose, delegate
			{
				base.StartCoroutine(GetHonorUI(honors));
			});
		}
	}

	private IEnumerator GetHonorUI(honor.HonorCollect honors)
	{
		// The dialog callbacks capture this flag, and their closing clears it so that the loop
		// below can continue.
		bool waiting = false;
		if (honors == null || !honors.IsValid() || honors.ids.Length <= 0)
		{
			yield break;
		}
		List<int> newHonors = new List<int>();
		List<int> addedHonors = new List<int>();
		// A new id not yet queued is added to the batch. A repeated new id is queued once, and its
		// later occurrence falls through to the get_type check. Any other id with a non-zero
		// get_type is skipped.
		for (int i = 0; i < honors.ids.Length; i++)
		{
			if (honors.IsNew(honors.ids[i]) && !addedHonors.Contains(honors.ids[i]))
			{
				newHonors.Add(honors.ids[i]);
				addedHonors.Add(honors.ids[i]);
				continue;
			}
			HonorData honorData = TSingleton<HonorDataContainer>.Instance.getHonorData(honors.ids[i]);
			if (honorData != null && honorData.get_type != 0)
			{
				continue;
			}
			waiting = true;
			// New titles collected so far are shown before this title's dialog. The window's close
			// callback clears the wall and opens the dialog, and only that dialog's close clears
			// waiting. If honorData is null here, waiting is never cleared and the loop keeps waiting.
			if (newHonors.Count > 0)
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();
				TSingleton<HonorMgr>.Instance.OpenGetHonorWindow(newHonors.ToArray(), delegate
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					newHonors.Clear();
					if (honorData != null)
					{
						string message = StrTable.format(StrTable.MAIN_ID.HONOR, 0, honorData.IsTargetSlotType(HONOR_SLOT_TYPE.S) ? 6 : 5, new object[1]
						{
							honorData.name
						});
						TSingleton<DialogMgr>.Instance.openErrorDialog(message, TSingleton<DialogMgr>.Instance.onErrorDialogClose, delegate
						{
							waiting = false;
						});
					}
				});
			}
			else
			{
				string text = StrTable.format(StrTable.MAIN_ID.HONOR, 0, honorData.IsTargetSlotType(HONOR_SLOT_TYPE.S) ? 6 : 5, new object[1]
				{
					honorData.name
				});
				TSingleton<DialogMgr>.Instance.openErrorDialog(text, TSingleton<DialogMgr>.Instance.onErrorDialogClose, delegate
				{
					waiting = false;
				});
			}
			// Holds the loop until the current dialog is closed, so dialogs appear one at a time
			// and in id order.
			while (waiting)
			{
				yield return null;
			}
		}
		// Titles left over after the last dialog are shown together. The wall created for them is
		// cleared when that window closes, as the walls created inside the loop are.
		if (newHonors.Count > 0)
		{
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			TSingleton<HonorMgr>.Instance.OpenGetHonorWindow(newHonors.ToArray(), delegate
			{
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
			});
		}
	}

	/// <summary>
	/// Picks an entry in group 100 from the two flags, using the lower index of each pair when gold
	/// is short: both flags give 4 or 5, material alone gives 0 or 1, and maximum alone gives 2 or
	/// 3. With neither flag it uses group 10 entry 0, which has no gold variant.
	/// </summary>
	private string createAutoFusionResultMessage(bool hasMaterial, bool hasMaximum, bool isGoldNotEnough, bool isAppendAutoFusionResultMessage)
	{
		string text = string.Empty;
		if (hasMaterial && hasMaximum)
		{
			text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 100, (!isGoldNotEnough) ? 5 : 4));
		}
		else if (hasMaterial)
		{
			text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 100, (!isGoldNotEnough) ? 1 : 0));
		}
		else if (hasMaximum)
		{
			text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 100, (!isGoldNotEnough) ? 3 : 2));
		}
		else
		{
			text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 10, 0));
		}
		if (isAppendAutoFusionResultMessage)
		{
			// Entry 10 or 11 is appended by the same gold rule. getAllCallback always passes true
			// for this flag.
			text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.PRESENT_BOX, 100, (!isGoldNotEnough) ? 11 : 10));
		}
		return text;
	}
}

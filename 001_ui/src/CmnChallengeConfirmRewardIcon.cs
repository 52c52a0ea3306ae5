/*
 * A reward icon inside a scrolling list that passes its pointer events on to the list and opens a
 * reward window on a long press. Awake adds six UIButtonMessage components that route to the
 * methods on this object. onPress records the pointer position and sets isPress, and Update opens
 * TeamSlSt's reward window once the press has lasted 0.3 seconds. onRelease, onMouseOut and
 * notifyScroll clear isPress, so a drag of the list does not count as a long press.
 */
using UnityEngine;

using ui.common;

public class CmnChallengeConfirmRewardIcon : RewardIcon
{
	[SerializeField] private DynamicList list;

	private bool isPress;

	private Vector3 pressPos;

	private void Awake()
	{
		UIButtonMessage clickMessage = base.gameObject.AddComponent<UIButtonMessage>();
		clickMessage.target = base.gameObject;
		clickMessage.trigger = UIButtonMessage.Trigger.OnClick;
		clickMessage.functionName = "onClick";
		UIButtonMessage overMessage = base.gameObject.AddComponent<UIButtonMessage>();
		overMessage.target = base.gameObject;
		overMessage.trigger = UIButtonMessage.Trigger.OnMouseOver;
		overMessage.functionName = "onMouseOver";
		UIButtonMessage outMessage = base.gameObject.AddComponent<UIButtonMessage>();
		outMessage.target = base.gameObject;
		outMessage.trigger = UIButtonMessage.Trigger.OnMouseOut;
		outMessage.functionName = "onMouseOut";
		UIButtonMessage pressMessage = base.gameObject.AddComponent<UIButtonMessage>();
		pressMessage.target = base.gameObject;
		pressMessage.trigger = UIButtonMessage.Trigger.OnPress;
		pressMessage.functionName = "onPress";
		UIButtonMessage releaseMessage = base.gameObject.AddComponent<UIButtonMessage>();
		releaseMessage.target = base.gameObject;
		releaseMessage.trigger = UIButtonMessage.Trigger.OnRelease;
		releaseMessage.functionName = "onRelease";
		UIButtonMessage doubleClickMessage = base.gameObject.AddComponent<UIButtonMessage>();
		doubleClickMessage.target = base.gameObject;
		doubleClickMessage.trigger = UIButtonMessage.Trigger.OnDoubleClick;
		doubleClickMessage.functionName = "onDoubleClick";
	}

	private void Update()
	{
		// Nothing happens while no TeamSlSt manager exists. isPress is cleared before opening so
		// the window opens only once per press.
		if (!(TSceneBaseBehaviourSingleton<TeamSlSt>.manager == null) && isPress && TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
		{
			isPress = false;
			TSceneBaseBehaviourSingleton<TeamSlSt>.manager.OpenRewardWindow(rewardInfo);
		}
	}

	public void notifyScroll()
	{
		// A scroll cancels the press only when the pointer is no longer pushed. The squared
		// distance is compared with 100, so the threshold is 10 units; for example, a move of (6,
		// 8) gives exactly 100 and cancels.
		if (isPress && !TSingleton<InputMgr>.instance.isPush() && (TSingleton<InputMgr>.instance.getLastPos() - pressPos).sqrMagnitude >= 100f)
		{
			isPress = false;
		}
	}

	private void onClick()
	{
		list.onClick();
	}

	private void onMouseOver()
	{
		list.onMouseOver();
	}

	private void onMouseOut()
	{
		list.onMouseOut();
		isPress = false;
	}

	private void onPress()
	{
		list.onPress();
		isPress = true;
		pressPos = TSingleton<InputMgr>.instance.getLastPos();
	}

	private void onRelease()
	{
		list.onRelease();
		isPress = false;
	}

	private void onDoubleClick()
	{
		list.onDoubleClick();
	}
}

using UnityEngine;

using ui.common;

/// <summary>
/// Reward icon inside a scrolling list: forwards every touch event to the list so scrolling still
/// works, and opens a reward window on a long press.
/// </summary>
public class CmnChallengeConfirmRewardIcon : RewardIcon
{
	[SerializeField] private DynamicList list;

	private bool isPress;

	private Vector3 pressPos;

	private void Awake()
	{
		// One UIButtonMessage per trigger, each routing to the matching method below on this
		// object.
		UIButtonMessage uIButtonMessage = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage.target = base.gameObject;
		uIButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
		uIButtonMessage.functionName = "onClick";
		UIButtonMessage uIButtonMessage2 = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.trigger = UIButtonMessage.Trigger.OnMouseOver;
		uIButtonMessage2.functionName = "onMouseOver";
		UIButtonMessage uIButtonMessage3 = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage3.target = base.gameObject;
		uIButtonMessage3.trigger = UIButtonMessage.Trigger.OnMouseOut;
		uIButtonMessage3.functionName = "onMouseOut";
		UIButtonMessage uIButtonMessage4 = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage4.target = base.gameObject;
		uIButtonMessage4.trigger = UIButtonMessage.Trigger.OnPress;
		uIButtonMessage4.functionName = "onPress";
		UIButtonMessage uIButtonMessage5 = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage5.target = base.gameObject;
		uIButtonMessage5.trigger = UIButtonMessage.Trigger.OnRelease;
		uIButtonMessage5.functionName = "onRelease";
		UIButtonMessage uIButtonMessage6 = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage6.target = base.gameObject;
		uIButtonMessage6.trigger = UIButtonMessage.Trigger.OnDoubleClick;
		uIButtonMessage6.functionName = "onDoubleClick";
	}

	private void Update()
	{
		// A press held 0.3 seconds or more opens the reward window once; clearing isPress first
		// keeps it from reopening every frame.
		if (!(TSceneBaseBehaviourSingleton<TeamSlSt>.manager == null) && isPress && TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
		{
			isPress = false;
			TSceneBaseBehaviourSingleton<TeamSlSt>.manager.OpenRewardWindow(rewardInfo);
		}
	}

	public void notifyScroll()
	{
		// A drag of 10 units or more (squared distance 100) counts as a scroll and cancels the
		// pending long press.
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
		// Leaving the icon cancels the long press.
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

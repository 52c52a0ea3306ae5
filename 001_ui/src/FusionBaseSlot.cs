/*
 * Handles input on the base card slot of an ExpFusion screen. Awake adds UIButtonMessage
 * components that route click, press and release to this object's handlers. Update watches a held
 * press and, after 0.3 seconds, asks ExpFusion to open the card info. A click is forwarded as a
 * base selection unless that long press opened the info.
 */
using UnityEngine;

public class FusionBaseSlot : INSMonoBehaviour {
	
    [SerializeField]
    private ExpFusion m_expFusion;
	
	/// <summary>
	/// カード情報表示のために長押ししているかどうか.
	/// </summary>
	private bool m_is_pressed;
	
	/// <summary>
	/// Set to true while a press is still short, and false once OpenBaseCardInfo succeeds. Example:
	/// hold for 0.5 s, the info opens, m_is_long becomes false, and the click on release is
	/// ignored.
	/// </summary>
	bool m_is_long;
	
	void Awake () {
		
		UIButtonMessage select_btn = gameObject.AddComponent<UIButtonMessage>();
		select_btn.target = gameObject;
		select_btn.trigger = UIButtonMessage.Trigger.OnClick;
		select_btn.functionName = "OnClickIcon";
		
		UIButtonMessage press_btn = gameObject.AddComponent<UIButtonMessage>();
		press_btn.target = gameObject;
		press_btn.trigger = UIButtonMessage.Trigger.OnPress;
		press_btn.functionName = "OnPressIcon";
		
		UIButtonMessage release_btn = gameObject.AddComponent<UIButtonMessage>();
		release_btn.target = gameObject;
		release_btn.trigger = UIButtonMessage.Trigger.OnRelease;
		release_btn.functionName = "OnReleaseIcon";
	}

    void Update() {

		if(m_is_pressed)
		{
			// The press time comes from the shared InputMgr, not from this slot.
			if(TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
			{
				m_is_long = !m_expFusion.OpenBaseCardInfo();
				// Cleared so the info opens only once per press.
				m_is_pressed = false;
			} else {
				m_is_long = true;
			}
		}
    }


    //--- UIButtonMessage ---
	private void OnClickIcon(GameObject target) {
		if(m_is_long) {
			m_expFusion.SendMessage("OnBaseSelectButton", target, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnPressIcon(GameObject target)
	{
		m_is_pressed = true;
	}
	
	private void OnReleaseIcon(GameObject target)
	{
		m_is_pressed = false;
	}
}

// Stand-in for the UI kit's hold button message (UIHoldButtonMessage); sends functionName to target once the press is held holdtime seconds.
using UnityEngine;

public class UIHoldButtonMessage : MonoBehaviour
{
	[SerializeField] GameObject target;
	[SerializeField] string functionName;
	/// <summary>Seconds the press must last before the message is sent.</summary>
	public float holdtime = 1f;

	bool mPressed = false;
	bool mSent = false;
	float mHeld = 0f;

	void OnPress(bool isPressed)
	{
		mPressed = isPressed && enabled;
		mSent = false;
		mHeld = 0f;
	}

	void Update()
	{
		if (!mPressed || mSent) return;
		mHeld += Time.deltaTime;
		if (mHeld < holdtime) return;
		mSent = true;
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

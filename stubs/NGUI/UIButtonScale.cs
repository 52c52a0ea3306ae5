// Stand-in for the UI kit's button scale (NGUI UIButtonScale); scales its target while hovered or pressed.
using UnityEngine;

/// <summary>
/// There is no OnDisable reset as in NGUI, so disabling it while hovered or pressed leaves the
/// target scaled.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
	[SerializeField] Transform tweenTarget;
	[SerializeField] Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	[SerializeField] Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	[SerializeField] float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;
	bool mHighlighted = false;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : (mHighlighted ? Vector3.Scale(mScale, hover) : mScale));
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		Start();
		mHighlighted = isOver;
		TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
	}
}

// Stand-in for the UI kit's button (NGUI UIButton); keeps its enabled state and tints its target's widget by state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>Object whose widget is tinted (this object when none is set).</summary>
	[SerializeField] GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	[SerializeField] float duration = 0.2f;

	Color mColor = Color.white;
	bool mInitDone = false;
	bool mHighlighted = false;

	/// <summary>The colour shown when enabled and neither hovered nor pressed; taken from the widget at first.</summary>
	public Color defaultColor
	{
		get { Init(); return mColor; }
		set { Init(); mColor = value; }
	}

	/// <summary>A button is enabled while it and its collider (if any) are enabled.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			UpdateColor(value, false);
		}
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) mColor = widget.color;
	}

	void OnHover(bool isOver)
	{
		if (!isEnabled) return;
		Init();
		mHighlighted = isOver;
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
	}

	void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
	}

	/// <summary>Tints the target with the default or the disabled colour, at once or over a short tween.</summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate = false)
	{
		Init();
		Color c = shouldBeEnabled ? mColor : disabledColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		if (immediate)
		{
			tc.value = c;
			tc.enabled = false;
		}
	}
}

// Stand-in for the UI kit's colour tween (NGUI TweenColor); moves the widget colour from `from` to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	public Color value
	{
		get { UIWidget w = widget; return (w != null) ? w.color : to; }
		set { UIWidget w = widget; if (w != null) w.color = value; }
	}

	UIWidget widget
	{
		get { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); return mWidget; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		comp.FinishIfInstant();
		return comp;
	}
}

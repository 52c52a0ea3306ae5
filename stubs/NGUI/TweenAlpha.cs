// Stand-in for the UI kit's alpha tween (NGUI TweenAlpha); moves the alpha of the widgets on and below its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIWidget w = GetComponentInChildren<UIWidget>(); return (w != null) ? w.alpha : to; }
		set
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			for (int i = 0; i < widgets.Length; i++) widgets[i].alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float from, float to, Method method)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.method = method;
		comp.value = from;
		comp.FinishIfInstant();
		return comp;
	}
}

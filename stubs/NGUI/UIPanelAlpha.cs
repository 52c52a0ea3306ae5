// Stand-in for the UI kit's panel alpha (NGUI UIPanelAlpha); multiplies the widgets below by its alpha.
using System.Collections.Generic;
using UnityEngine;

public class UIPanelAlpha : MonoBehaviour
{
	public float alpha = 1f;

	float mApplied = 1f;
	readonly Dictionary<UIWidget, float> mOwnAlpha = new Dictionary<UIWidget, float>();

	void Update()
	{
		float a = Mathf.Clamp01(alpha);
		if (Mathf.Approximately(a, mApplied)) return;
		mApplied = a;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget w = widgets[i];
			float own;
			if (!mOwnAlpha.TryGetValue(w, out own)) { own = w.alpha; mOwnAlpha[w] = own; }
			w.alpha = own * a;
		}
	}
}

// Stand-in for the UI kit's helpers (NGUITools); finding a component up the hierarchy and adding a child widget.
using UnityEngine;

public static class NGUITools
{
	/// <summary>The first T on go or on one of its parents, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Adds a child object under parent carrying a new T, drawn above the widgets already there.</summary>
	public static T AddWidget<T>(GameObject parent) where T : UIWidget
	{
		int depth = 0;
		UIWidget[] widgets = parent.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; i++) depth = Mathf.Max(depth, widgets[i].depth + 1);

		GameObject go = new GameObject(typeof(T).Name);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;

		T widget = go.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}
}

// Stand-in for the UI kit's anchor (NGUI UIAnchor); keeps its object at a side of the UI camera's view.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	[SerializeField] Side side = Side.Center;
	/// <summary>Offset from the side in parts of the view (0.5 is half the view).</summary>
	[SerializeField] Vector2 relativeOffset = Vector2.zero;

	void Update()
	{
		if (uiCamera == null) return;
		float x = 0.5f, y = 0.5f;
		switch (side)
		{
			case Side.BottomLeft: x = 0f; y = 0f; break;
			case Side.Left: x = 0f; break;
			case Side.TopLeft: x = 0f; y = 1f; break;
			case Side.Top: y = 1f; break;
			case Side.TopRight: x = 1f; y = 1f; break;
			case Side.Right: x = 1f; break;
			case Side.BottomRight: x = 1f; y = 0f; break;
			case Side.Bottom: y = 0f; break;
		}
		Vector3 pos = transform.position;
		Vector3 v = uiCamera.WorldToViewportPoint(pos);
		Vector3 world = uiCamera.ViewportToWorldPoint(new Vector3(x + relativeOffset.x, y + relativeOffset.y, v.z));
		world.z = pos.z;
		if (world != pos) transform.position = world;
	}
}

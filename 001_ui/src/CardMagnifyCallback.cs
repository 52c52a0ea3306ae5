/*
 * Forwards each drag delta this object receives to the one callback last assigned; with none
 * assigned, drags are ignored.
 */
using UnityEngine;

public class CardMagnifyCallback : INSMonoBehaviour
{
	private System.Action<Vector2> drag_callback = null;

	public System.Action<Vector2> dragCallback
	{
		set
		{
			drag_callback = value;
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if(drag_callback != null)
		{
			drag_callback(delta);
		}
	}
}

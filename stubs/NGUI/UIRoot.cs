// Stand-in for the UI kit's root (NGUI UIRoot); scales the UI so that manualHeight units fill the screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>Height of the screen in UI units.</summary>
	public int manualHeight = 720;

	void Update()
	{
		if (manualHeight <= 0) return;
		float size = 2f / manualHeight;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
	}
}

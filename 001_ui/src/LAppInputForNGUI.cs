/*
 * Turns NGUI press, release and drag messages on this object into events that carry InputMgr's
 * position for index 0.
 */
using UnityEngine;

public class LAppInputForNGUI : INSMonoBehaviour {

	void Start()
	{
		BoxCollider collider = GetComponent<Collider>() as BoxCollider;
		// Makes the collider span the whole UI screen, keeping its depth.
		collider.size = new Vector3(Global.UISCREEN_W, Global.UISCREEN_H, collider.size.z);
	}

	public event System.Action<Vector3> OnPressTouch;
	public event System.Action<Vector3> OnReleaseTouch;
	public event System.Action<Vector3> OnMoveTouch;


	void OnPress(bool ipress)
	{
		// A true value is a press down; false is a release.
		if (ipress)
		{
			if (OnPressTouch != null)
			{
				OnPressTouch(InputMgr.inst.getOrgPos(0));
			}
		}
		else
		{
			if (OnReleaseTouch != null)
			{
				OnReleaseTouch(InputMgr.inst.getOrgPos(0));
			}
		}
	}

	void OnDrag()
	{
		if (OnMoveTouch != null) 
		{
			OnMoveTouch(InputMgr.inst.getOrgPos(0));
		}
	}
	public void Clear()
	{
		// Removes every subscriber, so later touches notify no one.
		OnPressTouch = null;
		OnReleaseTouch = null;
		OnMoveTouch = null;
	}
}

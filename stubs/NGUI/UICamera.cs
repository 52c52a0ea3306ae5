// Stand-in for the UI kit's event camera (NGUI UICamera); turns mouse input into OnHover/OnPress/OnClick/OnDoubleClick/OnDrag messages to the object hit, and reports the current touch.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> mList = new List<UICamera>();

	/// <summary>Id of the touch being handled: -1 for the mouse's left button, else the finger id.</summary>
	public static int currentTouchID = -1;
	/// <summary>Gets the events that hit nothing.</summary>
	public static GameObject fallThrough;
	/// <summary>Camera of the event being handled.</summary>
	public static Camera currentCamera;
	public static bool allowMultiTouch = true;
	/// <summary>Whether the touch just released counts as a click (it did not wander off as a drag).</summary>
	public static bool isClick = false;

	[SerializeField] LayerMask eventReceiverMask = -1;
	/// <summary>Pixels a press may move and still count as a click.</summary>
	[SerializeField] float clickThreshold = 10f;
	[SerializeField] float doubleClickTime = 0.25f;

	Camera mCam;
	GameObject mHover;
	GameObject mPressed;
	Vector3 mPressPos;
	Vector3 mLastPos;
	GameObject mLastClicked;
	float mLastClickTime = -1f;

	/// <summary>The camera of the first event camera.</summary>
	public static Camera mainCamera
	{
		get { return (mList.Count > 0) ? mList[0].cachedCamera : null; }
	}

	Camera cachedCamera
	{
		get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; }
	}

	void Awake()
	{
		if (!mList.Contains(this)) mList.Add(this);
		if (currentCamera == null) currentCamera = cachedCamera;
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	/// <summary>Casts a ray through the screen point from each event camera; true with the hit when one hits a collider.</summary>
	public static bool Raycast(Vector3 inPos, ref RaycastHit hit)
	{
		for (int i = 0; i < mList.Count; i++)
		{
			UICamera uc = mList[i];
			if (uc == null || !uc.enabled) continue;
			Camera cam = uc.cachedCamera;
			if (cam == null) continue;
			Ray ray = cam.ScreenPointToRay(inPos);
			float dist = cam.farClipPlane - cam.nearClipPlane;
			if (Physics.Raycast(ray, out hit, dist, uc.eventReceiverMask))
			{
				currentCamera = cam;
				return true;
			}
		}
		return false;
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (mList.Count == 0 || mList[0] != this) return;
		Vector3 pos = Input.mousePosition;
		currentTouchID = -1;

		RaycastHit hit = new RaycastHit();
		GameObject over = Raycast(pos, ref hit) ? hit.collider.gameObject : fallThrough;

		if (mPressed == null && over != mHover)
		{
			Notify(mHover, "OnHover", false);
			mHover = over;
			Notify(mHover, "OnHover", true);
		}

		if (Input.GetMouseButtonDown(0))
		{
			isClick = true;
			mPressed = over;
			mPressPos = pos;
			mLastPos = pos;
			Notify(mPressed, "OnPress", true);
		}
		else if (mPressed != null && Input.GetMouseButton(0))
		{
			Vector3 delta = pos - mLastPos;
			if (delta.x != 0f || delta.y != 0f)
			{
				if ((pos - mPressPos).magnitude > clickThreshold) isClick = false;
				mLastPos = pos;
				Notify(mPressed, "OnDrag", new Vector2(delta.x, delta.y));
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			GameObject pressed = mPressed;
			mPressed = null;
			Notify(pressed, "OnPress", false);
			if (pressed != null && isClick && pressed == over)
			{
				Notify(pressed, "OnClick", null);
				float now = Time.realtimeSinceStartup;
				if (pressed == mLastClicked && now - mLastClickTime < doubleClickTime) Notify(pressed, "OnDoubleClick", null);
				mLastClicked = pressed;
				mLastClickTime = now;
			}
		}
	}
}

/*
 * Pairs a GameObject with a UI_InOut animator, found or added in Awake, and tracks an open flag.
 * Open and Close set the flag and start the In or Out animation; Hide clears it while deactivating
 * the object. Queries forward to the animator, returning false or 0 without it.
 */
using System;
using UnityEngine;

public class UI_InOutObject : INSMonoBehaviour
{
	protected UI_InOut m_inout;

	private bool bOpened;

	/// <summary>
	/// Reflects activation only; an object can be shown while isOpened is false, since Show leaves
	/// the flag untouched.
	/// </summary>
	public bool isShow => base.gameObject.activeSelf;

	public bool isOpened
	{
		get
		{
			return this.bOpened;
		}
		protected set
		{
			this.bOpened = value;
		}
	}

	// Other names callers read the same state under.
	public bool isOpen { get { return this.bOpened; } }
	public bool IsOpen { get { return this.bOpened; } }
	public bool IsOpened { get { return this.bOpened; } }
	public bool is_open { get { return this.bOpened; } }

	public bool isPlaying
	{
		get
		{
			if (this.m_inout != null)
			{
				return this.m_inout.IsPlaying();
			}
			return false;
		}
	}

	protected virtual void Awake()
	{
		this.m_inout = base.gameObject.GetComponent<UI_InOut>();
		if (this.m_inout == null)
		{
			this.m_inout = base.gameObject.AddComponent<UI_InOut>();
		}
	}

	public virtual void Show()
	{
		base.gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		this.isOpened = false;
		base.gameObject.SetActive(false);
	}

	public virtual void Open(Action animCallback = null)
	{
		if (this.m_inout != null)
		{
			// The flag flips before the animation starts, so isOpened can be true while isPlaying
			// is still true.
			this.isOpened = true;
			this.m_inout.ChangeInOut(UI_InOut.ANIMATION.In, animCallback);
		}
	}

	public virtual void Close(Action animCallback = null)
	{
		if (this.m_inout != null)
		{
			this.isOpened = false;
			this.m_inout.ChangeInOut(UI_InOut.ANIMATION.Out, animCallback);
		}
	}

	public float GetAnimTime(UI_InOut.ANIMATION type)
	{
		float result = 0f;
		if (this.m_inout != null)
		{
			result = this.m_inout.GetAnimTime(type);
		}
		return result;
	}

	public void SetAutoVisible(bool visible)
	{
		if (this.m_inout != null)
		{
			this.m_inout.SetAutoVisible(visible);
		}
	}
}

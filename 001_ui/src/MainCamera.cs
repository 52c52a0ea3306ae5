/*
 * Wraps the scene camera tagged MainCamera. initialize places it under this component's object at
 * zero local offset and finds or adds two Animation components and a CameraFOVConvertAspect. The
 * Animation on the camera object plays clips started with playAnimation, and the one on this root
 * plays event clips. Update polls the camera Animation each frame; once it stops, onAnimationEnd
 * stops the event clip and fires the pending callback. While the camera Animation is playing,
 * setPosition, lookAtTargetPos and setParent refuse to move anything, so poses from
 * CameraControlBase do not override the animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainCamera : INSMonoBehaviour
{
	private bool m_is_initialize;

	private Animation m_animation;

	private AnimationState m_animation_state;

	private Action m_animation_end_callback;

	private Animation m_event_animation;

	private AnimationState m_event_animation_state;

	private List<string> m_add_animation_list = new List<string>();

	private List<string> m_add_event_animation_list = new List<string>();

	public Camera camera
	{
		get;
		protected set;
	}

	public Transform world_transform
	{
		get
		{
			Transform result;
			if (this.camera != null)
			{
				result = this.camera.gameObject.transform;
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	public CameraFOVConvertAspect fov_convertor
	{
		get;
		protected set;
	}

	/// <summary>
	/// The m_animation_state check limits the end handling to clips started through playAnimation.
	/// </summary>
	protected void Update()
	{
		if (!this.m_is_initialize)
		{
			return;
		}
		if (this.m_animation_state != null && !this.isPlayingAnimation())
		{
			this.onAnimationEnd();
		}
	}

	/// <summary>
	/// Repeated calls return true at once. It fails when no object has the MainCamera tag or that
	/// object has no Camera, and on failure m_is_initialize stays false, so Update does nothing.
	/// </summary>
	public bool initialize()
	{
		if (this.m_is_initialize)
		{
			return true;
		}
		GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
		if (cameraObject == null)
		{
			return false;
		}
		this.camera = cameraObject.GetComponent<Camera>();
		if (this.camera == null)
		{
			return false;
		}
		cameraObject.transform.parent = base.gameObject.transform;
		cameraObject.transform.localPosition = Vector3.zero;
		cameraObject.transform.localRotation = Quaternion.identity;
		this.m_animation = this.camera.gameObject.GetComponent<Animation>();
		if (this.m_animation == null)
		{
			this.m_animation = this.camera.gameObject.AddComponent<Animation>();
			if (this.m_animation == null)
			{
				return false;
			}
		}
		this.m_event_animation = base.gameObject.GetComponent<Animation>();
		if (this.m_event_animation == null)
		{
			this.m_event_animation = base.gameObject.AddComponent<Animation>();
			if (this.m_event_animation == null)
			{
				return false;
			}
		}
		this.fov_convertor = this.camera.gameObject.GetComponent<CameraFOVConvertAspect>();
		if (this.fov_convertor == null)
		{
			this.fov_convertor = this.camera.gameObject.AddComponent<CameraFOVConvertAspect>();
			if (this.fov_convertor == null)
			{
				return false;
			}
		}
		this.m_is_initialize = true;
		return true;
	}

	public bool isAnimation(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		return this.m_animation.GetClip(name) != null;
	}

	/// <summary>
	/// Only clips added here go into m_add_animation_list, so the remove methods never take out
	/// clips the Animation component already had. A name already present on the component is
	/// refused.
	/// </summary>
	public bool addAnimation(string name, AnimationClip clip)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		if (clip == null)
		{
			return false;
		}
		if (this.isAnimation(name))
		{
			return false;
		}
		this.m_animation.AddClip(clip, name);
		this.m_add_animation_list.Add(name);
		return true;
	}

	/// <summary>
	/// If the removed clip is the tracked one, it is stopped first, which ends it and fires its
	/// callback.
	/// </summary>
	public void removeAnimation(int index)
	{
		if (this.m_add_animation_list.Count <= index)
		{
			return;
		}
		string clipName = this.m_add_animation_list[index];
		if (this.m_animation_state != null && this.m_animation_state.name == clipName)
		{
			this.stopAnimation();
		}
		this.m_animation.RemoveClip(clipName);
		this.m_add_animation_list.RemoveAt(index);
	}

	public void removeAnimation(string name)
	{
		for (int i = 0; i < this.m_add_animation_list.Count; i++)
		{
			if (this.m_add_animation_list[i] == name)
			{
				this.removeAnimation(i);
				break;
			}
		}
	}

	/// <summary>
	/// Walks from the end so RemoveAt does not shift the indices still to visit.
	/// </summary>
	public void removeAllAnimation()
	{
		for (int i = this.m_add_animation_list.Count - 1; 0 <= i; i--)
		{
			this.removeAnimation(i);
		}
	}

	/// <summary>
	/// If a tracked clip is running, it is ended (its callback fires and the event clip stops) and
	/// the new clip is cross-faded in; otherwise Play starts it. The new callback is stored only
	/// afterwards, so this switch does not fire it.
	/// </summary>
	public bool playAnimation(string name, Action end_cb)
	{
		if (!this.isAnimation(name))
		{
			return false;
		}
		if (this.m_animation_state != null)
		{
			this.onAnimationEnd();
			this.m_animation.CrossFade(name);
		}
		else if (!this.m_animation.Play(name))
		{
			return false;
		}
		this.m_animation_state = this.m_animation[name];
		this.m_animation_end_callback = end_cb;
		return true;
	}

	public void stopAnimation()
	{
		if (this.m_animation_state != null)
		{
			this.m_animation.Stop();
			this.m_animation_state = null;
			this.onAnimationEnd();
		}
	}

	public bool isPlayingAnimation()
	{
		return this.m_animation.isPlaying;
	}

	public bool isEventAnimation(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		return this.m_event_animation.GetClip(name) != null;
	}

	public bool addEventAnimation(string name, AnimationClip clip)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		if (clip == null)
		{
			return false;
		}
		if (this.isEventAnimation(name))
		{
			return false;
		}
		this.m_event_animation.AddClip(clip, name);
		this.m_add_event_animation_list.Add(name);
		return true;
	}

	public void removeEventAnimation(int index)
	{
		if (this.m_add_event_animation_list.Count <= index)
		{
			return;
		}
		string clipName = this.m_add_event_animation_list[index];
		if (this.m_event_animation_state != null && this.m_event_animation_state.name == clipName)
		{
			this.stopEventAnimation();
		}
		this.m_event_animation.RemoveClip(clipName);
		this.m_add_event_animation_list.RemoveAt(index);
	}

	public void removeEventAnimation(string name)
	{
		for (int i = 0; i < this.m_add_event_animation_list.Count; i++)
		{
			if (this.m_add_event_animation_list[i] == name)
			{
				this.removeEventAnimation(i);
				break;
			}
		}
	}

	public void removeAllEventAnimation()
	{
		for (int i = this.m_add_event_animation_list.Count - 1; 0 <= i; i--)
		{
			this.removeEventAnimation(i);
		}
	}

	public bool playEventAnimation(string name)
	{
		if (!this.isEventAnimation(name))
		{
			return false;
		}
		if (!this.m_event_animation.Play(name))
		{
			return false;
		}
		this.m_event_animation_state = this.m_event_animation[name];
		return true;
	}

	public void stopEventAnimation()
	{
		if (this.m_event_animation_state != null)
		{
			this.m_event_animation.Stop();
			this.m_event_animation_state = null;
		}
	}

	/// <summary>
	/// Returns false and leaves the transform unchanged while the camera Animation is playing.
	/// </summary>
	public bool setPosition(Vector3 position)
	{
		if (this.isPlayingAnimation())
		{
			return false;
		}
		this.camera.gameObject.transform.position = position;
		return true;
	}

	public bool lookAtTargetPos(Vector3 position)
	{
		if (this.isPlayingAnimation())
		{
			return false;
		}
		this.camera.gameObject.transform.LookAt(position);
		return true;
	}

	public bool setParent(Transform parent)
	{
		if (this.isPlayingAnimation())
		{
			return false;
		}
		base.transform.parent = parent;
		base.transform.localPosition = Vector3.zero;
		base.transform.localRotation = Quaternion.identity;
		return true;
	}

	public void setFOV(float fov)
	{
		this.fov_convertor.SetFieldOfView(fov);
	}

	public void setAspect(Vector2 aspect)
	{
		this.fov_convertor.base_aspect = aspect;
	}

	public void setNearClip(float near_clip)
	{
		this.camera.nearClipPlane = near_clip;
	}

	/// <summary>
	/// The callback is cleared before it is invoked, so a callback that starts another animation
	/// through playAnimation keeps the callback it registers there.
	/// </summary>
	private void onAnimationEnd()
	{
		this.m_animation_state = null;
		this.stopEventAnimation();
		if (this.m_animation_end_callback != null)
		{
			Action animation_end_callback = this.m_animation_end_callback;
			this.m_animation_end_callback = null;
			animation_end_callback();
		}
	}
}

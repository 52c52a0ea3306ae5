/*
 * Extends ModelDraw with three additions: a separate Animation component for event clips, a link
 * to an AnimationEventCall that receives animation events, and follow effects that are deleted on
 * the next main animation change. Initialize must run first: it calls the base initializer, finds
 * or adds the AnimationEventCall, and connects it through an AnimationEventCallBridge to the
 * object of model_animation. Event clips are registered with SetEventAnimation and started with
 * ChangeEventAnimation. The current clip name and state are kept so that StopEventAnimation and
 * StopAnimation can stop the clip. A random start time that cannot be applied yet is deferred to
 * the next successful ChangeAnimation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelAnimation : ModelDraw
{
	private string m_event_anim_name = string.Empty;
	private bool m_time_change_random;
	private Animation m_event_animation;
	private AnimationEventCall m_event_call;
	private AnimationState m_event_anim_state;
	protected List<string> m_follow_effect_auto_del_list = new List<string>();

	public string EventAnimName => this.m_event_anim_name;
	/// <summary>
	/// Created on first access: an existing Animation on this object is reused, otherwise one is
	/// added. AlwaysAnimate keeps event clips playing while the renderer is culled.
	/// </summary>
	public Animation EventAnimation
	{
		get
		{
			if (this.m_event_animation == null)
			{
				this.m_event_animation = gameObject.GetComponent<UnityEngine.Animation>();
				if (this.m_event_animation == null)
				{
					this.m_event_animation = gameObject.AddComponent<UnityEngine.Animation>();
				}
				if (this.m_event_animation != null)
				{
					this.m_event_animation.cullingType = AnimationCullingType.AlwaysAnimate;
				}
			}
			return this.m_event_animation;
		}
	}

	/// <summary>
	/// Cached after the first non-null result found on this object or its children; while none
	/// exists, each access searches again.
	/// </summary>
	public AnimationEventCall EventCall
	{
		get
		{
			if (this.m_event_call == null)
			{
				this.m_event_call = gameObject.GetComponentInChildren<AnimationEventCall>();
			}
			return this.m_event_call;
		}
	}

	public AnimationState EventAnimState { get { return this.m_event_anim_state; } private set { this.m_event_anim_state = value; } }

	public override bool Initialize(string model_name)
	{
		if (!base.Initialize(model_name)) { return false; }
		// When nothing is found anywhere in the hierarchy, the component is added to this object
		// itself.
		if (this.EventCall == null)
		{
			this.m_event_call = gameObject.GetComponent<AnimationEventCall>();
			if (this.m_event_call == null)
			{
				this.m_event_call = gameObject.AddComponent<AnimationEventCall>();
			}
		}
		if (this.EventCall != null)
		{
			this.m_event_call.model_animation = this;
			// model_animation comes from ModelDraw. The bridge on its object is pointed at this
			// EventCall, and an existing bridge is reused rather than added a second time.
			if (this.model_animation != null)
			{
				var bridge = this.model_animation.gameObject.GetComponent<AnimationEventCallBridge>();
				if (bridge == null) { bridge = this.model_animation.gameObject.AddComponent<AnimationEventCallBridge>(); }
				bridge.setAnimationEventCall(this.EventCall);
			}
		}

		return true;
	}

	public bool SetEventAnimation(string anim_name, AnimationClip clip)
	{
		if (string.IsNullOrEmpty(anim_name)) { return false; }
		if (clip == null) { return false; }
		if (this.EventAnimation == null) { return false; }

		this.EventAnimation.AddClip(clip, anim_name);

		return true;
	}

	public bool ChangeEventAnimation(string anim_name)
	{
		if (this.EventAnimation == null) { return false; }

		// Whatever was playing is stopped, and the recorded name and state are cleared, before
		// anything else. A missing or unplayable clip therefore returns false with no event clip
		// running.
		this.m_event_animation.Stop();
		this.m_event_anim_name = string.Empty;
		this.EventAnimState = null;

		if (this.m_event_animation.GetClip(anim_name) != null && this.m_event_animation.Play(anim_name))
		{
			this.m_event_anim_name = anim_name;
			this.EventAnimState = this.m_event_animation[anim_name];
			return true;
		}

		return false;
	}

	public void StopEventAnimation()
	{
		if (this.EventAnimation != null && this.m_event_anim_name != string.Empty)
		{
			this.EventAnimation.Stop(this.m_event_anim_name);
			this.m_event_anim_name = string.Empty;
			this.EventAnimState = null;
		}
	}

	public override bool ChangeAnimation(string anim_name, System.Action callback, float fade_time = 0f)
	{
		if (!base.ChangeAnimation(anim_name, callback, fade_time)) { return false; }

		// Applies a random start time that SetCurrentTimeRandom could not set earlier, now that
		// the new animation is playing.
		if (this.m_time_change_random)
		{
			this.ChangeCurrentTimeRandom();
			this.m_time_change_random = false;
		}

		// 再生中の追尾エフェクトを自動削除.
		if (0 < this.m_follow_effect_auto_del_list.Count && this.EventCall != null)
		{
			for (int i = 0; i < this.m_follow_effect_auto_del_list.Count; ++i)
			{
				this.EventCall.DeleteFollowEffect(this.m_follow_effect_auto_del_list[i]);
			}
			// The list is emptied after deletion, so effects must be registered again to be
			// removed on a later change.
			this.m_follow_effect_auto_del_list.Clear();
		}

		return true;
	}

	public override void StopAnimation()
	{
		this.StopEventAnimation();
		base.StopAnimation();
	}

	public override bool SetCurrentTime(float time)
	{
		// Times beyond the animation length are clamped to that length; for example, 5.0 on a 3.2
		// length becomes 3.2. Lower values pass through unchanged.
		float anim_time = this.GetAnimationTime();
		if (anim_time < time) { time = anim_time; }

		return base.SetCurrentTime(time);
	}

	public void SetCurrentTimeRandom()
	{
		// If the time cannot be set now, the flag asks the next successful ChangeAnimation to
		// apply a random time instead.
		if (!this.ChangeCurrentTimeRandom()) { this.m_time_change_random = true; }
	}

	private bool ChangeCurrentTimeRandom()
	{
		float anim_time = this.GetAnimationTime();
		// Random.Range with float arguments can return both 0 and the full length.
		float current_time = Random.Range(0f, anim_time);
		return this.SetCurrentTime(current_time);
	}

	public Transform GetNodeTransform(string node_name)
	{
		if (this.model_nodelist != null)
		{
			Transform node = this.model_nodelist.GetNodeTransform(node_name);
			if (node != null) { return node; }
		}

		// A missing node list and an unknown node name both fall back to this model's own
		// transform.
		return this.transform;
	}

	public void UpdateNodeList()
	{
		if (this.model_nodelist != null)
		{
			this.model_nodelist.SetNodeList();
		}
	}

	public void AddFollowEffectAutoDel(string effect_name)
	{
		// Names already listed are ignored, so each effect is deleted at most once per animation
		// change.
		for (int i = 0; i < this.m_follow_effect_auto_del_list.Count; ++i)
		{
			if (effect_name == this.m_follow_effect_auto_del_list[i]) { return; }
		}
		this.m_follow_effect_auto_del_list.Add(effect_name);
	}
}

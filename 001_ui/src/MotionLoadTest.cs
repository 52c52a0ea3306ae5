/*
 * Loads every player motion clip from Resources onto the ModelAnimation on the same GameObject and
 * plays them one after another. Each clip's end callback restarts playback at the current index,
 * and Fire1 advances the index, wrapping back to 0. The name and time of the enabled animation
 * state are shown in the first GUIText found.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotionLoadTest : MonoBehaviour {
	ModelAnimation motionAnimation;
	int index_;
	GUIText gui_;
	List<string> list_ = new List<string>();
	// Use this for initialization
	void Start () {
		
		motionAnimation = GetComponent<ModelAnimation>();
		SetAnimationAll();
		// index_ is set to 0 only after the clip list is filled, so the first registered clip
		// plays first.
		index_ = 0;
		// motionAnimation is taken from this GameObject at the top of Start.
		motionAnimation.ChangeAnimation(GetAnimationName(), EndCallback);

		UnityEngine.Object obj = FindObjectOfType(typeof(GUIText));
		gui_ = obj as GUIText;
	}

	private bool SetAnimationAll()
	{
		AnimationClip[] clips = (AnimationClip[])Resources.LoadAll<AnimationClip>("Battle/Player/Motion");
		if (clips.Length <= 0){ return false; }
		
		foreach (AnimationClip clip in clips)
		{
			if (motionAnimation.SetAnimation(clip.name, clip))
			{
				// Only clips that the ModelAnimation accepts are listed, so the indices in list_
				// line up with clips that can be played.
				list_.Add(clip.name);
			}
		}

		return true;
	}

	private bool SetAnimation(string name)
	{
		AnimationClip clip = (AnimationClip)Resources.Load<AnimationClip>("Battle/Player/Motion/" + name);
		if(clip == null){ return false; }

		if (!motionAnimation.SetAnimation(name, clip)){ return false; }
		list_.Add(name);

		return true;
	}

	// Update is called once per frame
	void Update () {
		if( Input.GetButtonDown("Fire1") )
		{
			index_++;
			if( index_ >= motionAnimation.model_animation.GetClipCount() )
			{
				index_ = 0;
			}

			motionAnimation.ChangeAnimation( GetAnimationName(), EndCallback );
		}

		if( gui_ != null )
		{
			foreach (AnimationState state in motionAnimation.model_animation)
			{
				if (state.enabled)
				{
					gui_.text = state.name + " : " + state.time;
				}
			}
		}
	}

	private string GetAnimationName()
	{
		// An index past the end of the list yields null, which is passed straight to
		// ChangeAnimation.
		if (index_ < list_.Count) { return list_[index_]; }

		return null;
	}

	private void EndCallback()
	{
		// Replays whatever index_ currently points to, so a clip keeps looping until Fire1 changes
		// the index.
		motionAnimation.ChangeAnimation(GetAnimationName(), EndCallback);
	}

	

}

/*
 * Fades a line object in when it starts. On CallEnd it fades the object out and destroys its
 * GameObject once the fade clip stops. Clip names come from the first Animation found on this
 * object or its children, matched in Awake against the enum names _in and _out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Explore
{
	public class Explore_ConcertLine : INSMonoBehaviour
	{
		private enum ANIMATION_TYPE
		{
			_in,
			_out,
			none,
		}

		private Animation m_alpha_animation;
		protected Animation AlphaAnimation
		{
			get
			{
				if (m_alpha_animation == null)
				{
					m_alpha_animation= GetComponentInChildren<Animation>();
				}

				return m_alpha_animation;
			}
		}

		private Action animend_callback;

		private Dictionary<ANIMATION_TYPE, string>		animationList = new Dictionary<ANIMATION_TYPE, string>();

		public void CallEnd()
		{
			ChangeAnimation(ANIMATION_TYPE._out);
			// This is armed even when ChangeAnimation returns false for a missing _out clip, so
			// the object is still destroyed once nothing is playing.
			animend_callback = EndCallback;

		}

		void Awake()
		{
			if(AlphaAnimation != null)
			{
				foreach(AnimationState state in AlphaAnimation)
				{
					// Each enum value keeps the first state whose name contains it, e.g. a state
					// named "line_in" registers under _in.
					for(ANIMATION_TYPE type = ANIMATION_TYPE._in; type < ANIMATION_TYPE.none; type ++)
					{
						if(animationList.ContainsKey(type))
						{
							continue;
						}
						if(state.name.Contains(type.ToString()))
						{
							animationList.Add(type, state.name);
						}
					}
				}
			}
			animend_callback = null;
		}

		// Use this for initialization
		void Start ()
		{
			ChangeAnimation(ANIMATION_TYPE._in);
		}
		
		// Update is called once per frame
		void Update ()
		{
			if (animend_callback != null)
			{
				// AlphaAnimation is read first so that the cached field is filled before
				// m_alpha_animation is used.
				if (AlphaAnimation != null && m_alpha_animation.isPlaying)
				{
					return;
				}
				animend_callback();
				animend_callback = null;
			}
		}

		private void EndCallback()
		{
			UnityEngine.Object.Destroy(gameObject);
		}

		// アニメーション再生
		private bool ChangeAnimation(ANIMATION_TYPE data)
		{
			if(AlphaAnimation == null)
			{
				return false;
			}

			if(!animationList.ContainsKey(data))
			{
				return false;
			}
			// Returns false with nothing stopped when the clip is missing, so any clip already
			// running keeps playing.
			if(m_alpha_animation.GetClip(animationList[data]) == null)
			{
				return false;
			}
			// animationStateを停止
			m_alpha_animation.Stop();
			
			// animationStateを再生
			m_alpha_animation.Play(animationList[data]);

			return true;
		}
	}
}

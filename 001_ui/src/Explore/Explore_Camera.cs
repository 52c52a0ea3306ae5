/*
 * Drives a camera's Animation clips through an enum, keeps a matching filter animation on a child
 * in step, and toggles a fade child. Access goes through a static instance that Awake sets and
 * OnDestroy clears. Clip names are mapped to enum values lazily, the first time the camera or
 * filter animation is fetched. ChangeAnimation stops whatever is playing, which fires any pending
 * callback at once, then plays the new clip and stores its callback. Update polls each frame and
 * runs that callback once playback has stopped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Explore
{
	public class Explore_Camera : INSMonoBehaviour
	{
		static 					Explore_Camera 							m_instance			= null;
		public static Explore_Camera Instance { get{return m_instance;} }

		const	string fade_name = "black";
		const	string link_filter_name = "link_filter";

		protected 	Animation m_camera_animation;

		/// <summary>
		/// Last enum value that ChangeAnimation started successfully; it is not reset when playback
		/// ends or when StopAnimation runs.
		/// </summary>
		public EXPLORE_CAMERA_ANIM now_anim;
		protected Animation CameraAnimation
		{
			get
			{
				// The component is fetched on first access and mapped by SettingAnimationList;
				// while no Animation component exists, the lookup repeats on every access.
				if (m_camera_animation == null)
				{
					m_camera_animation = gameObject.GetComponent<Animation>();
					if (m_camera_animation == null)
					{
						m_camera_animation= gameObject.GetComponent<Animation>();
					}
					SettingAnimationList();
				}
				return m_camera_animation;
			}
		}
		private bool m_animation_end { get; set; }
		public bool IsAnimationEnd { get { return m_animation_end; } }
		/// <summary>
		/// Maps an enum value to an animation state name. A state matches when its name contains
		/// the enum's name, and the first matching state for each value is kept.
		/// </summary>
		private Dictionary<EXPLORE_CAMERA_ANIM, string>	animList = new Dictionary<EXPLORE_CAMERA_ANIM, string>();
		private Dictionary<EXPLORE_CAMERA_ANIM, string> filterAnimList = new Dictionary<EXPLORE_CAMERA_ANIM, string>();

		private Action end_callback;
		private GameObject m_fade;


		/// <summary>
		/// Finds the child named by fade_name and caches it once found; with no such child this
		/// stays null and SetActiveFade returns false.
		/// </summary>
		public GameObject Fade
		{
			get
			{
				if(m_fade == null)
				{
					Transform findchild = this.gameObject.transform.FindChild(fade_name);
					if(findchild != null)
					{
						m_fade = findchild.gameObject;
					}
				}
				return m_fade;
			}
		}

		private Animation m_filter_animation;
		public Animation FilterAnimation
		{
			get
			{
				// Searches under the child named by link_filter_name and takes the first Animation
				// in that child's hierarchy; the filter map is built in the same step.
				if(m_filter_animation == null)
				{
					Transform findchild = this.gameObject.transform.FindChild(link_filter_name);
					if(findchild != null)
					{
						m_filter_animation = findchild.GetComponentInChildren<Animation>();
					}
					SettingFilterAnimationList();
				}
				return m_filter_animation;
			}
		}

		void Awake()
		{
			end_callback = null;
			m_animation_end = true;
            now_anim = EXPLORE_CAMERA_ANIM.none;
            m_instance = this;
		}

		// Update is called once per frame
		void Update ()
		{
			// Polling only runs while a callback is pending; the callback waits until the camera
			// clip has stopped, or runs at once if the camera has no Animation.
			if (end_callback != null)
			{
				if (CameraAnimation != null && CameraAnimation.isPlaying)
				{
					return;
				}
                CalcEndCallback();
			}
		}

		protected override void OnDestroy()
		{
			m_instance = null;
			base.OnDestroy ();
		}

        private void CalcEndCallback()
		{
			m_animation_end = true;
			if (end_callback != null)
			{
				// The field is cleared before the call, so a callback that starts another
				// animation keeps its own new callback instead of having it erased.
				Action function = end_callback;
				end_callback = null;
				function();
			}
		}

		private void SettingAnimationList()
		{
			if(m_camera_animation != null)
			{
				foreach(AnimationState state in m_camera_animation)
				{
					// Scans fld up to, but not including, none, so values outside that range are
					// never registered.
					for(EXPLORE_CAMERA_ANIM deg = EXPLORE_CAMERA_ANIM.fld; deg < EXPLORE_CAMERA_ANIM.none; deg ++)
					{
						if(state.name.Contains(deg.ToString()) && !animList.ContainsKey(deg))
						{
							animList.Add(deg, state.name);
						}
					}
				}
			}
		}
		private void SettingFilterAnimationList()
		{
			if(m_filter_animation != null)
			{
				foreach(AnimationState state in m_filter_animation)
				{
					for(EXPLORE_CAMERA_ANIM deg = EXPLORE_CAMERA_ANIM.fld; deg < EXPLORE_CAMERA_ANIM.none; deg ++)
					{
						if(state.name.Contains(deg.ToString()) && !filterAnimList.ContainsKey(deg))
						{
							filterAnimList.Add(deg, state.name);
						}
					}
				}
			}
		}

		public bool ChangeAnimation(EXPLORE_CAMERA_ANIM data)
		{
			return ChangeAnimation(data, null);
		}
		public bool ChangeAnimation(EXPLORE_CAMERA_ANIM data, Action callback)
		{
			if(CameraAnimation == null)
			{
				return false;
			}

			if(!animList.ContainsKey(data))
			{
				return false;
			}

			string playanimationname = animList[data];
			if (m_camera_animation.GetClip(playanimationname) == null)
			{
				return false;
			}
			// 再生
			StopAnimation();
			// StopAnimation, called just before this, has already run any callback from the
			// previous animation, so that callback finishes early rather than being dropped; if
			// Play then fails, the old clip stays stopped.
			if (m_camera_animation.Play(playanimationname) == false)
			{
				return false;
			}

			//フィルタのアニメを連動
			if(FilterAnimation != null && filterAnimList.ContainsKey(data))
			{
				// The filter clip for the same enum value is optional: when it is absent, the
				// camera clip still plays and true is returned.
				if (FilterAnimation.GetClip(filterAnimList[data]) != null)
				{
					FilterAnimation.Stop();
					FilterAnimation.Play(filterAnimList[data]);
				}
			}
			// The callback is stored only after Play succeeds; an early false return stores
			// nothing new.
			end_callback = callback;

			now_anim = data;
			m_animation_end = false;
			return true;
		}

		public void StopAnimation()
		{
			if (CameraAnimation != null)
			{
				// Stopping counts as finishing: the pending callback runs immediately and
				// IsAnimationEnd becomes true.
				CameraAnimation.Stop();
                CalcEndCallback();
			}
		}

		public bool SetActiveFade(bool actFlag)
		{
			if(Fade == null)
			{
				return false;
			}
			Fade.SetActive(actFlag);

			return true;
		}
	}
}

/*
 * Shows and hides its GameObject with In and Out clips, gated by a per-object list of allowed
 * IN_OUT_TYPE values. In activates the object and then plays its clip. Out plays its clip and
 * queues HideObject, which Update runs once the clip stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Explore
{
	public class Explore_InOut : INSMonoBehaviour
	{
		private Action update_action;

		/// <summary>
		/// Editable list. By default it holds one element with the enum's zero value, so only that
		/// type passes CheckEnable until the list is set.
		/// </summary>
		public	IN_OUT_TYPE[] inoutEnbaleList = new IN_OUT_TYPE[1];
		private Dictionary<IN_OUT_ANIMATION, string>		animationList = new Dictionary<IN_OUT_ANIMATION, string>();

		void Awake()
		{
			//アニメーションステートをすべて名前で登録
			if(gameObject.GetComponent<Animation>() != null)
			{
				foreach(AnimationState state in gameObject.GetComponent<Animation>())
				{
					// Each value from In up to, but not including, None keeps the first state
					// whose name contains the value's name.
					for(IN_OUT_ANIMATION velocity = IN_OUT_ANIMATION.In; velocity < IN_OUT_ANIMATION.None; velocity ++)
					{
						if(state.name.Contains(velocity.ToString()) && !animationList.ContainsKey(velocity))
						{
							animationList.Add(velocity, state.name);
						}
					}
				}
			}
			update_action = null;
		}

		// Update is called once per frame
		void Update ()
		{
			if (update_action != null)
			{
				// A missing Animation also counts as finished, so a queued action runs on the next
				// frame.
				if (gameObject.GetComponent<Animation>() == null || !gameObject.GetComponent<Animation>().isPlaying)
				{
					update_action();
					update_action = null;
				}
			}
		}

		#region PULIC FUNCTION
		
		/// <summary>
		/// Returns false without playing when the type is not listed or the clip cannot be found;
		/// nothing else changes in that case.
		/// </summary>
		public bool ChangeInOut(IN_OUT_TYPE tu, IN_OUT_ANIMATION values)
		{
			if(!CheckEnable(tu))
			{
				return false;
			}
			
			return ChangeAnimation(values);
		}

		public bool CheckEnable(IN_OUT_TYPE tu)
		{
			foreach(IN_OUT_TYPE type in this.inoutEnbaleList)
			{
				if(type == tu)
				{
					return true;
				}
			}
			return false;
		}
		
		#endregion PULIC FUNCTION
		
		#region PRIVATE FUNCTION
		
		private bool ChangeAnimation(IN_OUT_ANIMATION values)
		{
			if(gameObject.GetComponent<Animation>() == null)
			{
				return false;
			}

			if(!animationList.ContainsKey(values))
			{
				return false;
			}
			if(gameObject.GetComponent<Animation>().GetClip(animationList[values]) == false)
			{
				return false;
			}
			
			if(values == IN_OUT_ANIMATION.In)
			{
				// Activated before Play, since a clip does not start on an inactive object.
				ShowObject();
			}
			// animationStateを再生
			gameObject.GetComponent<Animation>().Play(animationList[values]);

			switch(values)
			{
			case IN_OUT_ANIMATION.In :
				// Any hide still queued from an earlier Out is dropped, so the object stays shown.
				update_action = null;
				break;
			case IN_OUT_ANIMATION.Out :
				// Deactivation waits for the clip to finish. After that the object gets no Update
				// calls, so only a later ChangeInOut with In can show it again.
				update_action = HideObject;
				break;
			}
			
			return true;
		}

		private void ShowObject()
		{
			this.gameObject.SetActive(true);
		}
		private void HideObject()
		{
			this.gameObject.SetActive(false);
		}
		
		#endregion PRIVATE FUNCTION
	}
}

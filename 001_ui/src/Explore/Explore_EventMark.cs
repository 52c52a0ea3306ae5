/*
 * Shows a marker, plays its Animation, and hides the marker again once playback ends:
 * CallAnimation restarts the clip and arms a one-shot callback, which Update runs and clears on
 * the first frame the animation is not playing.
 */
using UnityEngine;

namespace Explore
{
	public class Explore_EventMark : INSMonoBehaviour
	{
		System.Action animend_callback;


		// Use this for initialization
		void Awake()
		{
			this.animend_callback = null;
		}

		// Update is called once per frame
		void Update()
		{
			if( this.animend_callback != null )
			{
				if( this.GetComponent<Animation>() != null
				&& this.GetComponent<Animation>().isPlaying == true
				)
				{
					return;
				}
				
				this.animend_callback();
				this.animend_callback = null;
			}
		}

		public void SetActive( bool a )
		{
			this.gameObject.SetActive( a );
		}

		// AnimationEventの呼び出し
		// trueは呼びだし成功。
		public bool CallAnimation()
		{
			if( this.GetComponent<Animation>() == null )
			{
				return false;
			}

			this.SetActive( true );
			// Stopping first makes a clip that is already running start again from the beginning.
			this.GetComponent<Animation>().Stop();
			this.GetComponent<Animation>().Play();
			this.animend_callback = this.EndCallback;
			return true;
		}

		void EndCallback()
		{
			this.SetActive( false );
		}
	}
}

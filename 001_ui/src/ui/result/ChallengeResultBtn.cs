/*
 * Provides a singleton button for the challenge result screen that slides in and out with an
 * animation and forwards clicks to click_callback. The child BoxCollider is enabled only while the
 * button is shown, and clicks are ignored while an animation is playing.
 */
using System;
using UnityEngine;

namespace ui.result
{
  public class ChallengeResultBtn : TMonoBehaviourSingleton<ChallengeResultBtn>
	{
    const string UI_IN02_ANIM00_NAME = "Cmn_Std_In02_00";     // UIを出す
    const string UI_OUT02_ANIM00_NAME = "Cmn_Std_Out02_00";   // UIを消す

    public Action click_callback;

    BoxCollider m_collider;

    protected override void Awake()
		{
			base.Awake();
			// Starts disabled, so the button cannot be clicked until uiInOut(true) is called.
			m_collider = GetComponentInChildren<BoxCollider>();
			m_collider.enabled = false;
		}

    /// <summary>
    /// UI表示
    /// </summary>
    public void uiInOut(bool is_in)
    {
			// The collider's enabled state records whether the button is shown, so a repeated call
			// for the same state does not restart the animation.
			if (m_collider.enabled == is_in) {
				return;
			}
			m_collider.enabled = is_in;

      GetComponent<Animation>().Stop();
      if (is_in == true)
      {
        // UI表示
        GetComponent<Animation>().Play(UI_IN02_ANIM00_NAME);
      }
      else
      {
        // UI非表示
        GetComponent<Animation>().Play(UI_OUT02_ANIM00_NAME);
      }
    }

    /// <summary>
    /// UIのアニメが終わったか
    /// </summary>
    /// <returns>true:終わった</returns>
    /// <c>false</c>
    public bool isAnimEnd() { return GetComponent<Animation>().isPlaying == false; }

    public void onClick() {
      // Clicks during a slide animation are dropped, and a null callback is skipped.
      if (!isAnimEnd()) {
        // アニメ中はクリック不可
        return;
      }

      if ( click_callback != null )
      {
        click_callback();
      }
		}
  }
}

/*
 * Keeps an Animation component looping its idle clip by restarting that clip each frame in which
 * nothing is playing; while isIdlePlay is false, the clip is started and then stopped at once.
 */
using UnityEngine;

public class AnimationController : INSMonoBehaviour
{
	[SerializeField]
	private Animation m_anim;

	[SerializeField]
	private string m_idle_name;

	private bool _isIdlePlay = true;

	public bool isIdlePlay
	{
		set
		{
			_isIdlePlay = value;
		}
	}

	private void Awake()
	{
	}

	private void Update()
	{
		if (!(m_anim == null) && !m_anim.isPlaying)
		{
			m_anim.Stop();
			m_anim.Play(m_idle_name);
			if (!_isIdlePlay)
			{
				m_anim.Stop();
			}
		}
	}
}

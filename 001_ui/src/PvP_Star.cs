/*
 * Shows a star sprite that switches to a new sprite name once a spawned 2D effect has played for a
 * set time. playEffect requests the effect, Update counts down the pending Timer and destroys the
 * rymFX component once it reports it has ended, and clear() cancels both.
 */
using System;
using rhyme;
using UnityEngine;

public class PvP_Star : INSMonoBehaviour
{
	private class Timer
	{
		private UISprite sprite;

		private string sprite_name;

		private float time;

		public Timer(UISprite ly, string name, float ti)
		{
			sprite = ly;
			sprite_name = name;
			time = ti;
		}

		public bool update()
		{
			// Time.deltaTime is scaled, so the countdown stalls while Time.timeScale is 0.
			time -= Time.deltaTime;
			if (time <= 0f)
			{
				sprite.spriteName = sprite_name;
				return true;
			}
			return false;
		}
	}

	[SerializeField]
	private UISprite m_sprite;

	private Timer m_timer;

	private rymFX m_effect;

	public UISprite sprite
	{
		get
		{
			return m_sprite;
		}
	}

	public bool isEffectPlaying
	{
		get
		{
			return m_effect != null && !m_effect.IsEnd();
		}
	}

	protected override void OnDestroy()
	{
		if (m_effect != null)
		{
			UnityEngine.Object.Destroy(m_effect);
			m_effect = null;
		}
		base.OnDestroy();
	}

	protected void Update()
	{
		if (m_timer != null && m_timer.update())
		{
			m_timer = null;
		}
		if (m_effect != null && m_effect.IsEnd())
		{
			UnityEngine.Object.Destroy(m_effect);
			m_effect = null;
		}
	}

	public void clear()
	{
		m_timer = null;
		if (m_effect != null)
		{
			UnityEngine.Object.Destroy(m_effect);
			m_effect = null;
		}
	}

	public void playEffect(string name, string sprite_name, float time)
	{
		TSingleton<EffectMgr>.getInstance().create2D(name, base.transform, 0f, delegate(GameObject value)
		{
			// If no effect object comes back, the sprite switches at once instead of after time
			// seconds.
			if (value == null)
			{
				m_sprite.spriteName = sprite_name;
			}
			else
			{
				m_effect = value.GetComponent<rymFX>();
				m_timer = new Timer(m_sprite, sprite_name, time);
			}
		});
	}
}

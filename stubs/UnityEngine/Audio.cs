// Stand-in for the engine's audio (AudioSource, AudioClip): keeps settings and play state for the clip's length; no sound.
using System;

namespace UnityEngine
{

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		/// <summary>
		/// Settable here. In Unity, length is read-only and comes from the clip's data.
		/// </summary>
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float spatialBlend { get; set; }

		public void Play() { m_Playing = true; m_Paused = false; time = 0f; }
		public void Stop() { m_Playing = false; m_Paused = false; time = 0f; }

		internal override bool EngineTicks { get { return true; } }
		internal override void EngineAttach() { if (playOnAwake && clip != null && m_Enabled) Play(); }
		internal override void EngineTick(float dt)
		{
			if (!m_Playing || m_Paused) return;
			time += dt * Math.Abs(pitch);
			float len = clip != null ? clip.length : 0f;
			if (time >= len) { if (loop && len > 0f) time %= len; else Stop(); }
		}
	}

}

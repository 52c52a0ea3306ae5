// Stand-in for the engine's audio (AudioSource, AudioClip): keeps settings and play state for the clip's length; no sound.
using System;

namespace UnityEngine
{

	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 2;
		public int frequency { get; set; } = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public int priority { get; set; } = 128;
		public float spatialBlend { get; set; }

		public void Play() { m_Playing = true; m_Paused = false; time = 0f; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_Playing = false; m_Paused = false; time = 0f; }
		public void Pause() { m_Paused = true; }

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

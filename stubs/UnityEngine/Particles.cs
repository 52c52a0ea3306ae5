// Stand-in for the engine's ParticleSystem: keeps settings, play state, time and the particles given to SetParticles; emits and draws nothing.
using System;

namespace UnityEngine
{

	public sealed class ParticleSystem : Component
	{
		Particle[] m_Particles = new Particle[0];
		int m_Count;
		bool m_Playing, m_Paused;
		internal bool m_RotEnabled, m_RotSeparate;

		public struct Particle
		{
			public Vector3 velocity { get; set; }
			public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
			public float remainingLifetime { get; set; }
			public Vector3 rotation3D { get; set; }
			public float angularVelocity { get { return angularVelocity3D.z; } set { angularVelocity3D = new Vector3(0f, 0f, value); } }
			public Vector3 angularVelocity3D { get; set; }
		}

		public struct RotationOverLifetimeModule
		{
			internal ParticleSystem m_System;
			public bool enabled { get { return m_System != null && m_System.m_RotEnabled; } set { if (m_System != null) m_System.m_RotEnabled = value; } }
			public bool separateAxes { get { return m_System != null && m_System.m_RotSeparate; } set { if (m_System != null) m_System.m_RotSeparate = value; } }
		}

		public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule { m_System = this }; } }

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		public int particleCount { get { return m_Count; } }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// withChildren is ignored, unlike the engine, which also checks child systems; only this
		/// system's play state and stored particle count decide.
		/// </summary>
		public bool IsAlive(bool withChildren) { return m_Playing || m_Count > 0; }

		ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) { if (!p.m_Playing) p.time = 0f; p.m_Playing = true; p.m_Paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.m_Paused = true; }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.time = restart ? t : p.time + t;
				if (!p.loop && p.time > p.duration) p.time = p.duration;
				p.m_Paused = true;
				p.m_Playing = true;
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Count);
			Array.Copy(m_Particles, particles, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			size = Math.Max(0, Math.Min(size, particles.Length));
			m_Particles = new Particle[size];
			Array.Copy(particles, m_Particles, size);
			m_Count = size;
		}

		internal override bool EngineTicks { get { return true; } }
		internal override void EngineAttach() { if (playOnAwake) Play(false); }
		/// <summary>
		/// Only the clock moves: stored particles never age, move or die, so unlike the engine a
		/// stopped system that holds particles stays alive.
		/// </summary>
		internal override void EngineTick(float dt)
		{
			if (!m_Playing || m_Paused) return;
			time += dt * playbackSpeed;
			if (time >= duration)
			{
				if (loop && duration > 0f) time %= duration;
				else { time = duration; m_Playing = false; }
			}
		}
	}

}

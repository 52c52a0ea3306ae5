// Stand-in for the engine's clock (UnityEngine.Time), advanced by EngineLoop one frame at a time.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static float s_TimeScale = 1f;

		/// <summary>
		/// Unlike Unity, where Time.time read inside FixedUpdate gives Time.fixedTime, this stub
		/// always gives the frame's scaled time here; only deltaTime switches to fixedDeltaTime
		/// while a fixed step is open.
		/// </summary>
		public static float time { get; private set; }
		static float s_DeltaTime;
		static bool s_InFixed;
		static float s_FixedTime;
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } private set { s_DeltaTime = value; } }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		// Fixed steps: as many as fit between the last fixed time and the frame time (at most 10 per frame).
		static int s_FixedThisFrame;
		internal static bool BeginFixedStep()
		{
			if (fixedDeltaTime <= 0f || s_FixedThisFrame >= 10 || s_FixedTime + fixedDeltaTime > time) return false;
			s_FixedThisFrame++;
			s_FixedTime += fixedDeltaTime;
			s_InFixed = true;
			return true;
		}
		internal static void EndFixedStep() { s_InFixed = false; }

		internal static void Advance(float dt)
		{
			if (dt < 0f) dt = 0f;
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			float scaled = Math.Min(dt, maximumDeltaTime) * s_TimeScale;
			deltaTime = scaled;
			time += scaled;
			s_FixedThisFrame = 0;
			if (time - s_FixedTime > 10f * fixedDeltaTime) s_FixedTime = time - 10f * fixedDeltaTime;
			smoothDeltaTime = smoothDeltaTime == 0f ? scaled : smoothDeltaTime * 0.8f + scaled * 0.2f;
		}
	}
}

// Stand-in for the engine's input (Input, Touch, KeyCode...): no device; its one touch is the host's finger (Input.Touch), no keys.
using System;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }
	public enum DeviceOrientation { Unknown = 0 }
	public enum KeyCode
	{
		Escape = 27, Q = 113, W = 119
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// The finger: down from frame s_Began (Began), held (Moved, in place) until the held time has run by the clock and the
		// frames, up at frame s_Ended (Ended); then no touch.
		static int s_Began = -1, s_Ended = -1;
		static float s_Clock, s_Time, s_Hold;

		// The host's finger on the screen from the next frame, held the given seconds (0: lifted on the frame after).
		public static void Touch(float seconds)
		{
			s_Began = Time.frameCount + 1;
			s_Ended = int.MaxValue;
			s_Clock = Time.realtimeSinceStartup;
			s_Time = Time.unscaledTime;
			s_Hold = seconds;
		}

		static TouchPhase? Phase()
		{
			int f = Time.frameCount;
			if (f < s_Began || f > s_Ended) return null;
			if (f > s_Began && s_Ended == int.MaxValue && Time.realtimeSinceStartup - s_Clock >= s_Hold && Time.unscaledTime - s_Time >= s_Hold) s_Ended = f;
			return f == s_Began ? TouchPhase.Began : f == s_Ended ? TouchPhase.Ended : TouchPhase.Moved;
		}

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return Phase() == null ? 0 : 1; } }
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
		public static Touch GetTouch(int index)
		{
			TouchPhase? phase = Phase();
			if (index != 0 || phase == null) throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
			return new Touch { fingerId = 0, position = Vector2.zero, phase = phase.Value };
		}
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}
}

// Stand-in for the Live2D Cubism 2 framework (live2d.framework: L2DModelMatrix, L2DMotionManager, L2DEyeBlink, L2DExpressionMotion, L2DPose, L2DPhysics); no drawing.
using System;
using System.Collections.Generic;

namespace live2d.framework
{
	// Places the model canvas in view space: a 4x4 column-major matrix (scale in [0] and [5],
	// translation in [12] and [13]).
	public class L2DModelMatrix
	{
		private readonly float[] m_tr = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
		private readonly float m_width;
		private readonly float m_height;

		public L2DModelMatrix(float width, float height)
		{
			m_width = width;
			m_height = height;
		}

		public float[] getArray()
		{
			return m_tr;
		}

		public void multScale(float x, float y, float z)
		{
			for (int i = 0; i < 4; i++)
			{
				m_tr[i * 4] *= x;
				m_tr[i * 4 + 1] *= y;
				m_tr[i * 4 + 2] *= z;
			}
		}

		// Width and height keep the canvas aspect: both scales follow.
		public void setWidth(float w)
		{
			float scale = w / m_width;
			m_tr[0] = scale;
			m_tr[5] = scale;
		}

		public void setHeight(float h)
		{
			float scale = h / m_height;
			m_tr[0] = scale;
			m_tr[5] = scale;
		}

		public void setX(float x) { m_tr[12] = x; }
		public void setY(float y) { m_tr[13] = y; }
		public void centerX(float x) { m_tr[12] = x - m_width * m_tr[0] / 2; }
		public void centerY(float y) { m_tr[13] = y - m_height * m_tr[5] / 2; }
		public void left(float x) { m_tr[12] = x; }
		public void right(float x) { m_tr[12] = x - m_width * m_tr[0]; }
		public void top(float y) { m_tr[13] = y; }
		public void bottom(float y) { m_tr[13] = y - m_height * m_tr[5]; }

		public void setCenterPosition(float x, float y)
		{
			centerX(x);
			centerY(y);
		}
	}

	// Runs motions by priority. A priority is reserved before a motion loads; starting a motion
	// replaces the one running; the current priority falls back to 0 when nothing runs.
	public class L2DMotionManager
	{
		private AMotion m_motion;
		private long m_start_msec;
		private int m_current_priority;
		private int m_reserve_priority;

		public void setMotionDebugMode(bool sw) { }

		public int getCurrentPriority()
		{
			return m_current_priority;
		}

		public void setReservePriority(int priority)
		{
			m_reserve_priority = priority;
		}

		public bool reserveMotion(int priority)
		{
			if (priority <= m_reserve_priority || priority <= m_current_priority) return false;
			m_reserve_priority = priority;
			return true;
		}

		public int startMotionPrio(AMotion motion, int priority)
		{
			if (priority == m_reserve_priority) m_reserve_priority = 0;
			m_current_priority = priority;
			return startMotion(motion, false);
		}

		public int startMotion(AMotion motion, bool autoDelete)
		{
			m_motion = motion;
			m_start_msec = UtSystem.getUserTimeMSec();
			return (motion == null) ? -1 : 0;
		}

		// True while a motion ran this update; a motion past its length is dropped.
		public bool updateParam(ALive2DModel model)
		{
			if (m_motion != null)
			{
				int duration = m_motion.getDurationMSec();
				if (duration >= 0 && UtSystem.getUserTimeMSec() - m_start_msec >= duration) m_motion = null;
			}
			if (m_motion == null)
			{
				m_current_priority = 0;
				return false;
			}
			return true;
		}

		public bool isFinished()
		{
			return m_motion == null;
		}

		public void stopAllMotions()
		{
			m_motion = null;
			m_current_priority = 0;
		}
	}

	// Opens and closes both eyes: open for a random interval, then a short blink.
	public class L2DEyeBlink
	{
		private const int INTERVAL_MSEC = 4000;
		private const int CLOSING_MSEC = 100;
		private const int CLOSED_MSEC = 50;
		private const int OPENING_MSEC = 150;

		private readonly Random m_rand = new Random();
		private long m_next_blink_msec;

		public void updateParam(ALive2DModel model)
		{
			long now = UtSystem.getUserTimeMSec();
			if (m_next_blink_msec == 0) m_next_blink_msec = now + (long)(m_rand.NextDouble() * 2 * INTERVAL_MSEC);
			long t = now - m_next_blink_msec;
			float open;
			if (t < 0) open = 1f;
			else if (t < CLOSING_MSEC) open = 1f - (float)t / CLOSING_MSEC;
			else if (t < CLOSING_MSEC + CLOSED_MSEC) open = 0f;
			else if (t < CLOSING_MSEC + CLOSED_MSEC + OPENING_MSEC) open = (float)(t - CLOSING_MSEC - CLOSED_MSEC) / OPENING_MSEC;
			else
			{
				open = 1f;
				m_next_blink_msec = now + (long)(m_rand.NextDouble() * 2 * INTERVAL_MSEC);
			}
			model.setParamFloat("PARAM_EYE_L_OPEN", open);
			model.setParamFloat("PARAM_EYE_R_OPEN", open);
		}
	}

	// An expression: runs until replaced. Its parameter settings are not applied here.
	public class L2DExpressionMotion : AMotion
	{
		public static L2DExpressionMotion loadJson(byte[] data)
		{
			L2DExpressionMotion motion = new L2DExpressionMotion();
			System.Collections.IDictionary json = MiniJSON.Json.Deserialize((data == null) ? null : System.Text.Encoding.UTF8.GetString(data)) as System.Collections.IDictionary;
			if (json != null)
			{
				if (json["fade_in"] != null) motion.setFadeIn(Convert.ToInt32(json["fade_in"]));
				if (json["fade_out"] != null) motion.setFadeOut(Convert.ToInt32(json["fade_out"]));
			}
			return motion;
		}
	}

	// Part switching by pose; the parts are not drawn, so nothing is switched.
	public class L2DPose
	{
		public static L2DPose load(char[] buf)
		{
			return new L2DPose();
		}

		public void updateParam(ALive2DModel model)
		{
		}
	}

	// Hair and cloth physics; nothing is drawn, so nothing is simulated.
	public class L2DPhysics
	{
		public static L2DPhysics load(char[] buf)
		{
			return new L2DPhysics();
		}

		public void updateParam(ALive2DModel model)
		{
		}
	}
}

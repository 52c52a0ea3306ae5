// Stand-in for the Live2D Cubism 2 runtime (live2d: ALive2DModel, Live2DModelUnity, AMotion, Live2DMotion, UtSystem); keeps parameters, draws nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace live2d
{
	public static class UtSystem
	{
		private static readonly Stopwatch s_clock = Stopwatch.StartNew();

		// Milliseconds since the runtime started.
		public static long getUserTimeMSec()
		{
			return s_clock.ElapsedMilliseconds;
		}
	}

	// A model's parameters and part opacities. No model data is read (the stand-in does not
	// decode the model file), so the model has a unit canvas and no draw data.
	public abstract class ALive2DModel
	{
		private Dictionary<string, float> m_params = new Dictionary<string, float>();
		private Dictionary<string, float> m_saved_params = new Dictionary<string, float>();
		private readonly Dictionary<string, float> m_parts_opacity = new Dictionary<string, float>();

		public float getCanvasWidth()
		{
			return 1f;
		}

		public float getCanvasHeight()
		{
			return 1f;
		}

		private float getParamFloat(string id)
		{
			float v;
			return m_params.TryGetValue(id, out v) ? v : 0f;
		}

		// The value is blended in by weight: weight 1 sets it, 0.5 moves half way.
		public void setParamFloat(string id, float value, float weight = 1f)
		{
			m_params[id] = getParamFloat(id) * (1f - weight) + value * weight;
		}

		public void addToParamFloat(string id, float value, float weight = 1f)
		{
			m_params[id] = getParamFloat(id) + value * weight;
		}

		public void setPartsOpacity(string id, float opacity)
		{
			m_parts_opacity[id] = opacity;
		}

		public void saveParam()
		{
			m_saved_params = new Dictionary<string, float>(m_params);
		}

		public void loadParam()
		{
			m_params = new Dictionary<string, float>(m_saved_params);
		}

		public void update()
		{
		}

		// No draw data is known, so every id is missing (-1).
		public int getDrawDataIndex(string id)
		{
			return -1;
		}

		public float[] getTransformedPoints(int drawDataIndex)
		{
			return new float[0];
		}
	}

	public class Live2DModelUnity : ALive2DModel
	{
		private readonly Dictionary<int, UnityEngine.Texture2D> m_textures = new Dictionary<int, UnityEngine.Texture2D>();

		public static Live2DModelUnity loadModel(byte[] data)
		{
			return new Live2DModelUnity();
		}

		public void setTexture(int no, UnityEngine.Texture2D texture)
		{
			m_textures[no] = texture;
		}

		public void setMatrix(UnityEngine.Matrix4x4 matrix) { }

		public void draw()
		{
		}

		public void releaseModel()
		{
			m_textures.Clear();
		}
	}

	// A motion with a length; it moves no parameters here.
	public abstract class AMotion
	{
		public void setFadeIn(int msec) { }

		public void setFadeOut(int msec) { }

		// Length in milliseconds; -1 runs until replaced or stopped.
		public virtual int getDurationMSec()
		{
			return -1;
		}
	}

	// A key-frame motion (.mtn text: "$fps=30" and lines "PARAM_ID=v0,v1,..."). Only its length is kept.
	public class Live2DMotion : AMotion
	{
		private int m_duration_msec;

		public static Live2DMotion loadMotion(byte[] data)
		{
			Live2DMotion motion = new Live2DMotion();
			float fps = 30f;
			int frames = 0;
			string text = (data == null) ? string.Empty : Encoding.UTF8.GetString(data);
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.Length == 0 || line[0] == '#' || eq <= 0) continue;
				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim();
				float f;
				if (key == "$fps")
				{
					if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) && f > 0) fps = f;
				}
				else if (key[0] != '$')
				{
					frames = Math.Max(frames, value.Split(',').Length);
				}
			}
			motion.m_duration_msec = (int)(frames * 1000f / fps);
			return motion;
		}

		public override int getDurationMSec()
		{
			return m_duration_msec;
		}
	}
}
